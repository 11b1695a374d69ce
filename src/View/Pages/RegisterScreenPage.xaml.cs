/*
 * Code-behind for a registration page: the constructor resolves its view model from the Autofac
 * container, binds it, and sets the primary font on three entry fields. Clicking the image button
 * runs the view model's register command.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.ViewModels.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AppTheme = ZalvoNia.Constants.AppTheme;

namespace ZalvoNia.View.Pages
{
    [SuppressMessage("ReSharper", "UnusedMember.Local")]
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterScreenPage : ContentPage
    {
        private RegisterScreenPageViewModel viewModel;

        public RegisterScreenPage()
        {
            InitializeComponent();
            // The same instance is kept in a field so the click handler can reach its command.
            BindingContext = viewModel = Helpers.DI.Container.Resolve<RegisterScreenPageViewModel>();
            // Runs after InitializeComponent, which assigns the named input layouts this method
            // reads.
            ApplyTheme();
        }

        private void ApplyTheme()
        {
            (this.emailAddressInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (this.passwordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (this.confirmPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
        }

        private void ImageButton_OnClicked(object sender, EventArgs e)
        {
            viewModel.RegisterCommand.Execute(null);
        }
    }
}
