/*
 * Alert popup page that gets its bindings from a view model resolved from the container; tapping
 * the background closes the popup through that view model.
 */
using System;
using ZalvoNia.ViewModels.Popups;
using Autofac;
using ZalvoNia.Helpers;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    public partial class AlertPopup : PopupPage
    {
        private AlertPopupViewModel viewModel;
        public AlertPopup()
        {
            // Set before InitializeComponent so that the XAML bindings resolve against this view
            // model while the page is built.
            BindingContext = viewModel = DI.Container.Resolve<AlertPopupViewModel>();
            InitializeComponent();
        }

        async void PopupBackgroundClicked(object sender, EventArgs e)
        {
            await viewModel.ClosePopup();
        }
    }
}
