/*
 * Reset-password page: once its XAML is loaded, a view model resolved from the
 * dependency-injection container becomes its binding context.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Pages;
using System.ComponentModel;
using Syncfusion.XForms.TextInputLayout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        #region Private Variables
        private ResetPasswordPageViewModel viewModel;
        #endregion

        #region Constructor
        public ResetPasswordPage()
        {
            InitializeComponent();
            // One resolved instance fills both the field and BindingContext, so code here and the
            // XAML bindings share the same view model.
            BindingContext = viewModel = DI.Container.Resolve<ResetPasswordPageViewModel>();
            ApplyTheme();
        }

        private void ApplyTheme()
        {
        }
        #endregion
    }
}
