/*
 * Drives the threat alert page. On appearing it checks the user's "Threat_Alert" element access,
 * then shows a loading indicator while the threat level is requested. A successful result is
 * copied into the level, the description and seven fixed detail rows that the page binds to.
 * Setting the level also announces the title, colour and image derived from it, so one assignment
 * refreshes all four. A failed request offers a retry that runs the whole load again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Enums;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ThreatAlertPage))]
    public class ThreatAlertPageViewModel : RiskIndexBasePageViewModel
    {
        private readonly IThreatIntelligenceService _threatIntelligenceService;

        private ThreatAlertLevelEnum _level;
        /// <summary>
        /// The three derived properties have no setters, so this setter is the only place their
        /// changes are announced; a new derived property must be raised here as well.
        /// </summary>
        public ThreatAlertLevelEnum ThreatAlertLevel
        {
            get { return _level; }
            set
            {
                //ThreatAlertColor is bound with ThreatAlertLevel, RaisePropertyChanged for additional frontend bound props
                _level = value;
                RaisePropertyChanged(() => ThreatAlertLevel);
                RaisePropertyChanged(() => ThreatAlertTitle);
                RaisePropertyChanged(() => ThreatAlertColor);
                RaisePropertyChanged(() => ThreatAlertImage);
            }
        }

        public string ThreatAlertTitle => ThreatAlertLevel.ToTitle();

        public Xamarin.Forms.Color ThreatAlertColor => ThreatAlertLevel.ToColor();

        public string ThreatAlertImage => ThreatAlertLevel.ToImage();

        private string _threatAlertDescription;
        public string ThreatAlertDescription
        {
            get { return _threatAlertDescription; }
            set
            {
                _threatAlertDescription = value;
                RaisePropertyChanged(() => ThreatAlertDescription);
            }
        }

        /// <summary>
        /// Seven rows are built once in the constructor and never replaced; MapData writes them by
        /// index 0 to 6, so their order here must match those indices.
        /// </summary>
        public ObservableCollection<ThreatLevelDetailViewModel> ThreatLevelDetails { get; set; }

        public ThreatAlertPageViewModel(INavigationService navigationService, IDialogService dialogService, IStorageService storageService, IThreatIntelligenceService threatIntelligenceService)
            : base(navigationService, dialogService, storageService)
        {
            _threatIntelligenceService = threatIntelligenceService;

            PageTitle = StringResources.Threat_Alert;

            ThreatLevelDetails = new ObservableCollection<ThreatLevelDetailViewModel>
            {
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label1, 0, false),// Last Updated:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label2, 1, false),// Threat Alert Level:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label3, 2, false),// Title:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label4, 3, false),// Description:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label5, 4, false),// Impact:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label6, 5, false),// Affected systems:  
                new ThreatLevelDetailViewModel(StringResources.ThreatAlertPage_Label7, 6, false)// CVEs:   
            };
        }

        public override async Task OnAppearing()
        {
            await LoadPageData();
        }

        public async Task LoadPageData()
        {
            // Access is checked before any network call; without access the user only sees the
            // element's message, and nothing is loaded or changed.
            UserElementAccessViewModel threatElementAccess = _storageService.UserElements.ElementAccess("Threat_Alert");
            if (!threatElementAccess.HasAccess)
            {
                await _dialogService.OkAlert(threatElementAccess.MessageText);
                return;
            }

            _dialogService.ShowLoading(StringResources.API_Loading_Text);

            //Get from API
            RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>> response = await _threatIntelligenceService.ThreatLevel();

            // The indicator is hidden before any branch, so every alert, toast or retry prompt
            // below appears with it already closed.
            _dialogService.HideLoading();

            // Readiness follows transport success only: a delivered response whose Succeed flag is
            // false still marks the page ready, and the previous values stay in place.
            PageIsReady = response.IsSuccessful;

            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    _dialogService.Toast(threatElementAccess.MessageText);

                    MapData(response.Data.Result);
                }
                else
                {
                    // Only the first error is shown; a null or empty Errors list ends the load
                    // silently.
                    if (response.Data.Errors?.Count > 0)
                        await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel, null))
            {
                // Retry re-enters the whole method, so the access check and loading run again;
                // each further failure nests one more call until the user cancels.
                await LoadPageData();
            }
        }

        private void MapData(ThreatLevelNewAPIModel threatLevelData)
        {
            if (threatLevelData == null)
                return;

            // The numeric id is cast straight to the enum, so an id with no matching member is
            // stored rather than rejected; the setter then raises the title, colour and image.
            ThreatAlertLevel = (ThreatAlertLevelEnum)threatLevelData.ThreatLevelId;
            ThreatAlertDescription = threatLevelData.ThreatLevelDescription;

            // Converted to device local time before formatting, so the day shown can differ from
            // the server's date near midnight.
            ThreatLevelDetails[0].DetailText = threatLevelData.Date.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy);
            // Shows the enum member's name; an id with no named member appears as its number.
            ThreatLevelDetails[1].DetailText = FilterHtmlTag(ThreatAlertLevel.ToString());
            ThreatLevelDetails[2].DetailText = FilterHtmlTag(threatLevelData.Title);
            ThreatLevelDetails[3].DetailText = FilterHtmlTag(threatLevelData.Description);
            ThreatLevelDetails[4].DetailText = FilterHtmlTag(threatLevelData.Impact);
            ThreatLevelDetails[5].DetailText = FilterHtmlTag(threatLevelData.AffectedSystems);
            // Cleared first so a response without CVEs leaves no earlier list on screen; rows 0 to
            // 5 are always overwritten above.
            ThreatLevelDetails[6].DetailText = string.Empty;
            if (threatLevelData.CVEs != null && threatLevelData.CVEs.Count > 0)
            {
                // For example, two CVEs with reference numbers A and B give "A, B".
                ThreatLevelDetails[6].DetailText = string.Join(", ", threatLevelData.CVEs.Select(cve => FilterHtmlTag(cve.CVEReferenceNumber)));
            }

            // Reached only after data was mapped, so a failed or refused load leaves any stored
            // notification untouched.
            CheckForPushNotification();
        }

        /// <summary>
        /// Returns null unchanged; only the exact "&lt;br/&gt;" spelling becomes a line break, and
        /// other spellings such as "&lt;br&gt;" pass through as they are.
        /// </summary>
        private string FilterHtmlTag(string text)
        {
            //replace html line breaks from API
            if (text != null && text.Contains("<br/>"))
            {
                text = text.Replace("<br/>", System.Environment.NewLine);
            }
            return text;
        }

        private void CheckForPushNotification()
        {
            // The stored notification is cleared only when it targets this page; a notification
            // for any other page stays stored.
            NotificationModel notification = _storageService.CurrentNotification;
            if (notification != null && notification.IsPage("ThreatIntelligence_GetThreatLevel"))
            {
                _storageService.CurrentNotification = null;
            }
        }
    }
}
