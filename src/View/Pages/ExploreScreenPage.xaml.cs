/*
 * Builds the explore screen page: it takes its view model from the Autofac container, then loads
 * the compiled XAML layout.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ExploreScreenPage : ContentPage
    {
        public ExploreScreenPage()
        {
            // The binding context is set before InitializeComponent, so bindings created while the
            // XAML loads already have the view model.
            BindingContext = DI.Container.Resolve<ExploreScreenPageViewModel>();

            InitializeComponent();
        }
    }
}
