/*
 * Chart entry that also carries a Color that callers can set freely.
 */
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Charts
{
    public class ChartLegendViewModel : ChartViewModel
    {
        public Color Color { get; set; }

        public ChartLegendViewModel()
        {
        }
    }
}
