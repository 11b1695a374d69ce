/*
 * Builds the contact page's controls, resolves its view model from the Autofac container as the
 * binding context for the fields, send button and contact icons, then sets the primary font on the
 * input controls.
 */
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ContactUsPage : ContentPage
    {
        #region Private Access Modifiers

        private ContactUsPageViewModel viewModel;

        #endregion Private Access Modifiers

        #region COnstructor

        public ContactUsPage()
        {
            InitializeComponent();

            BindingContext = viewModel = DI.Container.Resolve<ContactUsPageViewModel>();

            // This must follow InitializeComponent, since the named input layouts are null before
            // it runs.
            ApplyTheme();
        }

        #endregion Constructor

        private void ApplyTheme()
        {
            (subjectInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (textInputLayout.InputView as Editor).FontFamily = AppTheme.PrimaryFont;
        }
    }
}
