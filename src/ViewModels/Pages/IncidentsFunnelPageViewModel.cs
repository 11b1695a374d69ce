/*
 * Builds a three-stage funnel of log, alert and incident counts, along with a legend. Each load
 * checks the "Funnel" element access and fetches the counts behind a loading indicator. It raises
 * any count that is below 3% of the combined total up to that share, then refills FunnelData with
 * these adjusted values. LegendData is refilled with the unadjusted counts plus the last alert and
 * last incident times when they are present. Loading starts in the constructor and again on every
 * OnAppearing, and a connectivity failure can retry by calling the load again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Charts;
using ZalvoNia.ViewModels.Pages.Base;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    /// <summary>
    /// One funnel segment, holding a category label and its numeric value.
    /// </summary>
    public class IncidentsFunnelPageDataViewModel : BasePageViewModel
    {
        private string _category;
        public string Category
        {
            get => _category;
            set
            {
                _category = value;
                RaisePropertyChanged(() => Category);
            }
        }
        private double _value;
        public double Value
        {
            get => _value;
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }
        /// <summary>
        /// Compares Category against the three funnel resource strings and returns a fixed label
        /// for each one. Any other category gives an empty string, and Value plays no part.
        /// </summary>
        public string Summary
        {
            get
            {
                if (Category == StringResources.IncidentsFunnel_LogData)
                    return "60M";
                if (Category == StringResources.IncidentsFunnel_AlertsFired)
                    return "23K";
                if (Category == StringResources.IncidentsFunnel_IncidentsRaised)
                    return "5";
                return string.Empty;
            }

        }

        public IncidentsFunnelPageDataViewModel(string category, double value)
        {
            Category = category;
            Value = value;
        }
    }

    [Page(typeof(IncidentsFunnelPage))]
    public class IncidentsFunnelPageViewModel : RiskIndexBasePageViewModel
    {
        #region Data
        public ObservableCollection<IncidentsFunnelPageDataViewModel> FunnelData { get; set; }
        private ObservableCollection<RiskLegendViewModel> _legendData;
        public ObservableCollection<RiskLegendViewModel> LegendData
        {
            get
            {
                return _legendData;
            }
            set
            {
                _legendData = value;
                RaisePropertyChanged(() => LegendData);
            }
        }
        #endregion
        private readonly IFunnelService _funnelService;

        public ObservableCollection<Xamarin.Forms.Color> CustomColors { get; set; }

        public IncidentsFunnelPageViewModel(INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IFunnelService funnelService)
            : base(navigationService, dialogService, storageService)
        {
            // LegendData is initialised through the field, so no change notification is raised
            // during construction.
            _legendData = new ObservableCollection<RiskLegendViewModel>();
            _funnelService = funnelService;
            PageTitle = StringResources.Incidents_Funnel;

            // These are the same palette colors the legend uses for incidents, alerts and logs, in
            // the order FunnelData adds its segments. Reordering one list without the other would
            // pair segments with different colors.
            CustomColors = new ObservableCollection<Xamarin.Forms.Color>()
            {
                AppTheme.PaletteColor4,
                AppTheme.PaletteColor1,
                AppTheme.PaletteColor3,
            };

            FunnelData = new ObservableCollection<IncidentsFunnelPageDataViewModel>();
            // Starts a load without awaiting it. OnAppearing starts another load each time the
            // page appears, and every load clears and refills both collections.
            LoadPageData();
        }

        public override async Task OnAppearing()
        {
            await LoadPageData();
            return;
        }

        public async Task LoadPageData()
        {
            double logCount = 0;
            double alertCount = 0;
            double incidentCount = 0;

            var accessVm = _storageService.UserElements.ElementAccess(
                "Funnel");
            // Without "Funnel" access, the alert is shown and the collections keep whatever they
            // held before.
            if (!accessVm.HasAccess)
            {
                await _dialogService.OkAlert(accessVm.MessageText);
                return;
            }

            _dialogService.ShowLoading(StringResources.API_Loading_Text);
            //Client Side API call
            var response = await _funnelService.Funnel();
            _dialogService.HideLoading();

            //Check API Connectivity
            PageIsReady = response.IsSuccessful;
            // PageIsReady, set just above, follows connectivity only, so it is true even when the
            // server reports Succeed as false.
            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    _dialogService.Toast(accessVm.MessageText);

                    // Each count below 3% of the original total is raised to exactly 3%, and the
                    // total is not recomputed between checks. For example, logs 9700, alerts 250
                    // and incidents 50 give a total of 10000. Incidents at 0.5% and alerts at 2.5%
                    // both become 300, and logs stay at 9700.
                    double lowestLogRate = 3; //Percent
                    double lowestAlertRate = 3; //Percent
                    double lowestIncidentRate = 3; //Percent

                    logCount = response.Data.Result.FunnelAlertsIncidentsView.LogCount;
                    alertCount = response.Data.Result.FunnelAlertsIncidentsView.AlertCount;
                    incidentCount = response.Data.Result.FunnelAlertsIncidentsView.IncidentCount;

                    // If all three counts are zero, each percentage is NaN and every comparison is
                    // false, so the counts stay at zero.
                    var totalSum = logCount + alertCount + incidentCount;

                    var incidentPercent = incidentCount / totalSum;
                    if (incidentPercent * 100 < lowestIncidentRate)
                        incidentCount = lowestIncidentRate * totalSum / 100;

                    var alertPercent = alertCount / totalSum;
                    if (alertPercent * 100 < lowestAlertRate)
                        alertCount = lowestAlertRate * totalSum / 100;

                    var logPercent = logCount / totalSum;
                    if (logPercent * 100 < lowestLogRate)
                        logCount = lowestLogRate * totalSum / 100;

                    // Both times are nullable, and a legend row is added for each only when it has
                    // a value.
                    var lastAlertTime = response.Data.Result.FunnelAlertsIncidentsView.LastAlertTime;
                    var lastIncidentTime = response.Data.Result.FunnelAlertsIncidentsView.LastIncidentTime;

                    // FunnelData is cleared first, so reloads replace the segments rather than
                    // append to them. It holds the adjusted values in incident, alert, log order.
                    FunnelData.Clear();
                    FunnelData.Add(new IncidentsFunnelPageDataViewModel(
                            category: StringResources.IncidentsFunnel_IncidentsRaised, value: incidentCount));
                    FunnelData.Add(new IncidentsFunnelPageDataViewModel(
                            category: StringResources.IncidentsFunnel_AlertsFired, value: alertCount));
                    FunnelData.Add(new IncidentsFunnelPageDataViewModel(
                            category: StringResources.IncidentsFunnel_LogData, value: logCount));

                    // The legend shows the counts as received, not the adjusted chart values. The
                    // format groups digits and keeps up to two decimals, for example 1234567 gives
                    // "1,234,567" and 1234.5 gives "1,234.5", with separators that depend on the
                    // current culture.
                    LegendData.Clear();
                    LegendData.Add(new RiskLegendViewModel
                    {
                        IndicatorColor = AppTheme.PaletteColor3,
                        HeadingText = StringResources.IncidentsFunnel_LogData,
                        ValueText = response.Data.Result.FunnelAlertsIncidentsView.LogCount.ToString(
                            "###,###,###,###,##0.##"),
                    });
                    LegendData.Add(new RiskLegendViewModel
                    {
                        IndicatorColor = AppTheme.PaletteColor1,
                        HeadingText = StringResources.IncidentsFunnel_AlertsFired,
                        ValueText = response.Data.Result.FunnelAlertsIncidentsView.AlertCount.ToString(
                            "###,###,###,###,##0.##"),
                    });
                    LegendData.Add(new RiskLegendViewModel
                    {
                        IndicatorColor = AppTheme.PaletteColor4,
                        HeadingText = StringResources.IncidentsFunnel_IncidentsRaised,
                        ValueText = response.Data.Result.FunnelAlertsIncidentsView.IncidentCount.ToString(
                            "###,###,###,###,##0.##"),
                    });
                    // The date rows use a transparent indicator, so the legend holds three to five
                    // entries depending on which times are present.
                    if (lastAlertTime.HasValue)
                        LegendData.Add(new RiskLegendViewModel
                        {
                            IndicatorColor = Color.Transparent,
                            HeadingText = StringResources.IncidentsFunnel_LastAlertTime,
                            ValueText = lastAlertTime.Value.ToString(
                            StringResources.DateFormat_MMMddyyyy),
                        });
                    if (lastIncidentTime.HasValue)
                        LegendData.Add(new RiskLegendViewModel
                        {
                            IndicatorColor = Color.Transparent,
                            HeadingText = StringResources.IncidentsFunnel_LastIncidentTime,
                            ValueText = lastIncidentTime.Value.ToString(
                            StringResources.DateFormat_MMMddyyyy),
                        });
                }
                else if (response.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else
            {
                // Each accepted retry reruns the whole load, including the access check.
                if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    await LoadPageData();
                }
            }
        }
    }
}
