/*
 * Code-behind for a dashboard page whose tab handlers switch the chart between categories. Each
 * handler hides every selector with resetTapMenu, loads data into the shared view model, recolors
 * the chart and point markers in the category's color, and then shows only its own selector. The
 * Suspicious tab supplies its own fixed data set, while the other tabs reload the view model's
 * temporary data.
 */
using System;
using System.Collections.ObjectModel;
using Autofac;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.Model;
using ZalvoNia.UserControls;
using ZalvoNia.ViewModels;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace ZalvoNia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DashboardPage : ContentPage
    {
        /// <summary>
        /// The constructor replaces this instance with the container-resolved one, so the handlers
        /// and the bindings use the same object.
        /// </summary>
        private DashboardViewModel _dashboardViewModel = new DashboardViewModel();
        public DashboardPage()
        {
            InitializeComponent();
            picker.Items.Add("All");
            picker.Items.Add("Suspisious");
            // Selects "All", the first item added above, as the initial choice.
            picker.SelectedItem = picker.Items[0];

            // The field and the BindingContext get the same instance, so changes made through the
            // handlers reach the bound view.
            BindingContext = _dashboardViewModel = DI.Container.Resolve<DashboardViewModel>();

        }
        private void SuspiciousTapped(object sender, EventArgs e)
        {
            // Builds a fixed Dashboard with alert text "16" and nine monthly points, Jan through
            // Sep, rising from 9 to 33.
            Model.Dashboard dashboard = new Model.Dashboard();
            dashboard.Alert = "16";
            dashboard.Detail = "Suspicious Detail";
            var data = new ObservableCollection<ChartDataPoint>()
                        {
                           new ChartDataPoint("Jan", 9),
                           new ChartDataPoint("Feb", 12),
                           new ChartDataPoint("Mar", 10),
                           new ChartDataPoint("Apr", 15),
                           new ChartDataPoint("May", 19),
                           new ChartDataPoint("Jun", 22),
                           new ChartDataPoint("Jul", 21),
                           new ChartDataPoint("Aug", 28),
                           new ChartDataPoint("Sep", 33),
                       };
            dashboard.Data = data;
            // Hands the new dashboard to the view model in place of the initTempData reload that
            // the other tabs use.
            _dashboardViewModel.UpdateData(dashboard);
            // Hiding every selector before showing this one leaves exactly one selector visible.
            resetTapMenu();
            SelectorSuspicious.Color = Color.FromHex(ColorScheme.ColorSuspicious);
            MainChart.Color = Color.FromHex(ColorScheme.ColorSuspicious);
            // MarkerColor is set on the type, not on an instance, so it applies to all markers at
            // once.
            ChartDataPoint.MarkerColor = Color.FromHex(ColorScheme.ColorSuspicious);

            SelectorSuspicious.IsVisible = true;
        }

        private void AllTapped(object sender, EventArgs e)
        {
            _dashboardViewModel.initTempData();
            resetTapMenu();
            SelectorAll.Color = Color.FromHex(ColorScheme.ColorMain);
            MainChart.Color = Color.FromHex(ColorScheme.ColorMain);
            ChartDataPoint.MarkerColor = Color.FromHex(ColorScheme.ColorMain);

            SelectorAll.IsVisible = true;
        }

        private void FileTapped(object sender, EventArgs e)
        {
            resetTapMenu();
            _dashboardViewModel.initTempData();
            SelectorFile.Color = Color.FromHex(ColorScheme.ColorFile);
            MainChart.Color = Color.FromHex(ColorScheme.ColorFile);
            ChartDataPoint.MarkerColor = Color.FromHex(ColorScheme.ColorFile);

            SelectorFile.IsVisible = true;
        }

        private void MuteTapped(object sender, EventArgs e)
        {
            resetTapMenu();
            _dashboardViewModel.initTempData();
            SelectorMute.Color = Color.FromHex(ColorScheme.ColorMute);
            MainChart.Color = Color.FromHex(ColorScheme.ColorMute);
            ChartDataPoint.MarkerColor = Color.FromHex(ColorScheme.ColorMute);


            SelectorMute.IsVisible = true;
        }

        private void ExclamationTapped(object sender, EventArgs e)
        {
            resetTapMenu();
            _dashboardViewModel.initTempData();
            SelectorExclamation.Color = Color.FromHex(ColorScheme.ColorExclamation);
            MainChart.Color = Color.FromHex(ColorScheme.ColorExclamation);
            ChartDataPoint.MarkerColor = Color.FromHex(ColorScheme.ColorExclamation);

            SelectorExclamation.IsVisible = true;
        }
        

        private void AlertTapped(object sender, EventArgs e)
        {
           

        }

        /// <summary>
        /// Hides all five selectors. Each handler calls this first and then re-shows its own.
        /// </summary>
        private void resetTapMenu()
        {
            SelectorSuspicious.IsVisible = false;
            SelectorAll.IsVisible = false;
            SelectorExclamation.IsVisible = false;
            SelectorFile.IsVisible = false;
            SelectorMute.IsVisible = false;
        }
    }
}
