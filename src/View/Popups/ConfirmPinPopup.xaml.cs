/*
 * Shows a popup page built from compiled XAML, with its bindings served by a
 * ConfirmPinPopupViewModel taken from the shared Autofac container.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Popups;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPinPopup : PopupPage
    {
        public ConfirmPinPopup()
        {
            InitializeComponent();
            // Autofac's Resolve throws if ConfirmPinPopupViewModel is not registered in
            // DI.Container, so the popup cannot be built without that registration.
            BindingContext = DI.Container.Resolve<ConfirmPinPopupViewModel>();
        }
    }
}
