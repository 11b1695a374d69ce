/*
 * Popup page that binds to a view model resolved from the container, sets the theme font on its
 * username field, and closes through the view model when the background is tapped.
 */
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Popups;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ForgotPasswordPopup : PopupPage
    {
        private ForgotPasswordPopupViewModel viewModel;

        public ForgotPasswordPopup()
        {
            // Kept in a field so the background handler can reach it.
            BindingContext = viewModel = DI.Container.Resolve<ForgotPasswordPopupViewModel>();

            InitializeComponent();
            // Must follow InitializeComponent, which creates usernameInputLayout.
            ApplyTheme();
        }

        private void ApplyTheme()
        {
            ((Xamarin.Forms.Entry)usernameInputLayout.InputView).FontFamily = AppTheme.PrimaryFont;
        }

        private async void PopupBackgroundClicked(object sender, EventArgs e)
        {
            await viewModel.ClosePopup();
        }
    }
}
