/*
 * Builds a profile page with three password inputs (current, new, confirm), resolves its view
 * model from the Autofac container and binds to it, then sets the font on each input. Text changes
 * in each field call the view model's clearValidations for that field only.
 */
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using System;
using Syncfusion.XForms.TextInputLayout;
using Autofac;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UserProfilePage : ContentPage { 
      private UserProfilePageViewModel viewModel;

        public UserProfilePage() {
            this.InitializeComponent();
            // The view model is kept in a field as well as the binding context because the
            // text-change handlers call it directly.
            this.BindingContext = this.viewModel = DI.Container.Resolve<UserProfilePageViewModel>();
            this.ApplyTheme();
        }

        /// <summary>
        /// Must run after InitializeComponent, which creates the three input layouts it reads.
        /// </summary>
        private void ApplyTheme() {
            (this.currentPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (this.newPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;
            (this.confirmPasswordInputLayout.InputView as Entry).FontFamily = AppTheme.PrimaryFont;

        }

        /// <summary>
        /// Flag order is current, new, confirm, so each handler sets only the flag in its own
        /// field's position.
        /// </summary>
        private void NewPasswordTextChanged(Object sender, TextChangedEventArgs e) {
          this.viewModel.clearValidations(false,true,false);
        }

        private void ConfirmPasswordTextChanged(Object sender, TextChangedEventArgs e) {
          this.viewModel.clearValidations(false,false,true);
        }

        private void CurrentPasswordTextChanged(Object sender, TextChangedEventArgs e) {
          this.viewModel.clearValidations(true,false,false);
        }


    }
}
