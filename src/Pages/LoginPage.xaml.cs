/*
 * Login page code-behind that, once InitializeComponent has built the XAML, sets the app's primary
 * font on the username and password entries.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppTheme = ZalvoNia.Constants.AppTheme;

namespace ZalvoNia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            ApplyTheme();
        }

        private void ApplyTheme()
        {
            (this.usernameInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (this.passwordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
        }
    }
}
