/*
 * Backs the dashboard page by handing a Dashboard record to ServiceDashboard.SetData. The record
 * holds an alert count, a caption and monthly chart points. The data is either a built-in sample
 * or whatever a caller passes in. The full constructor keeps the three services in read-only
 * fields, and the parameterless one leaves them null.
 */
using System.Collections.ObjectModel;
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Interfaces;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Model;
using ZalvoNia.Pages;
using ZalvoNia.Resources;
using ZalvoNia.Services;
using ZalvoNia.ViewModels.Pages;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels
{
    [Page(typeof(DashboardPage))]
    public class DashboardViewModel : BasePageViewModel
    {
        private Dashboard dashboardData;

        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly INavigationService _navigationService;
        private ValidatableObject<string> _username = new ValidatableObject<string>();

        private ValidatableObject<string> _password = new ValidatableObject<string>();

        public DashboardViewModel(INavigationService navigationService, IStorageService storageService,
            IDialogService dialogService)
        {
            _dialogService = dialogService;
            _storageService = storageService;
            _navigationService = navigationService;
        }

        public DashboardViewModel()
        {
        }

        /// <summary>
        /// Replaces the dashboard data with a fixed sample: alert count "45" and nine month points
        /// from January through September, peaking at 33 in April.
        /// </summary>
        public void initTempData()
        {
            ServiceDashboard.SetData(new Dashboard()
            {
                Alert = "45",
                Detail = "RAISED IN THE LAST 24 HOURS",
                Data = new ObservableCollection<ChartDataPoint>()
                {
                    new ChartDataPoint("Jan", 29),
                    new ChartDataPoint("Feb", 30),
                    new ChartDataPoint("Mar", 27),
                    new ChartDataPoint("Apr", 33),
                    new ChartDataPoint("May", 29),
                    new ChartDataPoint("Jun", 10),
                    new ChartDataPoint("Jul", 14),
                    new ChartDataPoint("Aug", 10),
                    new ChartDataPoint("Sep", 5)
                }
            });
        }

        /// <summary>
        /// Hands newData straight to ServiceDashboard.SetData, the same path initTempData uses, so
        /// real figures replace the sample the same way.
        /// </summary>
        public void UpdateData(Dashboard newData)
        {
            ServiceDashboard.SetData(newData);
        }
    }
}
