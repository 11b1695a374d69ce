/*
 * Resolves its view model from the DI container, reloads its data each time the page appears and
 * on pull-to-refresh, and reformats numeric chart axis labels.
 */
using ZalvoNia.ViewModels.Pages;
using System;
using ZalvoNia.Helpers;
using Autofac;
using Syncfusion.SfPullToRefresh.XForms;
using Xamarin.Forms;
using ZalvoNia.Constants;

namespace ZalvoNia.View.Pages
{
    public partial class RiskIndexPage : ContentPage
    {
        private RiskIndexPageViewModel viewModel;
        public RiskIndexPage()
        {
            // Setting the binding context before InitializeComponent lets the XAML bindings
            // resolve against the view model as they are created.
            BindingContext = viewModel = DI.Container.Resolve<RiskIndexPageViewModel>();
            InitializeComponent();
            pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        public Color IsreAppBackgroundColor { get { return Color.Red; } }
        protected override async void OnAppearing()
        {
            await viewModel.LoadPageData();
        }

        async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            await viewModel.LoadPageData();
            // This runs only after the awaited page load completes, and the refresh indicator is
            // then cleared.
            riskIndexView.LoadControlData();
            pullToRefresh.IsRefreshing = false;
        }

        void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = false;
        }
        
        void NoOfAlertsLabelCreated(object sender, Syncfusion.SfChart.XForms.ChartAxisLabelEventArgs e)
        {
            var value = Convert.ToDouble(e.LabelContent);
            e.LabelContent = SyncFusionChartHelper.FormatNumericLabelForValue(value);
        }
    }
}
