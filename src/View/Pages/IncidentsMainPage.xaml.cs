/*
 * Code-behind for the incidents page: it resolves its view model from the DI container, binds it,
 * and reloads page data when the page appears, on pull-to-refresh and on popup close. Tapping a
 * list item loads that incident's data, tapping the risk index view navigates through the view
 * model, and chart axis labels are reformatted as time labels.
 */
using Syncfusion.SfChart.XForms;
using Syncfusion.SfPullToRefresh.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Autofac;
using System.Threading.Tasks;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Controls;
using Syncfusion.ListView.XForms;
using ZalvoNia.ViewModels.Pages;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncidentsMainPage : ContentPage, INavigationPage
    {
        IncidentsMainPageViewModel viewModel;

        public IncidentsMainPage()
        {
            // The view model is set as BindingContext before InitializeComponent, so the XAML
            // bindings find it when they are created.
            this.BindingContext = viewModel = DI.Container.Resolve<IncidentsMainPageViewModel>();
            InitializeComponent();
            pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        protected async override void OnAppearing()
        {
            // Skips loading while the view model's loading flag is set, so reappearing during a
            // load does not start a second one.
            if (!viewModel.loading)
            {
                await viewModel.LoadPageData();
            }
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            // The refresh indicator stays on until the awaited load finishes.
            pullToRefresh.IsRefreshing = true;
            await viewModel.LoadPageData();
            pullToRefresh.IsRefreshing = false;
        }

        private void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = false;
        }

        public async Task OnPopupClose()
        {
            // The scroll position resets before the reload, so the refreshed content shows from
            // the top.
            ScrollToTop();
            await viewModel.LoadPageData();
        }

        private void LabelCreated(object sender, ChartAxisLabelEventArgs e)
        {
            e.LabelContent = SyncFusionChartHelper.FormatTimeLabelForValue(e.LabelContent);
        }

        private void ScrollToTop() {
            scrollView.ScrollToAsync(0, 0, false);
        }

        private async void ListView_ItemTapped(object sender, Syncfusion.ListView.XForms.ItemTappedEventArgs e)
        {
            IncidentItemViewModel itemViewModel = (IncidentItemViewModel)e.ItemData;
            if (itemViewModel != null)
            {
                await itemViewModel.GetIncidentData();
            }
            Focus();
        }

        private void RiskIndexView_Tapped(object sender, EventArgs e)
        {
            // Navigation runs on the main thread.
            Device.BeginInvokeOnMainThread(async () => {
                await viewModel.GotoRiskIndex();
            });
        }
    }
}
