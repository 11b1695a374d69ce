/*
 * Code-behind for a popup that gets its view model from the dependency container, tints the
 * severity image when the view model raises its color event, and closes through the view model on
 * background taps.
 */
using System;
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Popups;
using FFImageLoading.Transformations;
using Rg.Plugins.Popup.Pages;
using Syncfusion.ListView.XForms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    public partial class AssignIncidentPopup : PopupPage
    {
        private AssignIncidentPopupViewModel viewModel;

        public AssignIncidentPopup()
        {
            // The chained assignment fills the field before BindingContext is set, so the field is
            // ready when OnBindingContextChanged runs from this setter.
            BindingContext = viewModel = DI.Container.Resolve<AssignIncidentPopupViewModel>();
            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            // The handler reaches severityLogo only when the event fires, after
            // InitializeComponent has created it.
            viewModel.ApplySeverityColor += () =>
            {
                // The color is refreshed first so the tint below reads the current SeverityHex.
                viewModel.UpdateColor();
                severityLogo.Transformations.Add(new TintTransformation()
                {
                    EnableSolidColor = true,
                    HexColor = viewModel.SeverityHex
                });
                severityLogo.ReloadImage();
            };
        }

        private async void PopupBackgroundClicked(object sender, EventArgs e)
        {
            await viewModel.ClosePopup();
        }
    }
}
