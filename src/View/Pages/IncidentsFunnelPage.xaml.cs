/*
 * Code-behind for a page that takes its view model from the DI container, reloads page data on
 * pull-to-refresh, and opens the risk index on tap.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    public partial class IncidentsFunnelPage : ContentPage
    {
        private IncidentsFunnelPageViewModel viewModel;

        public IncidentsFunnelPage()
        {
            // The view model becomes the binding context before InitializeComponent, so bindings
            // created while the XAML loads already see it.
            this.BindingContext = viewModel = DI.Container.Resolve<IncidentsFunnelPageViewModel>();
            InitializeComponent();
            this.pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            this.pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            // The refresh indicator stays on while the view model's data load is awaited, then is
            // cleared.
            this.pullToRefresh.IsRefreshing = true;
            await this.viewModel.LoadPageData();
            this.pullToRefresh.IsRefreshing = false;
        }

        private void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            this.pullToRefresh.IsRefreshing = false;
        }

        private void RiskIndexView_Tapped(object sender, EventArgs e)
        {
            // The navigation is queued onto the UI thread, and the handler returns without waiting
            // for it.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.GotoRiskIndex();
            });
        }
    }
}
