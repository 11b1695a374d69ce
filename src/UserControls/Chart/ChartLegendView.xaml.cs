/*
 * ListView subclass for chart legends whose constructor just loads its XAML layout.
 */
using Xamarin.Forms;

namespace ZalvoNia.UserControls.Chart
{
	public partial class ChartLegendView : ListView
	{
		public ChartLegendView()
		{
			InitializeComponent();
		}
	}
}
