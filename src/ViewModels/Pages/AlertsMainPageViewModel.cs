/*
 * Drives the alerts dashboard: the selected severity segment picks a severity string and a colour,
 * LoadPageData fetches counts for that severity, and ShowAlertsData fills the chart series, the
 * total count, the title and the correlation-rule list. Changing AlertsOptionIndex clears both
 * collections and queues a reload on the main thread, while the loading flag stops loads from
 * overlapping. Setting CorrelationRuleId to a non-empty value fetches that rule and opens a popup
 * built with CorrelationRuleName, after which both are reset to empty. Each service call first
 * checks the user's element access and offers a retry when the request fails to reach the server.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.UserControls;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Popups;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.ViewModels.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using ZalvoNia.Constants;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(AlertsMainPage))]
    public class AlertsMainPageViewModel: RiskIndexBasePageViewModel
    {
        private readonly IAlertsService _alertsService;
        private readonly ICorrelationRuleService _correlationRuleService;
        /// <summary>
        /// Index of the selected severity segment, 0 to 4 in the order of AlertsOptions; 0 means
        /// All.
        /// </summary>
        private int _alertsOptionIndex=0;
        private ObservableCollection<CustomSegmentView> _alertsOptions;
        private ObservableCollection<AlertsModel> _chartData;
        private long _alertCount;
        private string _alertTitle;
        private ObservableCollection<AlertsCorrelationViewModel> _correlationData;
        private string _correlationRuleId;
        /// <summary>
        /// Guards LoadPageData against running twice at once; it is true while a load is in
        /// progress.
        /// </summary>
        private bool loading = false;

        public AlertsMainPageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IAlertsService alertsService,
            ICorrelationRuleService correlationRuleService)
            : base(navigationService, dialogService, storageService)
        {
            _alertsService = alertsService;
            _correlationRuleService = correlationRuleService;

            PageTitle = StringResources.Alerts;

            // The segment order must match the index mapping in AlertOptionSeverity and
            // AlertColor: All, Critical, High, Medium, Low. Only the first segment gets the extra
            // true argument, which matches the initial index of 0.
            AlertsOptions = new ObservableCollection<CustomSegmentView>
            {
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.AlertsAll, ImageResources.AlertsAll, true)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.AlertsCritical, ImageResources.AlertsCritical)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.AlertsHigh, ImageResources.AlertsHigh)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.AlertsMedium, ImageResources.AlertsMedium)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.AlertsLow, ImageResources.AlertsLow))
            };

            // Later methods clear and refill these instances instead of replacing them, so
            // bindings keep the same collections.
            ChartData = new ObservableCollection<AlertsModel>();
            CorrelationData = new ObservableCollection<AlertsCorrelationViewModel>();
        }

        /// <summary>
        /// These are the colours for each segment index, and AlertColor picks one of them; Low uses
        /// the informative chart colour.
        /// </summary>
        public Color Color0 => AppTheme.PaletteColor3;

        public Color Color1 => AppTheme.ChartColorCritical;

        public Color Color2 => AppTheme.ChartColorHigh;

        public Color Color3 => AppTheme.ChartColorMedium;

        public Color Color4 => AppTheme.ChartColorInformative;


        /// <summary>
        /// Computed from the row count at 60 units per row, so 3 correlation rules give 180.
        /// Nothing raises it when the collection changes on its own, so ShowAlertsData raises it
        /// after filling the list.
        /// </summary>
        public double ListViewHeight
        {
            get { return CorrelationData.Count * 60; }
        }

        /// <summary>
        /// Computed from ChartData and raised by ShowAlertsData after the chart points are added.
        /// </summary>
        public bool HasAlertsData
        {
            get { return ChartData.Count > 0; }
        }

        public int AlertsOptionIndex
        {
            get
            {
                return _alertsOptionIndex;
            }
            set
            {
                _alertsOptionIndex = value;
                RaisePropertyChanged(() => AlertsOptionIndex);

                // Old data is cleared at once, so the previous severity's points don't show while
                // the new request is pending.
                ChartData.Clear();
                CorrelationData.Clear();

                RaisePropertyChanged(() => AlertColor);
                RaisePropertyChanged(() => AlertOptionSeverity);

                // The reload is queued and not awaited, so the setter returns before any data
                // arrives. If a load is already running, LoadPageData returns at once and this
                // request is dropped.
                Device.BeginInvokeOnMainThread(async () => await LoadPageData());
            }
        }

        /// <summary>
        /// Maps the index to the severity string sent to the service. Any index outside 0 to 4
        /// falls back to "All".
        /// </summary>
        public string AlertOptionSeverity
        {
            get
            {
                if (_alertsOptionIndex == 0)
                    return "All";
                if (_alertsOptionIndex == 1)
                    return "Critical";
                if (_alertsOptionIndex == 2)
                    return "High";
                if (_alertsOptionIndex == 3)
                    return "Medium";
                if (_alertsOptionIndex == 4)
                    return "Low";

                return "All";
            }
        }

        public ObservableCollection<CustomSegmentView> AlertsOptions
        {
            get { return _alertsOptions; }
            set
            {
                _alertsOptions = value;
                RaisePropertyChanged(() => AlertsOptions);
            }
        }

        public ObservableCollection<AlertsModel> ChartData
        {
            get { return _chartData; }
            set
            {
                _chartData = value;
                RaisePropertyChanged(() => ChartData);
            }
        }

        public long AlertCount
        {
            get { return _alertCount; }
            set
            {
                _alertCount = value;
                RaisePropertyChanged(() => AlertCount);
                // AlertCountText is derived from AlertCount, so it is raised along with it.
                RaisePropertyChanged(() => AlertCountText);
            }
        }

        public string AlertCountText
        {
            get
            {
                // The trailing 0 keeps zero as "0" rather than an empty string. With grouping,
                // 1234567 becomes "1,234,567" under a culture that uses commas, and a long never
                // shows a fractional part.
                return AlertCount.ToString(@"###,###,###,###,##0.##");
            }
        }

        public string AlertTitle
        {
            get { return _alertTitle; }
            set
            {
                _alertTitle = value;
                RaisePropertyChanged(() => AlertTitle);
            }
        }

        public ObservableCollection<AlertsCorrelationViewModel> CorrelationData
        {
            get { return _correlationData; }
            set
            {
                _correlationData = value;
                RaisePropertyChanged(() => CorrelationData);
            }
        }

        public Color AlertColor
        {
            get
            {
                if (_alertsOptionIndex == 0)
                    return Color0;
                if (_alertsOptionIndex == 1)
                    return Color1;
                if (_alertsOptionIndex == 2)
                    return Color2;
                if (_alertsOptionIndex == 3)
                    return Color3;
                if (_alertsOptionIndex == 4)
                    return Color4;

                // An index out of range gives Transparent, whereas AlertOptionSeverity falls back
                // to All.
                return Color.Transparent;
            }
        }

        public string CorrelationRuleId
        {
            get
            {
                return _correlationRuleId;
            }
            set
            {
                _correlationRuleId = value;
                RaisePropertyChanged(() => CorrelationRuleId);

                // Only a non-empty id starts the fetch, so ShowCorrelationRuleData can reset it to
                // "" without another request. The fetch is queued on the main thread and not
                // awaited.
                if (!string.IsNullOrEmpty(CorrelationRuleId))
                    Device.BeginInvokeOnMainThread(async () => await GetCorrelationRuleData());
            }
        }

        /// <summary>
        /// A plain property with no change notification. ShowCorrelationRuleData reads it when
        /// building the popup after the fetch, so it must be set by then.
        /// </summary>
        public string CorrelationRuleName { get; set; }

        public async Task LoadPageData()
        {
            // A call made while another load is running returns immediately and does nothing.
            if (loading)
                return;

            loading = true;

            UserElementAccessViewModel elementAccess = _storageService.UserElements.ElementAccess("Alerts");

            if (!elementAccess.HasAccess)
            {
                await _dialogService.OkAlert(elementAccess.MessageText);
            }
            else
            {
                _dialogService.ShowLoading(StringResources.API_Loading_Text);
                RefitResponse<ZalvoNiaResponse<AlertsSeverityApiModel>> response = await _alertsService.Severity(AlertOptionSeverity);
                _dialogService.HideLoading();

                // PageIsReady follows transport success only, so a response whose Succeed is false
                // still marks the page ready.
                PageIsReady = response.IsSuccessful;

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        _dialogService.Toast(elementAccess.MessageText);
                        ShowAlertsData(response?.Data?.Result);
                    }
                    else
                    {
                        // Only the first error message is shown, and a failed result with no
                        // errors shows nothing.
                        if (response.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    // The guard is cleared before the retry because the recursive call would
                    // otherwise return at once. Each retry repeats the access check and the
                    // loading indicator.
                    loading = false;
                    await LoadPageData();
                }
            }

            // Reached on every path, including after a retry or a declined confirm, so a later
            // selection can load again.
            loading = false;

        }

        private void ShowAlertsData(AlertsSeverityApiModel alertsSeverityData)
        {
            // A null result leaves the current collection contents untouched.
            if (alertsSeverityData == null)
                return;

            ChartData.Clear();
            CorrelationData.Clear();

            // The total is the sum of TotalCount over all rows, and a null list gives 0.
            AlertCount = alertsSeverityData.AlertSeverityViewModel?.Sum(x => x.TotalCount) ?? 0;

            AlertTitle = GetAlertTitle(alertsSeverityData.AlertSeverityViewModel);

            // Chart points are sorted by AlertDatetime in ascending order, and a null list adds no
            // points.
            foreach (AlertSeverityApiModel alertsSeverityApiModel in alertsSeverityData.AlertSeverityViewModel?.OrderBy(x => x.AlertDatetime).ToList() ?? new List<AlertSeverityApiModel>())
            {
                ChartData.Add(new AlertsModel()
                {
                    DateTime = alertsSeverityApiModel.AlertDatetime,
                    Value = alertsSeverityApiModel.TotalCount,
                    CountSiem = alertsSeverityApiModel.CountSiem,
                    CountMSS = alertsSeverityApiModel.CountMSS
                });
            }

            foreach (AlertCorrelationRuleApiModel alertCorrelationRuleApiModel in alertsSeverityData.AlertCorrelationRuleVewModels)
            {
                CorrelationData.Add(new AlertsCorrelationViewModel()
                {
                    CorrelationRuleId = alertCorrelationRuleApiModel.CorrelationRuleId.ToString(),
                    CorrelationRuleName = alertCorrelationRuleApiModel.CorrelationRuleName,
                    CorrelationCount = alertCorrelationRuleApiModel.Count,
                });
            }

            // HasAlertsData and ListViewHeight are computed from the collections, so they are
            // raised here once filling is done.
            RaisePropertyChanged(() => HasAlertsData);
            RaisePropertyChanged(() => ListViewHeight);
            RaisePropertyChanged(() => AlertTitle);
        }

        /// <summary>
        /// Counts the days from startDate to endDate inclusive, stepping one day at a time. Equal
        /// dates give 1, dates two days apart give 3, and a start after the end gives 0.
        /// </summary>
        private int GetDatesBetween(DateTime startDate, DateTime endDate)
        {
            List<DateTime> allDates = new List<DateTime>();
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
                allDates.Add(date);

            return allDates.ToArray().Count();
        }

        private string GetAlertTitle(List<AlertSeverityApiModel> alertsSeverityData)
        {
            if (alertsSeverityData == null || alertsSeverityData.Count == 0)
                return StringResources.NO_DATA_AVAILABLE;

            // Only distinct calendar dates count, and gaps are included. Alerts on the first and
            // seventh day of a span give 7 days, not 2.
            IEnumerable<DateTime> dates = alertsSeverityData.Select(x => x.AlertDatetime.Date).Distinct();
            DateTime minDate = dates.Min();
            DateTime maxDate = dates.Max();

            int daysAmount = GetDatesBetween(minDate, maxDate);

            // A single date gives 1, so data from one day is titled as 24 hours.
            if (daysAmount <= 1)
                return StringResources.Alerts_Heading + " 24 HOURS";

            return StringResources.Alerts_Heading + " " + daysAmount + " DAYS";
        }

        /// <summary>
        /// Follows the same access check, loading indicator, success handling and retry flow as
        /// LoadPageData, here for the "CorrelationRule_ById" element and the current
        /// CorrelationRuleId.
        /// </summary>
        private async Task GetCorrelationRuleData()
        {
            UserElementAccessViewModel elementAccess = _storageService.UserElements.ElementAccess("CorrelationRule_ById");

            if (!elementAccess.HasAccess)
            {
                await _dialogService.OkAlert(elementAccess.MessageText);
            }
            else
            {
                _dialogService.ShowLoading(StringResources.API_Loading_Text);
                RefitResponse<ZalvoNiaResponse<CorrelationRuleApiModel>> response = await _correlationRuleService.CorrelationRule(CorrelationRuleId);
                _dialogService.HideLoading();

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        _dialogService.Toast(elementAccess.MessageText);
                        ShowCorrelationRuleData(response?.Data?.Result);
                    }
                    else
                    {
                        if (response.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    // A confirmed retry recurses with the same CorrelationRuleId, and declining
                    // ends without a popup.
                    await GetCorrelationRuleData();
                }
            }
        }

        private void ShowCorrelationRuleData(CorrelationRuleApiModel correlationRule)
        {
            if (correlationRule == null)
                return;

            // The model is built first because it captures CorrelationRuleName, which is cleared
            // just after. LastFired is converted to local time before it is formatted.
            AlertPopupViewModel model = new AlertPopupViewModel()
            {
                Description = correlationRule.Description,
                LastFired = correlationRule.LastFired.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy),
                CorrelationRuleName = CorrelationRuleName
            };

            // Resetting to empty does not start another fetch, because the setter fetches only for
            // non-empty ids.
            CorrelationRuleId = "";
            CorrelationRuleName = "";

            // The popup is queued on the main thread and not awaited.
            Device.BeginInvokeOnMainThread(async () => await _navigationService.ShowPopupWithDataAsync<AlertPopupViewModel>(model));
        }
    }
}
