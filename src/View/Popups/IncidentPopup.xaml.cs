/*
 * A popup page that takes its view model from the Autofac container and tints its severity logo
 * whenever the view model raises ApplySeverityColor.
 */
using System;
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Popups;
using FFImageLoading;
using FFImageLoading.Forms;
using FFImageLoading.Transformations;
using FFImageLoading.Work;
using Rg.Plugins.Popup.Animations;
using Rg.Plugins.Popup.Enums;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Popups
{
    public partial class IncidentPopup : PopupPage
    {
        private IncidentPopupViewModel viewModel;

        public IncidentPopup()
        {
            // The view model is assigned before BindingContext is set, so the
            // OnBindingContextChanged call this triggers already finds viewModel non-null.
            BindingContext = viewModel = DI.Container.Resolve<IncidentPopupViewModel>();

            InitializeComponent();
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // On the event, UpdateColor refreshes SeverityHex, and that color is then applied as a
            // solid tint to the logo. ReloadImage redraws the logo so the new tint shows.
            viewModel.ApplySeverityColor += () =>
            {
                viewModel.UpdateColor();

                severityLogo.Transformations.Add(new TintTransformation
                {
                    EnableSolidColor = true,
                    HexColor = viewModel.SeverityHex
                });

                severityLogo.ReloadImage();
            };
        }

        async void PopupBackgroundClicked(object sender, EventArgs e)
        {
            await viewModel.ClosePopup();
        }
    }
}
