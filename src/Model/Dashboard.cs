/*
 * Holds an alert text, a detail text and Syncfusion chart points for a dashboard view.
 */
using Syncfusion.SfChart.XForms;
using System.Collections.ObjectModel;

namespace ZalvoNia.Model
{
    public class Dashboard
    {
        public string Alert { get; set; }
        public string Detail { get; set; }
        public ObservableCollection<ChartDataPoint> Data { get; set; }
    }
}
