/*
 * Page that binds to a view model resolved from the DI container and reloads its data each time it
 * appears and on pull-to-refresh. A refresh turns the indicator on, awaits the load, then turns it
 * off. Tapping the risk index view asks the view model to navigate, on the main thread.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ThreatAlertPage : ContentPage
    {
        ThreatAlertPageViewModel viewModel;
        public ThreatAlertPage()
        {
            BindingContext = viewModel = DI.Container.Resolve<ThreatAlertPageViewModel>();
            InitializeComponent();
            // Must follow InitializeComponent, which creates the pullToRefresh control from XAML.
            pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }



        private async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            await viewModel.LoadPageData();
            // Cleared only after the load finishes, so the spinner covers the whole reload.
            pullToRefresh.IsRefreshing = false;

        }

        protected override async void OnAppearing()
        {
            await viewModel.LoadPageData();
        }

        private void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            // Also clears the indicator when the control reports the refresh as done.
            pullToRefresh.IsRefreshing = false;
        }

        void RiskIndexView_Tapped(object sender, System.EventArgs e)
        {
            // The navigation call is queued on the UI thread.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await viewModel.GotoRiskIndex();

            });
        }

    }
}
