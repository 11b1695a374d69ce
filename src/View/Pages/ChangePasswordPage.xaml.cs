/*
 * Code-behind for the password change form: it binds a container-resolved view model, applies the
 * primary font to all three password entries, and revalidates the confirmation field whenever the
 * new password changes.
 */
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePasswordPage : ContentPage
    {
        ChangePasswordPageViewModel viewModel;

        public ChangePasswordPage()
        {
            InitializeComponent();
            // The view model is also kept in a field so the text-changed handler can reach it
            // directly.
            BindingContext = viewModel = DI.Container.Resolve<ChangePasswordPageViewModel>();
            ApplyTheme();
        }

        void ApplyTheme()
        {
            (currentPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (newPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (confirmPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
        }

        void NewPasswordTextChanged(object sender, TextChangedEventArgs e)
        {
            // Rechecks the confirmation after each new-password edit, so its result stays current
            // even when the confirm field itself is untouched.
            viewModel.ConfirmPassword.Validate();
        }
    }
}
