/*
 * Shows a popup page whose XAML layout binds to a view model resolved by type through Autofac.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Popups;
using Rg.Plugins.Popup.Pages;

namespace ZalvoNia.View.Popups
{
    public partial class PinLoginWarningPopup : PopupPage
    {
        public PinLoginWarningPopup() : base()
        {
            InitializeComponent();

            // Assigned after InitializeComponent, so bindings declared in the XAML attach to this
            // view model.
            BindingContext = DI.Container.Resolve(typeof(PinLoginWarningPopupViewModel));
        }
    }
}
