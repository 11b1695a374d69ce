/*
 * Builds the page's compiled XAML layout, then binds it to a view model taken from the Autofac
 * container.
 */
namespace ZalvoNia.View.Pages
{
    using ViewModels.Pages;
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;
    using Helpers;
    using Autofac;
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPinCodePage : ContentPage
    {
        public RegisterPinCodePage()
        {
            InitializeComponent();
            // Set after InitializeComponent, so the context flows to the elements the XAML has
            // already created.
            BindingContext = DI.Container.Resolve<RegisterPinCodePageViewModel>();
        }
    }
}
