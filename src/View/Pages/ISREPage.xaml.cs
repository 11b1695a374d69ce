/*
 * Keeps a donut chart and a bar chart showing the same selected data point, and reloads the page's
 * data through a view model resolved from the DI container. The data loads each time the page
 * appears and on pull-to-refresh. Each chart's SelectionChanging handler records which chart the
 * user touched, and the SelectionChanged handlers use that flag to copy the selected index onto
 * the other chart.
 */
using Autofac;
using ZalvoNia.Helpers;
using ZalvoNia.Services;
using ZalvoNia.View.Controls;
using ZalvoNia.ViewModels;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.SfChart.XForms;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ZalvoNia.View.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ISREPage : ContentPage
    {
        private ISREPageViewModel viewModel;

        public ISREPage()
        {
            // The same instance is kept in viewModel, so the refresh and appearing handlers reload
            // the data the XAML is bound to.
            BindingContext = viewModel = DI.Container.Resolve<ISREPageViewModel>();
            InitializeComponent();
            this.pullToRefresh.Refreshed += PullToRefresh_Refreshed;
            this.pullToRefresh.Refreshing += PullToRefresh_Refreshing;
        }

        private void PullToRefresh_Refreshed(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = false;
        }

        private async void PullToRefresh_Refreshing(object sender, EventArgs args)
        {
            pullToRefresh.IsRefreshing = true;
            await viewModel.LoadPageData();
            // Cleared only after the await, so the refresh indicator stays visible until loading
            // finishes.
            pullToRefresh.IsRefreshing = false;
        }

        protected async override void OnAppearing()
        {
            // Runs on every appearance, not just the first.
            await viewModel.LoadPageData();
        }
        /// <summary>
        /// Set by the Changing handlers to mark the chart the user selected on; _changingBar is
        /// cleared in ISREBarChart_SelectionChanged after the donut is updated.
        /// </summary>
        bool _changingDonut;
        bool _changingBar;

        private void ISREDonutGraph_SelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            if (this._changingBar)
            {
                this.ISREDonutGraph.Series[0].SelectedDataPointIndex = e.SelectedDataPointIndex;
            }
            else if (this._changingDonut)
            {
                this.ISREBarChart_SelectionChanged(sender, e);
                this._changingDonut = false;
            }
        }

        private void ISREBarChart_SelectionChanged(object sender, ChartSelectionEventArgs e)
        {
            if (this._changingDonut)
            {
                this.ISREBarChart.Series[0].SelectedDataPointIndex = e.SelectedDataPointIndex;
            }
            else if (this._changingBar)
            {
                // Example: the user taps bar 2, _changingBar is true, and the donut handler sets
                // donut index 2.
                this.ISREDonutGraph_SelectionChanged(sender, e);
                // Cleared after the call, because the donut handler only copies the index while
                // _changingBar is true.
                this._changingBar = false;
            }
        }

        private void ISREBarChart_SelectionChanging(object sender, ChartSelectionChangingEventArgs e)
        {
            if (this._changingBar)
                return;
            this._changingBar = true;
        }

        private void ISREDonutGraph_SelectionChanging(object sender, ChartSelectionChangingEventArgs e)
        {
            if (this._changingDonut)
                return;
            this._changingDonut = true;
        }
    }
}
