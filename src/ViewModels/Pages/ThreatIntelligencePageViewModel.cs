/*
 * Loads threat intelligence from a service, flattens its nine category lists into AllData with
 * each entry tagged by a category number, and exposes through SelectedData only the entries whose
 * number matches the selected segment. OnAppearing runs LoadPageData, which checks access,
 * fetches, fills the four column labels and AllData, then filters with the current
 * ThreatOptionIndex. Changing ThreatOptionIndex filters the same AllData again without refetching.
 * A segment's position in ThreatOptions must equal the entry type number given to its category in
 * LoadPageData, or the wrong entries appear. After a network failure, a confirmed retry calls
 * LoadPageData again.
 */
using System.Collections.Generic;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using ZalvoNia.Constants;

using ZalvoNia.Enums;
using ZalvoNia.Interfaces.Services;

using ZalvoNia.Resources;

using ZalvoNia.Attributes;
using ZalvoNia.Models;
using ZalvoNia.UserControls;
using ZalvoNia.ViewModels.UserControls;
using ZalvoNia.ViewModels.Pages.Base;
using ZalvoNia.View.Pages;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ThreatIntelligencePage))]
    public class ThreatIntelligencePageViewModel : RiskIndexBasePageViewModel
    {
        #region Fields

        /// <summary>
        /// Its GetThreatIntelligence call is made once per LoadPageData run.
        /// </summary>
        private readonly IThreatIntelligenceService _threatIntelligenceService;

        /// <summary>
        /// Positions 0 to 8 in this collection are compared against
        /// ThreatIntelligenceListDataViewModel.EntryType, so reordering segments changes which
        /// category each one shows.
        /// </summary>
        private ObservableCollection<CustomSegmentView> _threatOptions = new ObservableCollection<CustomSegmentView>();
        /// <summary>
        /// Starts at 0, so the first segment (Malware) is the filter applied after the first load.
        /// </summary>
        private int _threatOptionIndex;

        /// <summary>
        /// ChangeThreatIntelligenceData clears and refills this same instance rather than replacing
        /// it, so anything bound to it keeps the same collection.
        /// </summary>
        private ObservableCollection<ThreatIntelligenceListDataViewModel> _selectedData = new ObservableCollection<ThreatIntelligenceListDataViewModel>();

        /// <summary>
        /// Filled from the response's CategoryLabels, and set to null when the matching key is
        /// absent.
        /// </summary>
        private string _label1 = string.Empty;
        private string _label2 = string.Empty;
        private string _label3 = string.Empty;
        private string _label4 = string.Empty;

        #endregion Fields

        #region Properties

        /// <summary>
        /// Rebuilt on every successful load, grouped in category order 0 to 8, each group sorted by
        /// Label3 from high to low.
        /// </summary>
        public List<ThreatIntelligenceListDataViewModel> AllData { get; set; } = new List<ThreatIntelligenceListDataViewModel>();

        public int ThreatOptionIndex
        {
            get { return _threatOptionIndex; }
            // There is no equality check, so assigning the current value still filters again and
            // raises both notifications.
            set
            {
                _threatOptionIndex = value;
                RaisePropertyChanged(() => ThreatOptionIndex);
                // Filtering runs before the SelectedData notification, so listeners see the
                // refilled list; for example, setting 3 leaves only Botnet entries.
                ChangeThreatIntelligenceData(ThreatOptionIndex);
                RaisePropertyChanged(() => SelectedData);
            }
        }

        public ObservableCollection<CustomSegmentView> ThreatOptions
        {
            get { return _threatOptions; }
            set
            {
                _threatOptions = value;
                RaisePropertyChanged(() => ThreatOptions);
            }
        }

        /// <summary>
        /// Returns a count-specific heading for the Customer, Registered and Explore user types,
        /// and an empty string for any other type.
        /// </summary>
        public string ThreatTitle
        {
            get
            {
                switch (_storageService.UserType)
                {
                    case UserType.Customer:
                        return "Top 10 Threats";
                    case UserType.Registered:
                        return "Top 5 Threats";
                    case UserType.Explore:
                        return "Top 3 Threats";
                    default:
                        return string.Empty;
                }
            }
        }

        public ObservableCollection<ThreatIntelligenceListDataViewModel> SelectedData
        {
            get { return _selectedData; }
            set
            {
                _selectedData = value;
                RaisePropertyChanged(() => SelectedData);
            }
        }

        public string Label1
        {
            get
            {
                return _label1;
            }

            set
            {
                _label1 = value;
                RaisePropertyChanged(() => Label1);
            }
        }

        public string Label2
        {
            get
            {
                return _label2;
            }

            set
            {
                _label2 = value;
                RaisePropertyChanged(() => Label2);
            }
        }

        public string Label3
        {
            get
            {
                return _label3;
            }

            set
            {
                _label3 = value;
                RaisePropertyChanged(() => Label3);
            }
        }

        public string Label4
        {
            get
            {
                return _label4;
            }

            set
            {
                _label4 = value;
                RaisePropertyChanged(() => Label4);
            }
        }

        /// <summary>
        /// Stays false before a successful fetch, so the empty message is hidden during loading and
        /// after failures. Because the value is computed, it only refreshes when
        /// ChangeThreatIntelligenceData raises it.
        /// </summary>
        public bool NoDataVisible => PageIsReady && SelectedData.Count == 0;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// The service is stored before the segments are built. Data is not loaded here but later,
        /// from OnAppearing.
        /// </summary>
        public ThreatIntelligencePageViewModel(
            INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IThreatIntelligenceService threatIntelligenceService)
            : base(navigationService, dialogService, storageService)
        {
            _threatIntelligenceService = threatIntelligenceService;

            PageTitle = StringResources.Threat_Intelligence;

            // The Malware segment is the only one built with true as its third argument, and it
            // sits at position 0, which matches the initial ThreatOptionIndex.
            ThreatOptions = new ObservableCollection<CustomSegmentView>
            {
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Malware, ImageResources.Malware, true)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Scanner, ImageResources.Scanner)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Backdoor, ImageResources.Backdoor)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Botnet, ImageResources.Botnet)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Bruteforce, ImageResources.Bruteforce)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Phishing, ImageResources.pshishing)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Spam, ImageResources.Spam)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Tor, ImageResources.Tor)),
                new CustomSegmentView(new CustomSegmentViewModel(StringResources.ThreatIntelligenceCategory_Trojan, ImageResources.Trojan)),
            };
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// The data is fetched again on every appearance, not just the first.
        /// </summary>
        public override async Task OnAppearing()
        {
            await LoadPageData();
        }

        public async Task LoadPageData()
        {
            // Access is checked under the key "Threat Intelligence". On denial the alert is shown
            // and nothing is loaded, so any earlier AllData and SelectedData remain.
            var getAccessResult = _storageService.UserElements.ElementAccess("Threat Intelligence");
            if (!getAccessResult.HasAccess)
            {
                await _dialogService.OkAlert(getAccessResult.MessageText);
                return;
            }

            // The loading indicator is hidden as soon as the call returns, before the result is
            // inspected, so the alerts and the retry prompt appear without it.
            _dialogService.ShowLoading(StringResources.API_Loading_Text);
            var result = await _threatIntelligenceService.GetThreatIntelligence();
            _dialogService.HideLoading();

            // This reflects only whether the call succeeded. A response with Succeed false still
            // sets PageIsReady to true.
            PageIsReady = result.IsSuccessful;

            if (result.IsSuccessful)
            {
                // Data Success
                if (result.Data.Succeed)
                {
                    // On success the access result's message is shown as a toast.
                    _dialogService.Toast(getAccessResult.MessageText);

                    var categoryLabels = result.Data.Result.CategoryLabels;
                    var categories = result.Data.Result.Categories;

                    // FirstOrDefault yields null when no pair has this key, and ?.Value then
                    // passes null to the label.
                    Label1 = categoryLabels.FirstOrDefault(x => x.Key == "Label1")?.Value;
                    Label2 = categoryLabels.FirstOrDefault(x => x.Key == "Label2")?.Value;
                    Label3 = categoryLabels.FirstOrDefault(x => x.Key == "Label3")?.Value;
                    Label4 = categoryLabels.FirstOrDefault(x => x.Key == "Label4")?.Value;

                    // Cleared first so that repeated loads, from reappearing or retrying, do not
                    // duplicate entries.
                    AllData.Clear();

                    // Malware

                    if (categories.Malware != null)
                    {
                        // Null category lists are skipped. The first argument is the entry type
                        // that must match this category's segment position. The
                        // "###,###,###,###,##0.##" format inserts group separators and keeps at
                        // most two decimals with trailing zeros dropped; for example, 1234567
                        // becomes "1,234,567" and 0 becomes "0", with separators taken from the
                        // current culture.
                        categories.Malware.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            AllData.Add(new ThreatIntelligenceListDataViewModel(0, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Scanner
                    if (categories.Scanner != null)
                    {
                        categories.Scanner.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            // Type 1 matches the Scanner segment at position 1.
                            AllData.Add(new ThreatIntelligenceListDataViewModel(1, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Backdoor
                    if (categories.Backdoor != null)
                    {
                        categories.Backdoor.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            AllData.Add(new ThreatIntelligenceListDataViewModel(2, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Botnet

                    if (categories.Botnet != null)
                    {
                        categories.Botnet.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            // Type 3 matches the Botnet segment at position 3.
                            AllData.Add(new ThreatIntelligenceListDataViewModel(3, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Bruteforce

                    if (categories.Bruteforce != null)
                    {
                        categories.Bruteforce.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            AllData.Add(new ThreatIntelligenceListDataViewModel(4, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Phishing


                    if (categories.Phishing != null)
                    {
                        categories.Phishing.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            // Type 5 matches the Phishing segment at position 5.
                            AllData.Add(new ThreatIntelligenceListDataViewModel(5, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Spam


                    if (categories.Spam != null)
                    {
                        categories.Spam.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            AllData.Add(new ThreatIntelligenceListDataViewModel(6, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Tor

                    if (categories.Tor != null)
                    {
                        categories.Tor.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            AllData.Add(new ThreatIntelligenceListDataViewModel(7, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Trojan

                    if (categories.Trojan != null)
                    {
                        categories.Trojan.OrderByDescending(v => v.Label3).ToList().ForEach(x =>
                        {
                            // Type 8 matches the Trojan segment, the last of the nine.
                            AllData.Add(new ThreatIntelligenceListDataViewModel(8, x.Label1, x.Label2, x.Label3.ToString("###,###,###,###,##0.##"), x.Label4.ToString(StringResources.DateFormat_MMMddyyyy)));
                        });
                    }

                    // Filtering again with the unchanged selection makes the visible list reflect
                    // the new data, and it also refreshes NoDataVisible.
                    ChangeThreatIntelligenceData(ThreatOptionIndex);

                }
                else
                {
                    // Data Unecessful
                    if (result.Data.Errors?.Count > 0)
                        await _dialogService.OkAlert(result.Data.Errors[0]);
                }
            }
            else
            {
                // Network Failure
                if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                    await LoadPageData();
            }
        }

        /// <summary>
        /// Copies, in AllData order, each entry whose EntryType equals index into SelectedData. An
        /// index with no matching entries, including anything outside 0 to 8, leaves the list
        /// empty. Because the collection is filled one item at a time, each addition raises its own
        /// change notification.
        /// </summary>
        private void ChangeThreatIntelligenceData(int index)
        {
            SelectedData.Clear();
            foreach (var data in AllData.Where(x => x.EntryType == index).ToList())
            {
                SelectedData.Add(data);
            }

            // NoDataVisible depends on SelectedData.Count, so it is raised once filtering has
            // finished.
            RaisePropertyChanged(() => NoDataVisible);
        }

        #endregion Methods
    }
}
