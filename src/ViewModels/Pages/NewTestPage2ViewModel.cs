/*
 * Backs the risk index page. Each time the page appears it checks that the signed-in user may see
 * the "Risk_Index" element, then fetches the risk index while a loading indicator shows. On
 * success it refills three incident-count series and one legend that the page binds to. A failed
 * fetch offers a retry that runs the whole load again, access check included. The four collections
 * are created once and only ever cleared and refilled, so the bindings keep the same instances and
 * update through collection-change events.
 */
using System;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using System.Threading.Tasks;

using ZalvoNia.Interfaces.Services;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.Attributes;
using ZalvoNia.View.Pages;
using ZalvoNia.Helpers;
using ZalvoNia.Resources;

using ZalvoNia.Models;

using Rg.Plugins.Popup.Services;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(NewTestPage2))]
    public class NewTestPage2ViewModel : BaseNavigationPageViewModel
    {
        #region Private Properties

        /// <summary>
        /// Only LoadPageData uses this; the dialog and storage services used below come from the
        /// base class.
        /// </summary>
        private readonly IRiskIndexService _riskIndexService;

        #endregion

        #region Public Properties

        /// <summary>
        /// Created at declaration so the chart binding never sees null. ShowRiskIndexData clears
        /// and refills this same instance, so the setter's notification fires only if a caller
        /// assigns a new collection.
        /// </summary>
        private ObservableCollection<Charts.NoOfIncidentsChartViewModel> _chartData1_NoOfIncidents = new ObservableCollection<Charts.NoOfIncidentsChartViewModel>();
        public ObservableCollection<Charts.NoOfIncidentsChartViewModel> ChartData1_NoOfIncidents
        {
            get
            {
                return _chartData1_NoOfIncidents;
            }
            set
            {
                _chartData1_NoOfIncidents = value;
                RaisePropertyChanged(() => ChartData1_NoOfIncidents);
            }
        }

        private ObservableCollection<Charts.NoOfIncidentsChartViewModel> _chartData2_NoOfIncidents = new ObservableCollection<Charts.NoOfIncidentsChartViewModel>();
        public ObservableCollection<Charts.NoOfIncidentsChartViewModel> ChartData2_NoOfIncidents
        {
            get
            {
                return _chartData2_NoOfIncidents;
            }
            set
            {
                _chartData2_NoOfIncidents = value;
                RaisePropertyChanged(() => ChartData2_NoOfIncidents);
            }
        }

        private ObservableCollection<Charts.NoOfIncidentsChartViewModel> _chartData3_NoOfIncidents = new ObservableCollection<Charts.NoOfIncidentsChartViewModel>();
        public ObservableCollection<Charts.NoOfIncidentsChartViewModel> ChartData3_NoOfIncidents
        {
            get
            {
                return _chartData3_NoOfIncidents;
            }
            set
            {
                _chartData3_NoOfIncidents = value;
                RaisePropertyChanged(() => ChartData3_NoOfIncidents);
            }
        }

        /// <summary>
        /// Legend entries for the incident charts, rebuilt on each successful load together with
        /// the three series.
        /// </summary>
        private ObservableCollection<Charts.ChartLegendViewModel> _legendData_NoOfIncidents = new ObservableCollection<Charts.ChartLegendViewModel>();
        public ObservableCollection<Charts.ChartLegendViewModel> LegendData_NoOfIncidents
        {
            get
            {
                return _legendData_NoOfIncidents;
            }
            set
            {
                _legendData_NoOfIncidents = value;
                RaisePropertyChanged(() => LegendData_NoOfIncidents);
            }
        }
        #endregion

        #region ~

        public NewTestPage2ViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IThreatIntelligenceService threatIntelligenceService,
            IRiskIndexService riskIndexService
            ) : base(navigationService, dialogService, storageService)
        {
            _riskIndexService = riskIndexService;

            PageTitle = StringResources.Risk_Index;
        }
        #endregion

        #region Overridden Methods/Properties

        /// <summary>
        /// Runs on every appearance, so returning to the page repeats the access check and the
        /// fetch and redraws the charts.
        /// </summary>
        public override async Task OnAppearing()
        {
            await LoadPageData();
        }
        #endregion

        public async Task LoadPageData()
        {
            // Access is checked before any network call. For a denied user, the alert shows the
            // message text that comes with the access result, and the method returns with the
            // charts unchanged.
            var elementAccess = _storageService.UserElements.ElementAccess("Risk_Index");
            if (!elementAccess.HasAccess)
            {
                await _dialogService.OkAlert(elementAccess.MessageText);
                return;
            }

            // The loading indicator covers only the fetch. It is hidden before the outcome is
            // inspected, so neither the toast nor the retry dialog appears over it.
            _dialogService.ShowLoading();
            var riskIndexApiResponse = await _riskIndexService.GetRiskIndex();
            _dialogService.HideLoading();

            if (riskIndexApiResponse.IsSuccessful)
            {
                // On success, the same access message text is shown as a toast before the result
                // is passed on. A successful response with no Data or Result passes null, which
                // ShowRiskIndexData ignores.
                _dialogService.Toast(elementAccess.MessageText);
                ShowRiskIndexData(riskIndexApiResponse?.Data?.Result);
            }
            else
            {
                // Retry calls this method again from the top, so the access check, loading
                // indicator and fetch all repeat. This can go on as long as the user keeps
                // choosing Retry, and Cancel leaves the charts as they were.
                if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline,
                                              StringResources.Retry, StringResources.Cancel))
                    await LoadPageData();
            }
        }

        private void ShowRiskIndexData(RiskIndexApiModel riskIndexData)
        {
            // A null result returns early and keeps whatever the charts showed before.
            if(riskIndexData == null)
            {
                return;
            }

            // Each series is cleared before adding, so repeated loads replace entries rather than
            // append them. All three series get the same three categories with counts 10, 15 and
            // 20, and the line break inside a Type puts that category name on two lines where it
            // is displayed.
            ChartData1_NoOfIncidents.Clear();

            ChartData1_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "under\ninvestigation",
                Count = 10
            });
            ChartData1_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "case\npending",
                Count = 15
            });
            ChartData1_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "resolved",
                Count = 20
            });

            ChartData2_NoOfIncidents.Clear();
            ChartData2_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "under\ninvestigation",
                Count = 10
            });
            ChartData2_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "case\npending",
                Count = 15
            });
            ChartData2_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "resolved",
                Count = 20
            });
            ChartData3_NoOfIncidents.Clear();
            ChartData3_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "under\ninvestigation",
                Count = 10
            });
            ChartData3_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "case\npending",
                Count = 15
            });
            ChartData3_NoOfIncidents.Add(new Charts.NoOfIncidentsChartViewModel
            {
                Type = "resolved",
                Count = 20
            });

            // The legend is rebuilt the same way: cleared, then three entries whose order and
            // colours are fixed here and do not depend on the series counts.
            LegendData_NoOfIncidents.Clear();
            LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
            {
                Type = "Assignment",
                Color = Color.DarkOrange
            });
            LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
            {
                Type = "Final Review",
                Color = Color.Black
            });
            LegendData_NoOfIncidents.Add(new Charts.ChartLegendViewModel
            {
                Type = "Close",
                Color = Color.IndianRed
            });
        }
    }
}
