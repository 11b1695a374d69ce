/*
 * Resolves the page's view model from the Autofac container and makes it the binding context
 * before the XAML loads.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.SfChart.XForms;
using Syncfusion.XForms.Buttons;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    public partial class NewTestPage : ContentPage
    {
        private NewTestPageViewModel viewModel;

        public NewTestPage()
        {
            // Set before InitializeComponent, so the XAML bindings attach to an existing view
            // model.
            BindingContext = viewModel = DI.Container.Resolve<NewTestPageViewModel>();
            InitializeComponent();
        }
    }
}
