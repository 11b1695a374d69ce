/*
 * Chart entry exposing one fixed RGB background color, created on each read.
 */
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Charts
{
    public class IsreChartViewModel : ChartViewModel
    {
        public Color IsreAppBackgroundColor { get => Color.FromRgb(34, 40, 49); }
    }
}
