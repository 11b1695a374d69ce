/*
 * Builds the page from its XAML, binds it to a view model resolved through Autofac, then sets the
 * theme's primary font on three text inputs.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterProfilePage : ContentPage
    {
        public RegisterProfilePage()
        {
            InitializeComponent();

            BindingContext = DI.Container.Resolve<RegisterProfilePageViewModel>();

            // This must follow InitializeComponent, since the input layouts exist only once the
            // XAML loads; each cast throws if an InputView is not an Entry.
            ApplyTheme();
        }

        private void ApplyTheme()
        {
            ((Entry)firstnameInputLayout.InputView).FontFamily = Constants.AppTheme.PrimaryFont;
            ((Entry)lastnameInputLayout.InputView).FontFamily = Constants.AppTheme.PrimaryFont;
            ((Entry)cityInputLayout.InputView).FontFamily = Constants.AppTheme.PrimaryFont;
        }
    }
}
