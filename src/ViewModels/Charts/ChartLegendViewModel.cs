namespace ZalvoNia.ViewModels.Charts
{
    public class ChartLegendViewModel : ChartViewModel
    {
        public ChartLegendViewModel()
        {
        }
    }
}
