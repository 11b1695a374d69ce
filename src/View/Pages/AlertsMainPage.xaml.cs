/*
 * Shows the alerts page by resolving its view model from the DI container and reloading that view
 * model's data when the page appears or the user pulls to refresh. Taps on a list item copy that
 * item's rule id and name into the view model, and taps on the risk index view start navigation.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.ListView.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AlertsMainPage : ContentPage
    {
        AlertsMainPageViewModel viewModel;

        public AlertsMainPage()
        {
            // The view model is set before InitializeComponent so the XAML bindings find their
            // context when they are built.
            BindingContext = viewModel = DI.Container.Resolve<AlertsMainPageViewModel>();
            InitializeComponent();
            // Subscribing must follow InitializeComponent, which assigns pullToRefresh.
            pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            // The indicator stays on until LoadPageData completes.
            pullToRefresh.IsRefreshing = true;
            await viewModel.LoadPageData();
            pullToRefresh.IsRefreshing = false;
        }

        protected override async void OnAppearing()
        {
            await viewModel.LoadPageData();
        }

        private void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = false;
        }

        private void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            // The cast throws if a tapped item is not an AlertsCorrelationViewModel.
            var alertItem = (AlertsCorrelationViewModel)(e.ItemData);

            viewModel.CorrelationRuleId = alertItem.CorrelationRuleId;
            viewModel.CorrelationRuleName = alertItem.CorrelationRuleName;
        }

        private void RiskIndexView_Tapped(object sender, EventArgs e)
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.GotoRiskIndex();
            });
        }
    }
}
