/*
 * Concrete ChartViewModel adding only a public parameterless constructor.
 */
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Charts
{
    public class AlertItemChartViewModel : ChartViewModel
    {
        public AlertItemChartViewModel()
        {
        }
    }
}
