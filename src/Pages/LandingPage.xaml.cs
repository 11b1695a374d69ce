/*
 * Builds the landing page's XAML-compiled controls, then binds them to a LandingPageViewModel that
 * Autofac resolves when the page is constructed.
 */
using Autofac;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LandingPage : ContentPage
    {
        public LandingPage()
        {
            InitializeComponent();

            BindingContext = DI.Container.Resolve<LandingPageViewModel>();
        }
    }
}
