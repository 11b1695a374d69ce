/*
 * Drives the incidents dashboard. Picking a segment chooses a status, LoadPageData fetches that
 * status once access is granted, and ShowIncidentsData turns the reply into a headline count, a
 * period title, four severity chart series and a paged list. Up to 120 items are kept in
 * _incidentsDetails, while IncidentsData holds the visible part: the first 100 rows, then 25 more
 * per load-more command. The volatile loading flag is shared by the status setter and
 * LoadPageData, so no fetch starts while another runs. After a successful load, a stored push
 * notification for an incident opens a detail popup and is then cleared.
 */
using Autofac;
using ZalvoNia.Attributes;
using ZalvoNia.Helpers;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Charts;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.ViewModels.Popups;
using ZalvoNia.ViewModels.UserControls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    /// <summary>
    /// The Page attribute links this view model to IncidentsMainPage. The dialog, storage and
    /// navigation services used below come from RiskIndexBasePageViewModel.
    /// </summary>
    [Page(typeof(IncidentsMainPage))]
    public class IncidentsMainPageViewModel : RiskIndexBasePageViewModel
    {
        private readonly Interfaces.Services.IIncidentsService _incidentsService;
        private ObservableCollection<ZalvoNia.UserControls.CustomSegmentView> _incidentsOptions;
        private int _selectedIncidentsOption;
        private string _incidentsCount;
        private string _incidentsTitle;
        private ObservableCollection<AlertsModel> _informativeSeverityIncidentsData;
        private ObservableCollection<AlertsModel> _mediumSeverityIncidentsData;
        private ObservableCollection<AlertsModel> _highSeverityIncidentsData;
        private ObservableCollection<AlertsModel> _criticalSeverityIncidentsData;
        /// <summary>
        /// Every item built from the last reply, capped at 120. IncidentsData shows a leading part
        /// of it, so LoadMoreVisible and LoadMoreItems compare the two counts.
        /// </summary>
        private List<IncidentItemViewModel> _incidentsDetails;
        private ObservableCollection<IncidentItemViewModel> _incidentsData;
        /// <summary>
        /// Guard that stays set for the whole of LoadPageData. While it is true, status changes are
        /// dropped and further load calls return at once; volatile makes each read see the latest
        /// write from any thread.
        /// </summary>
        public volatile bool loading;

        public IncidentsMainPageViewModel(
            Interfaces.Services.INavigationService navigationService,
            Interfaces.Services.IDialogService dialogService,
            Interfaces.Services.IStorageService storageService,
            Interfaces.Services.IIncidentsService incidentsService)
            : base(navigationService, dialogService, storageService)
        {
            _incidentsService = incidentsService;

            PageTitle = StringResources.Incidents;

            IncidentsOptions = new ObservableCollection<ZalvoNia.UserControls.CustomSegmentView>
            {
                new ZalvoNia.UserControls.CustomSegmentView(new CustomSegmentViewModel(StringResources.IncidentUnassigned, ImageResources.IncidentUnassigned, true)),
                new ZalvoNia.UserControls.CustomSegmentView(new CustomSegmentViewModel(StringResources.IncidentAssigned, ImageResources.IncidentAssigned)),
                new ZalvoNia.UserControls.CustomSegmentView(new CustomSegmentViewModel(StringResources.IncidentClosed, ImageResources.IncidentClosed))
            };

            InformativeSeverityIncidentsData = new ObservableCollection<AlertsModel>();
            MediumSeverityIncidentsData = new ObservableCollection<AlertsModel>();
            HighSeverityIncidentsData = new ObservableCollection<AlertsModel>();
            CriticalSeverityIncidentsData = new ObservableCollection<AlertsModel>();
            _incidentsDetails = new List<IncidentItemViewModel>();
            IncidentsData = new ObservableCollection<IncidentItemViewModel>();
        }

        public Color Color1_Incidents => Constants.AppTheme.ChartColorInformative;

        public Color Color2_Incidents => Constants.AppTheme.ChartColorMedium;

        public Color Color3_Incidents => Constants.AppTheme.ChartColorHigh;

        public Color Color4_Incidents => Constants.AppTheme.ChartColorCritical;

        public double ListViewHeight
        {
            get
            {
                // Gives 60 per row plus one extra row, e.g. 100 rows give (100 + 1) * 60 = 6060.
                // It is raised by hand after the visible list changes, since nothing else notifies
                // it.
                return (IncidentsData.Count + 1) * 60;
            }
        }

        public bool LoadMoreVisible
        {
            get
            {
                // True while some stored items are not yet shown, e.g. 100 shown of 120 stored.
                return (IncidentsData.Count() != _incidentsDetails.Count);
            }
        }

        public ObservableCollection<ZalvoNia.UserControls.CustomSegmentView> IncidentsOptions
        {
            get
            {
                return _incidentsOptions;
            }
            set
            {
                _incidentsOptions = value;
                RaisePropertyChanged(() => IncidentsOptions);
            }
        }

        public int SelectedIncidentsOption
        {
            get
            {
                return _selectedIncidentsOption;
            }

            // Ignored while a load is running, so the status can't switch mid-fetch. Otherwise it
            // stores the index, notifies IncidentsStatus, which is derived from it, and queues a
            // reload on the main thread without awaiting it.
            set
            {
                if (!loading)
                {
                    _selectedIncidentsOption = value;
                    RaisePropertyChanged(() => SelectedIncidentsOption);
                    RaisePropertyChanged(() => IncidentsStatus);

                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        await LoadPageData();
                    });
                }
            }
        }

        /// <summary>
        /// Maps the segment index to the status name sent to the service and compared in
        /// ShowIncidentsData: 0 is Unassigned, 1 is Assigned and any other value is Closed.
        /// </summary>
        public string IncidentsStatus
        {
            get
            {
                if (_selectedIncidentsOption == 0) { return "Unassigned"; }
                if (_selectedIncidentsOption == 1) { return "Assigned"; }
                return "Closed";

            }
        }

        public string IncidentsCount
        {
            get { return _incidentsCount; }
            set
            {
                _incidentsCount = value;
                RaisePropertyChanged(() => IncidentsCount);
            }
        }

        public string IncidentsTitle
        {
            get { return _incidentsTitle; }
            set
            {
                _incidentsTitle = value;
                RaisePropertyChanged(() => IncidentsTitle);
            }
        }

        public ObservableCollection<AlertsModel> InformativeSeverityIncidentsData
        {
            get
            {
                return _informativeSeverityIncidentsData;
            }
            set
            {
                _informativeSeverityIncidentsData = value;
                RaisePropertyChanged(() => InformativeSeverityIncidentsData);
            }
        }

        public ObservableCollection<AlertsModel> MediumSeverityIncidentsData
        {
            get
            {
                return _mediumSeverityIncidentsData;
            }
            set
            {
                _mediumSeverityIncidentsData = value;
                RaisePropertyChanged(() => MediumSeverityIncidentsData);
            }
        }

        public ObservableCollection<AlertsModel> HighSeverityIncidentsData
        {
            get
            {
                return _highSeverityIncidentsData;
            }
            set
            {
                _highSeverityIncidentsData = value;
                RaisePropertyChanged(() => HighSeverityIncidentsData);
            }
        }

        public ObservableCollection<AlertsModel> CriticalSeverityIncidentsData
        {
            get
            {
                return _criticalSeverityIncidentsData;
            }
            set
            {
                _criticalSeverityIncidentsData = value;
                RaisePropertyChanged(() => CriticalSeverityIncidentsData);
            }
        }

        public ObservableCollection<IncidentItemViewModel> IncidentsData
        {
            get
            {
                return _incidentsData;
            }
            set
            {
                _incidentsData = value;
                RaisePropertyChanged(() => IncidentsData);
            }
        }

        public List<ChartLegendViewModel> LegendData
        {
            get
            {
                // Built fresh on each read; the order and palette colours follow the four series
                // Informative, Medium, High and Critical.
                return new List<ChartLegendViewModel>() {
                    new ChartLegendViewModel() { Color = ZalvoNia.Constants.AppTheme.PaletteColor1, Type = Enums.Severity.Informative.ToString() },
                    new ChartLegendViewModel() { Color = ZalvoNia.Constants.AppTheme.PaletteColor2, Type = Enums.Severity.Medium.ToString() },
                    new ChartLegendViewModel() { Color = ZalvoNia.Constants.AppTheme.PaletteColor3, Type = Enums.Severity.High.ToString() },
                    new ChartLegendViewModel() { Color = ZalvoNia.Constants.AppTheme.PaletteColor4, Type = Enums.Severity.Critical.ToString() }
                };
            }
        }

        public System.Windows.Input.ICommand LoadMoreItemsCommand
        {
            get
            {
                return new Command(LoadMoreItems);
            }
        }

        /// <summary>
        /// Appends the next page of up to 25 stored items, e.g. with 100 of 120 shown,
        /// Skip(100).Take(25) adds the last 20. Items are added one by one so the existing
        /// collection grows in place. Height and button visibility are re-raised afterwards because
        /// they are computed from the counts.
        /// </summary>
        private void LoadMoreItems()
        {
            if (_incidentsDetails.Count != IncidentsData.Count())
            {
                _dialogService.ShowLoading();
                var items = _incidentsDetails.Skip(IncidentsData.Count).Take(25);
                foreach (var item in items)
                {
                    IncidentsData.Add(item);
                }
                RaisePropertyChanged(() => ListViewHeight);
                RaisePropertyChanged(() => LoadMoreVisible);
                _dialogService.HideLoading();
            }
        }

        /// <summary>
        /// Without access to the Incidents_ByStatus element, only the access message is shown. A
        /// failed call asks whether to retry; on retry the flag is cleared first so the nested call
        /// isn't rejected by the guard.
        /// </summary>
        public async Task LoadPageData()
        {
            // Prevent multiple consecutive calls
            if (loading) { return; }
            loading = true;

            var elementAccess = _storageService.UserElements.ElementAccess("Incidents_ByStatus");
            if (!elementAccess.HasAccess)
            {
                await _dialogService.OkAlert(elementAccess.MessageText);
            }
            else
            {
                _dialogService.ShowLoading(StringResources.API_Loading_Text);
                var result = await _incidentsService.Status(IncidentsStatus);
                _dialogService.HideLoading();

                // Follows only the transport result, so it is true even when the service reports
                // errors in Data.
                PageIsReady = result.IsSuccessful;
                if (result.IsSuccessful)
                {
                    if (result.Data.Succeed)
                    {
                        _dialogService.Toast(elementAccess.MessageText);
                        ShowIncidentsData(result?.Data?.Result);
                        // Runs only after a successful load whose data is already shown.
                        await CheckForPushNotification();
                    }
                    else if (result.Data.Errors?.Count > 0)
                    {
                        await _dialogService.OkAlert(result.Data.Errors.FirstOrDefault());
                    }
                }
                else
                {
                    if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                    {
                        loading = false;
                        await LoadPageData();
                    }
                }
            }

            // Reset "semaphore"
            loading = false;
        }

        /// <summary>
        /// Rebuilds every bound collection from one reply; a null reply returns at once and leaves
        /// the previous data on screen. The four chart series are cleared and refilled in place, so
        /// charts bound to them keep the same instances.
        /// </summary>
        private void ShowIncidentsData(IncidentsStatusApiModel incidentsData)
        {
            if (incidentsData == null) return;
            InformativeSeverityIncidentsData.Clear();
            MediumSeverityIncidentsData.Clear();
            HighSeverityIncidentsData.Clear();
            CriticalSeverityIncidentsData.Clear();
            IncidentsData.Clear();

            // STEP 1 - Show Incidents Count
            long aggregation_total = incidentsData.IncidentAggregations.Sum(x => x.SevertityInformativeCount) +
                                     incidentsData.IncidentAggregations.Sum(x => x.SevertityMediumCount) +
                                     incidentsData.IncidentAggregations.Sum(x => x.SevertityHighCount) +
                                     incidentsData.IncidentAggregations.Sum(x => x.SevertityCriticalCount);
            // Sums all four severity counts over every aggregation. The format adds group
            // separators, and its final 0 placeholder makes a zero total print as "0" rather than
            // empty, e.g. 1234567 prints as 1,234,567.
            IncidentsCount = aggregation_total.ToString("###,###,###,###,##0.##");

            // STEP 2 - Show Title
            IncidentsTitle = GetIncidentsTitle(incidentsData.IncidentAggregations);

            // STEP 3 - Fill Chart Collections
            foreach (IncidentAggregationApiModel Aggregation in incidentsData.IncidentAggregations)
            {
                // One point per aggregation in each series, keyed by the day part of its
                // timestamp, so the four series share the same x values.
                InformativeSeverityIncidentsData.Add(new AlertsModel(Aggregation.Datetime.Date, Aggregation.SevertityInformativeCount));
                MediumSeverityIncidentsData.Add(new AlertsModel(Aggregation.Datetime.Date, Aggregation.SevertityMediumCount));
                HighSeverityIncidentsData.Add(new AlertsModel(Aggregation.Datetime.Date, Aggregation.SevertityHighCount));
                CriticalSeverityIncidentsData.Add(new AlertsModel(Aggregation.Datetime.Date, Aggregation.SevertityCriticalCount));
            }

            // STEP 4 - Show Incidents Detail
            _incidentsDetails.Clear();
            foreach (IncidentApiModel incident in incidentsData.Incidents.Take(120))
            {
                // Resolved from the Autofac container for each item and handed to the item view
                // model. CanAssign is true only for items loaded under the Unassigned status.
                var accountService = DI.Container.Resolve<Interfaces.Services.IAccountService>();
                _incidentsDetails.Add(new IncidentItemViewModel(_navigationService, _dialogService, _storageService, _incidentsService, accountService)
                {
                    Id = incident.Id,
                    Title = incident.Title,
                    PublishedDateString = incident.PublishedDate.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy),
                    Severity = incident.Severity,
                    CanAssign = IncidentsStatus == "Unassigned"
                });
            }

            // STEP 5 - Show Initial data
            int pageSize = Math.Min(_incidentsDetails.Count, 100);
            // The visible list is a new collection of the first min(count, 100) items, e.g. 120
            // stored show 100 and leave 20 for LoadMoreItems. Replacing the reference raises
            // IncidentsData itself.
            IncidentsData = new ObservableCollection<IncidentItemViewModel>(_incidentsDetails.Take(pageSize));
            RaisePropertyChanged(() => ListViewHeight);
            RaisePropertyChanged(() => LoadMoreVisible);
        }

        /// <summary>
        /// Counts days from startDate to endDate inclusive, adding one day per step, e.g. a start
        /// day D and an end day D+6 give 7. Equal dates give 1, and a start after the end gives 0.
        /// </summary>
        private int GetDatesBetween(DateTime startDate, DateTime endDate)
        {
            List<DateTime> allDates = new List<DateTime>();
            for (DateTime date = startDate; date <= endDate; date = date.AddDays(1))
                allDates.Add(date);

            return allDates.ToArray().Count();
        }

        /// <summary>
        /// Builds the heading from the span of distinct aggregation days. A one-day span reads "24
        /// HOURS" and a longer one gives its day count, e.g. "7 DAYS"; no aggregations give the
        /// no-data text.
        /// </summary>
        private string GetIncidentsTitle(List<IncidentAggregationApiModel> incidents)
        {
            if (incidents == null || incidents.Count == 0)
                return StringResources.NO_DATA_AVAILABLE;

            IEnumerable<DateTime> dates = incidents.Select(x => x.Datetime.Date).Distinct();
            var days = this.GetDatesBetween(dates.Min(), dates.Max());

            // Daily Incidents
            if (days <= 1)
                return StringResources.Incidents_Heading + " 24 HOURS";

            // Multi-day Incidents
            return StringResources.Incidents_Heading + " " + days.ToString() + " DAYS";
        }

        /// <summary>
        /// Only the Incident_ById and Incidents_AssignTo pages are handled. Both fetch the incident
        /// named by Row, then show it in a popup on the main thread when the reply has no errors,
        /// or toast the first error. Notifications for other pages stay stored.
        /// </summary>
        private async Task CheckForPushNotification()
        {
            var pushNotificationData = _storageService.CurrentNotification;
            if (pushNotificationData != null)
            {
                if (pushNotificationData.IsPage("Incident_ById"))
                {
                    _dialogService.ShowLoading(StringResources.API_Loading_Text);
                    var response = await _incidentsService.Incident(pushNotificationData.Row);
                    _dialogService.HideLoading();
                    if ((response != null) && (response.IsSuccessful))
                    {
                        if (response.Data.Errors.Count == 0)
                        {
                            var incident = response.Data.Result;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await _navigationService.ShowPopupWithDataAsync<IncidentPopupViewModel>(incident);
                            });
                        }
                        else
                        {
                            _dialogService.Toast(response.Data.Errors.FirstOrDefault());
                        }
                    }
                    // Cleared whether or not the fetch succeeded, so the notification is acted on
                    // only once.
                    _storageService.CurrentNotification = null; // clear notifcaion
                }
                else if (pushNotificationData.IsPage("Incidents_AssignTo"))
                {
                    _dialogService.ShowLoading(StringResources.API_Loading_Text);
                    var response = await _incidentsService.Incident(pushNotificationData.Row);
                    _dialogService.HideLoading();
                    if ((response != null) && (response.IsSuccessful))
                    {
                        if (response.Data.Errors.Count == 0)
                        {
                            var incident = response.Data.Result;
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                await _navigationService.ShowPopupWithDataAsync<IncidentPopupViewModel>(incident);
                            });
                        }
                        else
                        {
                            _dialogService.Toast(response.Data.Errors.FirstOrDefault());
                        }
                    }
                    _storageService.CurrentNotification = null; // clear notifcaion
                    loading = false;
                    SelectedIncidentsOption = 1;
                }
            }
        }
    }
}
