/*
 * Drives a risk index page. On appearing, it checks the user's access to the "Risk_Index" element,
 * fetches risk data from the service, and fills bindable collections for one alert-responsiveness
 * chart and three score-breakdown charts, each with a legend. The fetched result is cached in
 * _apiModelData, which both chart builders read. That field stays null until a successful load, so
 * the builders do nothing before then. Changing AlertResponsivenessIndex rebuilds only the alert
 * chart from the cached data, without fetching again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.Services;
using ZalvoNia.UserControls;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Charts;
using ZalvoNia.ViewModels.Pages.Base;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Syncfusion.SfGauge.XForms;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    /// <summary>
    /// The services and colors used below (_storageService, _dialogService, _colorLow,
    /// ColorAssignment and the rest) are not declared here and come from the base class.
    /// </summary>
    [Page(typeof(RiskIndexPage))]
    public class RiskIndexPageViewModel : RiskIndexBasePageViewModel
    {
        readonly IRiskIndexService _riskIndexService;
        private RiskIndexApiModel _apiModelData = null;
        /// <summary>
        /// Selected segment. 0 sums all three timing counts, 1 is on-time only, 2 is overdue only
        /// and 3 is overtime only. Any other value leaves every severity count at zero.
        /// </summary>
        private int _alertResponsivenessIndex = 0;
        private ObservableCollection<CustomSegmentView> _alertResponsivenessOptions = null;
        private ObservableCollection<AlertItemChartViewModel> _chartData_AlertResponsiveness = null;
        private ObservableCollection<RiskLegendViewModel> _legendData_AlertResponsiveness = null;
        /// <summary>
        /// Largest of the four severity counts currently shown, never below 1 once the alert chart
        /// has been built.
        /// </summary>
        private long _maxValue = 0;

        /// <summary>
        /// One chart per stage: 1 is assignment, 2 is final review and 3 is close. Each holds
        /// on-time, overtime and overdue counts in that order.
        /// </summary>
        private ObservableCollection<NoOfIncidentsChartViewModel> _chartData1_ScoreBreakdown = null;
        private ObservableCollection<NoOfIncidentsChartViewModel> _chartData2_ScoreBreakdown = null;
        private ObservableCollection<NoOfIncidentsChartViewModel> _chartData3_ScoreBreakdown = null;
        private ObservableCollection<RiskLegendViewModel> _legendData_ScoreBreakdown = null;

        public RiskIndexPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IRiskIndexService riskIndexService)
            : base(navigationService, dialogService, storageService)
        {
            _riskIndexService = riskIndexService;

            PageTitle = StringResources.Risk_Index;

            AlertResponsivenessOptions = new ObservableCollection<CustomSegmentView>
            {
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel("All", ImageResources.RiskAlertAll, true)),
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel("On time", ImageResources.RiskAlertOntime)),
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel("Overdue", ImageResources.RiskAlertOverdue)),
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel("Overtime", ImageResources.RiskAlertOvertime))
            };

            ChartData_AlertResponsiveness = new ObservableCollection<AlertItemChartViewModel>();
            LegendData_AlertResponsiveness = new ObservableCollection<RiskLegendViewModel>();
            ChartData1_ScoreBreakdown = new ObservableCollection<NoOfIncidentsChartViewModel>();
            ChartData2_ScoreBreakdown = new ObservableCollection<NoOfIncidentsChartViewModel>();
            ChartData3_ScoreBreakdown = new ObservableCollection<NoOfIncidentsChartViewModel>();
            LegendData_ScoreBreakdown = new ObservableCollection<RiskLegendViewModel>();
        }

        public int AlertResponsivenessIndex
        {
            get => _alertResponsivenessIndex;
            // The setter always rebuilds the alert chart, even when the value is unchanged. Before
            // data has loaded, the rebuild returns at once because _apiModelData is null.
            set
            {
                _alertResponsivenessIndex = value;
                RaisePropertyChanged(() => AlertResponsivenessIndex);
                ShowAlertResponsivenessData();
            }
        }
        public ObservableCollection<CustomSegmentView> AlertResponsivenessOptions
        {
            get => _alertResponsivenessOptions;
            set
            {
                _alertResponsivenessOptions = value;
                RaisePropertyChanged(() => AlertResponsivenessOptions);
            }
        }

        public ObservableCollection<AlertItemChartViewModel> ChartData_AlertResponsiveness
        {
            get => _chartData_AlertResponsiveness;
            set
            {
                _chartData_AlertResponsiveness = value;
                RaisePropertyChanged(() => ChartData_AlertResponsiveness);
            }
        }
        public ObservableCollection<RiskLegendViewModel> LegendData_AlertResponsiveness
        {
            get => _legendData_AlertResponsiveness;
            set
            {
                _legendData_AlertResponsiveness = value;
                RaisePropertyChanged(() => LegendData_AlertResponsiveness);
            }
        }
        public long MaxValue
        {
            get => _maxValue;
            set
            {
                _maxValue = value;
                RaisePropertyChanged(() => MaxValue);
            }
        }
        public ObservableCollection<NoOfIncidentsChartViewModel> ChartData1_ScoreBreakdown
        {
            get => _chartData1_ScoreBreakdown;
            set
            {
                _chartData1_ScoreBreakdown = value;
                RaisePropertyChanged(() => ChartData1_ScoreBreakdown);
            }
        }
        public ObservableCollection<NoOfIncidentsChartViewModel> ChartData2_ScoreBreakdown
        {
            get => _chartData2_ScoreBreakdown;
            set
            {
                _chartData2_ScoreBreakdown = value;
                RaisePropertyChanged(() => ChartData2_ScoreBreakdown);
            }
        }
        public ObservableCollection<NoOfIncidentsChartViewModel> ChartData3_ScoreBreakdown
        {
            get => _chartData3_ScoreBreakdown;
            set
            {
                _chartData3_ScoreBreakdown = value;
                RaisePropertyChanged(() => ChartData3_ScoreBreakdown);
            }
        }
        public ObservableCollection<RiskLegendViewModel> LegendData_ScoreBreakdown
        {
            get => _legendData_ScoreBreakdown;
            set
            {
                _legendData_ScoreBreakdown = value;
                RaisePropertyChanged(() => LegendData_ScoreBreakdown);
            }
        }

        /// <summary>
        /// Runs on every appearance, so returning to the page fetches fresh data and shows the
        /// loading indicator again.
        /// </summary>
        public override async Task OnAppearing()
        {
            await LoadPageData();
        }

        /// <summary>
        /// Checks access, fetches, then either builds both chart sets, reports the first service
        /// error, or offers a retry. When access is denied, nothing is fetched and the access
        /// message is shown as an alert instead.
        /// </summary>
        public async Task LoadPageData()
        {
            UserElementAccessViewModel access = _storageService.UserElements.ElementAccess("Risk_Index");
            if (access.HasAccess)
            {
                _dialogService.ShowLoading();
                var response = await _riskIndexService.GetRiskIndex();
                _dialogService.HideLoading();

                // Readiness follows transport success only, so a reply whose Succeed flag is false
                // still marks the page ready.
                PageIsReady = response.IsSuccessful;

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        // The same access message is used in both branches: as a toast here after
                        // a successful load, and as an alert when access is denied.
                        _dialogService.Toast(access.MessageText);
                        _apiModelData = response.Data.Result;
                        // The result must be cached before these calls, because both builders read
                        // _apiModelData rather than taking it as an argument.
                        ShowAlertResponsivenessData();
                        ShowRiskScoreData();
                    }
                    else
                    {
                        // Only the first error is shown. If the list is null or empty, the failure
                        // passes silently.
                        if (response.Data.Errors?.Count > 0)
                        {
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                        }
                    }
                }
                else
                {
                    // A transport failure is treated as being offline. Choosing retry awaits a
                    // fresh LoadPageData call, so repeated failures keep prompting until the user
                    // cancels.
                    var retry = await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel);
                    if (retry)
                    {
                        await LoadPageData();
                    }
                }
            }
            else
            {
                await _dialogService.OkAlert(access.MessageText);
            }

        }

        /// <summary>
        /// Picks one count per severity according to AlertResponsivenessIndex, then refills the
        /// chart and legend collections in place.
        /// </summary>
        private void ShowAlertResponsivenessData()
        {
            if (_apiModelData == null)
                return;
            var data = _apiModelData.AlertResponsiveness;
            long Low = 0;
            long Medium = 0;
            long High = 0;
            long Critical = 0;
            if (AlertResponsivenessIndex == 0)
            {
                Low = data.Low.OnTime + data.Low.OverTime + data.Low.OverDue;
                Medium = data.Medium.OnTime + data.Medium.OverTime + data.Medium.OverDue;
                High = data.High.OnTime + data.High.OverTime + data.High.OverDue;
                Critical = data.Critical.OnTime + data.Critical.OverTime + data.Critical.OverDue;
            }
            if (AlertResponsivenessIndex == 1)
            {
                Low = data.Low.OnTime;
                Medium = data.Medium.OnTime;
                High = data.High.OnTime;
                Critical = data.Critical.OnTime;
            }
            if (AlertResponsivenessIndex == 2)
            {
                Low = data.Low.OverDue;
                Medium = data.Medium.OverDue;
                High = data.High.OverDue;
                Critical = data.Critical.OverDue;
            }

            if (AlertResponsivenessIndex == 3)
            {
                Low = data.Low.OverTime;
                Medium = data.Medium.OverTime;
                High = data.High.OverTime;
                Critical = data.Critical.OverTime;
            }
            // For Low 3, Medium 7, High 0 and Critical 2, the maximum is 7.
            List<long> list = new List<long>() { Low, Medium, High, Critical };
            MaxValue = list.Max();
            // When every count is zero, the maximum is forced to 1, which keeps MaxValue positive.
            if (MaxValue == 0)
                MaxValue = 1;

            // Chart items are always added in the order low, medium, high, critical, with
            // lowercase type keys.
            ChartData_AlertResponsiveness.Clear();
            ChartData_AlertResponsiveness.Add(new AlertItemChartViewModel() { Type = "low", Count = Low });
            ChartData_AlertResponsiveness.Add(new AlertItemChartViewModel() { Type = "medium", Count = Medium });
            ChartData_AlertResponsiveness.Add(new AlertItemChartViewModel() { Type = "high", Count = High });
            ChartData_AlertResponsiveness.Add(new AlertItemChartViewModel() { Type = "critical", Count = Critical });

            LegendData_AlertResponsiveness.Clear();
            // This format adds group separators and always prints at least one digit. 1234567
            // becomes "1,234,567" and 0 becomes "0". A long has no fraction, so the ".##" part
            // never prints anything.
            LegendData_AlertResponsiveness.Add(new RiskLegendViewModel() { IndicatorColor = _colorLow, HeadingText = "Low ", ValueText = Low.ToString("###,###,###,###,##0.##") });
            LegendData_AlertResponsiveness.Add(new RiskLegendViewModel() { IndicatorColor = _colorMedium, HeadingText = "Medium ", ValueText = Medium.ToString("###,###,###,###,##0.##") });
            LegendData_AlertResponsiveness.Add(new RiskLegendViewModel() { IndicatorColor = _colorHigh, HeadingText = "High ", ValueText = High.ToString("###,###,###,###,##0.##") });
            LegendData_AlertResponsiveness.Add(new RiskLegendViewModel() { IndicatorColor = _colorCritical, HeadingText = "Critical:", ValueText = Critical.ToString("###,###,###,###,##0.##") });
        }

        /// <summary>
        /// Builds three three-bar charts, one per stage, and a legend that shows each stage's total
        /// count across all timings.
        /// </summary>
        private void ShowRiskScoreData()
        {
            if (_apiModelData == null)
                return;
            var breakdown = _apiModelData.ScoreBreakDown;
            var assignment = breakdown.Assignment;
            var finalReview = breakdown.FinalReview;
            var close = breakdown.Close;

            // Totals are summed before formatting. For example, assignment counts of 5 on time, 2
            // overtime and 1 overdue give "8".
            string totalAssignment = (assignment.OnTime + assignment.OverTime + assignment.OverDue).ToString("###,###,###,###,##0.##");
            string totalFinalReview = (finalReview.OnTime + finalReview.OverTime + finalReview.OverDue).ToString("###,###,###,###,##0.##");
            string totalClose = (close.OnTime + close.OverTime + close.OverDue).ToString("###,###,###,###,##0.##");

            // Each chart is cleared and refilled in place rather than replaced, so views bound to
            // these collections receive the new items.
            ChartData1_ScoreBreakdown.Clear();
            ChartData1_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "On Time", Count = assignment.OnTime });
            ChartData1_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overtime", Count = assignment.OverTime });
            ChartData1_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overdue", Count = assignment.OverDue });

            ChartData2_ScoreBreakdown.Clear();
            ChartData2_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "On Time", Count = finalReview.OnTime });
            ChartData2_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overtime", Count = finalReview.OverTime });
            ChartData2_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overdue", Count = finalReview.OverDue });

            ChartData3_ScoreBreakdown.Clear();
            ChartData3_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "On Time", Count = close.OnTime });
            ChartData3_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overtime", Count = close.OverTime });
            ChartData3_ScoreBreakdown.Add(new NoOfIncidentsChartViewModel() { Type = "Overdue", Count = close.OverDue });

            // Legend rows follow chart order (assignment, final review, close) and show totals,
            // not the individual timing counts.
            LegendData_ScoreBreakdown.Clear();
            LegendData_ScoreBreakdown.Add(new RiskLegendViewModel() { IndicatorColor = ColorAssignment, HeadingText = "Assignment", ValueText = totalAssignment });
            LegendData_ScoreBreakdown.Add(new RiskLegendViewModel() { IndicatorColor = ColorFinalReview, HeadingText = "Final Review", ValueText = totalFinalReview });
            LegendData_ScoreBreakdown.Add(new RiskLegendViewModel() { IndicatorColor = ColorClose, HeadingText = "Close", ValueText = totalClose });
        }


    }
}
