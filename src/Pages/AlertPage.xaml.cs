/*
 * Builds the XAML-defined page and binds its controls to one AlertViewModel that the page owns.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Syncfusion.SfGauge.XForms;
using ZalvoNia.ViewModels;

using Xamarin.Essentials;


namespace ZalvoNia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertPage : ContentPage
    {
        AlertViewModel _ViewData = new AlertViewModel();
        public AlertPage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the bindings that XAML created resolve against
            // this instance.
            this.BindingContext = _ViewData; 
        }

    }
}
