/*
 * Drives the side menu: it tracks which entry is highlighted, opens pages after checking the
 * user's stored access elements, and signs the user out. Each entry has a Color property.
 * HandleSelectedMenuItem paints the previous entry with the unselected color and the new one with
 * the selected color. It saves the chosen property name as CurrentMenu, so a new instance restores
 * the highlight. Guarded entries go through OpenIfPermitted, which reads the UserElements stored
 * at login. Logout calls the server only when an auth token exists, then clears the session and
 * shows the explore screen.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalvoNia.Constants;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    public partial class MasterDetailPageMasterViewModel : BasePageViewModel
    {
        #region | Private Members |

        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly IAccountService _accountService;
        private readonly IRegionService _regionService;
        /// <summary>
        /// Mirrors the stored AutoLogin flag; the setter also raises HideLockImage, which is its
        /// negation.
        /// </summary>
        private bool _isAutoLogin;
        private bool _isAuthenticatedUser;
        /// <summary>
        /// Holds the name of the highlighted Color property, for example "ColorStateOfAlerts"; when
        /// empty, the next change unselects nothing.
        /// </summary>
        private string _currentSelectedBinding;
        private Color _selectedColor;
        private Color _unselectedColor;
        private Color _colorStateOfThreatAlert;
        private Color _colorStateOfRiskIndex;
        private Color _colorStateOfIsre;
        private Color _colorStateOfIncidentsGraph;
        private Color _colorStateOfIncidents;
        private Color _colorStateOfAlerts;
        private Color _colorStateOfThreatIntel;
        private Color _colorStateOfUserProfile;
        private Color _colorStateOfContactUs;
        private Color _colorStateOfLogout;

        public bool IsAutoLogin
        {
            get => _isAutoLogin;
            set
            {
                _isAutoLogin = value;
                RaisePropertyChanged(() => IsAutoLogin);
                RaisePropertyChanged(() => HideLockImage);
            }
        }

        /// <summary>
        /// True when a non-blank auth token is stored; it switches the last menu entry between
        /// logout and register, which is why the setter raises LogoutText.
        /// </summary>
        public bool IsAuthenticatedUser
        {
            get => _isAuthenticatedUser;
            set
            {
                _isAuthenticatedUser = value;
                RaisePropertyChanged(() => IsAuthenticatedUser);
                RaisePropertyChanged(() => LogoutText);
            }
        }

        public string LogoutImage
        {
            get
            {
                return IsAuthenticatedUser
                    ? ImageResources.Logout
                    : ImageResources.Register;
            }
        }

        public string LogoutText
        {
            get
            {
                return IsAuthenticatedUser
                    ? Resources.StringResources.Logout
                    : Resources.StringResources.Register;
            }
        }

        public bool HideLockImage => !_isAutoLogin;

        #endregion

        #region | Bindable Props |

        /// <summary>
        /// Each Color property backs one menu entry, and HandleColorChange finds it by its nameof
        /// string, so a renamed property must keep its case label in step.
        /// </summary>
        public Color ColorStateOfThreatAlert { get => _colorStateOfThreatAlert; set { _colorStateOfThreatAlert = value; RaisePropertyChanged(() => ColorStateOfThreatAlert); } }
        public Color ColorStateOfRiskIndex { get => _colorStateOfRiskIndex; set { _colorStateOfRiskIndex = value; RaisePropertyChanged(() => ColorStateOfRiskIndex); } }
        public Color ColorStateOfIsre { get => _colorStateOfIsre; set { _colorStateOfIsre = value; RaisePropertyChanged(() => ColorStateOfIsre); } }
        public Color ColorStateOfIncidentsGraph { get => _colorStateOfIncidentsGraph; set { _colorStateOfIncidentsGraph = value; RaisePropertyChanged(() => ColorStateOfIncidentsGraph); } }
        public Color ColorStateOfIncidents { get => _colorStateOfIncidents; set { _colorStateOfIncidents = value; RaisePropertyChanged(() => ColorStateOfIncidents); } }
        public Color ColorStateOfAlerts { get => _colorStateOfAlerts; set { _colorStateOfAlerts = value; RaisePropertyChanged(() => ColorStateOfAlerts); } }
        public Color ColorStateOfThreatIntel { get => _colorStateOfThreatIntel; set { _colorStateOfThreatIntel = value; RaisePropertyChanged(() => ColorStateOfThreatIntel); } }
        public Color ColorStateOfUserProfile { get => _colorStateOfUserProfile; set { _colorStateOfUserProfile = value; RaisePropertyChanged(() => ColorStateOfUserProfile); } }
        public Color ColorStateOfContactUs { get => _colorStateOfContactUs; set { _colorStateOfContactUs = value; RaisePropertyChanged(() => ColorStateOfContactUs); } }
        public Color ColorStateOfLogout { get => _colorStateOfLogout; set { _colorStateOfLogout = value; RaisePropertyChanged(() => ColorStateOfLogout); } }

        #endregion

        #region | Commands |

        /// <summary>
        /// Only LogoutCommand awaits a Task; the other handlers are async void or synchronous.
        /// </summary>
        public ICommand CloseMenuCommand => new Command(CloseMenu);
        public ICommand ThreatAlertCommand => new Command(ThreatAlert);
        public ICommand IsreCommand => new Command(Isre);
        public ICommand FunnelCommand => new Command(Funnel);
        public ICommand IncidentsCommand => new Command(Incidents);
        public ICommand AlertsCommand => new Command(Alerts);
        public ICommand ThreatIntelligenceCommand => new Command(ThreatIntelligence);
        public ICommand UserProfileCommand => new Command(UserProfile);
        public ICommand ContactUsCommand => new Command(ContactUs);
        public ICommand LogoutCommand => new Command(async () => await Logout());

        #endregion

        #region | Constructor |

        public MasterDetailPageMasterViewModel(INavigationService navigationService,
                                        IDialogService dialogService,
                                        IStorageService storageService,
                                        IAccountService accountService,
                                        IRegionService regionService
            ) : base()
        {
            // Every entry starts unselected with PaletteColor2; PaletteColor3 marks the selected
            // entry.
            _selectedColor = AppTheme.PaletteColor3;
            _unselectedColor = AppTheme.PaletteColor2;
            _colorStateOfThreatAlert = AppTheme.PaletteColor2;
            _colorStateOfRiskIndex = AppTheme.PaletteColor2;
            _colorStateOfIsre = AppTheme.PaletteColor2;
            _colorStateOfIncidentsGraph = AppTheme.PaletteColor2;
            _colorStateOfIncidents = AppTheme.PaletteColor2;
            _colorStateOfAlerts = AppTheme.PaletteColor2;
            _colorStateOfThreatIntel = AppTheme.PaletteColor2;
            _colorStateOfUserProfile = AppTheme.PaletteColor2;
            _colorStateOfContactUs = AppTheme.PaletteColor2;
            _colorStateOfLogout = AppTheme.PaletteColor2;
            _navigationService = navigationService;
            _dialogService = dialogService;
            _storageService = storageService;
            _accountService = accountService;
            _regionService = regionService;

            IsAutoLogin = _storageService.AutoLogin;
            // A non-blank stored auth token counts as signed in, and this decides whether Logout
            // calls the server.
            IsAuthenticatedUser = !string.IsNullOrWhiteSpace(_storageService.AuthToken);
            // Restores the last highlighted entry; an empty value, as a fresh login leaves it,
            // falls back to ColorStateOfIsre.
            _currentSelectedBinding = _storageService.CurrentMenu;
            var type = _storageService.UserType;

            if (string.IsNullOrWhiteSpace(_currentSelectedBinding))
            {
                _currentSelectedBinding = nameof(ColorStateOfIsre);
            }
            // _currentSelectedBinding already equals the argument here, so the call unselects and
            // then reselects the same entry, leaving it highlighted and writing CurrentMenu back.
            HandleSelectedMenuItem(_currentSelectedBinding);
        }

        #endregion

        #region | Private Methods |

        /// <summary>
        /// Close menu command
        /// </summary>
        private async void CloseMenu() => await _navigationService.CloseMasterDetailPage();

        /// <summary>
        /// Reads the named permission from the stored elements. Without access, the permission's
        /// message is shown and the highlight stays unchanged. With access, the entry is
        /// highlighted and page T is shown. The menu closes after either branch, and because the
        /// method is async void, the command handlers return before any of this finishes.
        /// </summary>
        private async void OpenIfPermitted<T>(string permissionName, string fieldColor)
        {
            var permission = _storageService.UserElements.ElementAccess(permissionName);
            if (!permission.HasAccess)
                await _dialogService.OkAlert(permission.MessageText);
            else
            {
                HandleSelectedMenuItem(fieldColor);
                await _navigationService.ShowPageAsync(typeof(T), true);
            }

            await _navigationService.CloseMasterDetailPage();
        }

        /// <summary>
        /// Show Threat alert page
        /// </summary>
        private void ThreatAlert() => OpenIfPermitted<ThreatAlertPageViewModel>("Threat_Alert", nameof(ColorStateOfThreatAlert));
        private void RiskIndex() => OpenIfPermitted<RiskIndexPageViewModel>("Risk_Index", nameof(ColorStateOfRiskIndex));
        /// <summary>
        /// Access to the ISRE page is decided by the "Risk_Index" element.
        /// </summary>
        private void Isre() => OpenIfPermitted<ISREPageViewModel>("Risk_Index", nameof(ColorStateOfIsre));

        private void Funnel() => OpenIfPermitted<IncidentsFunnelPageViewModel>("Funnel", nameof(ColorStateOfIncidentsGraph));
        private void Incidents() => OpenIfPermitted<IncidentsMainPageViewModel>("Incidents_ByStatus", nameof(ColorStateOfIncidents));
        private void Alerts() => OpenIfPermitted<AlertsMainPageViewModel>("Alerts", nameof(ColorStateOfAlerts));
        private void ThreatIntelligence() => OpenIfPermitted<ThreatIntelligencePageViewModel>("Threat Intelligence", nameof(ColorStateOfThreatIntel));

        /// <summary>
        /// User profile command
        /// </summary>
        private async void UserProfile()
        {
            // Profile and contact pages have no permission check, and here the menu closes before
            // the page is shown, the reverse of OpenIfPermitted.
            HandleSelectedMenuItem(nameof(ColorStateOfUserProfile));
            await _navigationService.CloseMasterDetailPage();
            await _navigationService.ShowPageAsync(typeof(UserProfilePageViewModel), true);
        }
        
        /// <summary>
        /// Contact us command
        /// </summary>
        private async void ContactUs()
        {
            HandleSelectedMenuItem(nameof(ColorStateOfContactUs));
            await _navigationService.CloseMasterDetailPage();
            await _navigationService.ShowPageAsync(typeof(ContactUsPageViewModel), true);
        }

        /// <summary>
        /// Logout command
        /// </summary>
        /// <returns></returns>
        private async Task Logout()
        {
            // Logout is highlighted and then the current binding is cleared, so the next
            // HandleSelectedMenuItem call will not unselect the logout entry.
            HandleSelectedMenuItem(nameof(ColorStateOfLogout));
            _currentSelectedBinding = string.Empty;

            // Users without a token, who see Register, skip the server call and go straight to
            // PostLogout.
            if (IsAuthenticatedUser)
            {
                // The push token is read the same way as at login, through a new StorageService
                // instance, and passed to the logout request.
                var storageService = new Services.StorageService();
                var installId = storageService.Get(AppSettings.FirebaseTokenName, null);
                _dialogService.ShowLoading(Resources.StringResources.API_Loading_Text);
                var response = await _accountService.Logout(installId);
                _dialogService.HideLoading();

                // Local state is cleared only after a successful server logout; a logical failure
                // shows its first error and keeps the session.
                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        await PostLogout();
                    }
                    else if(response.Data.Errors?.Count > 0)
                    {
                        await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else
                {
                    // A transport failure offers a retry that re-runs Logout from the start,
                    // including the highlight steps.
                    if (await _dialogService.Confirm(Resources.StringResources.ErrorMessage_Offline, Resources.StringResources.Retry, 
                        Resources.StringResources.Cancel))
                    {
                        await Logout();
                    }
                }
            }
            else
            {
                await PostLogout();
            }
        }

        /// <summary>
        /// Logout and explore screen
        /// </summary>
        private async Task PostLogout()
        {
            // Besides clearing the stored session, this turns off FingerprintEnabled and
            // FaceIdEnabled before the explore screen is shown.
            _storageService.Logout();
            _storageService.FingerprintEnabled = false;
            _storageService.FaceIdEnabled = false;
            await _navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);
        }


        /// <summary>
        /// Change binding color
        /// </summary>
        /// <param name="binding"></param>
        public void HandleSelectedMenuItem(string binding)
        {
            //clear last binding
            if (!string.IsNullOrWhiteSpace(_currentSelectedBinding))
            {
                // Example: with "ColorStateOfIsre" current and "ColorStateOfAlerts" passed in,
                // ColorStateOfIsre gets the unselected color here, and ColorStateOfAlerts gets the
                // selected color below.
                HandleColorChange(_currentSelectedBinding, _unselectedColor);
            }

            // set new binding
            _currentSelectedBinding = binding;
            
            // HandleColorChange writes CurrentMenu on both calls, so the unselect call's write is
            // overwritten and storage ends up holding the new name.
            HandleColorChange(_currentSelectedBinding, _selectedColor);
        }

        private void HandleColorChange(string property, Color color)
        {
            
            // An unknown or empty name matches no case and sets no color, but still reaches the
            // CurrentMenu write below.
            switch (property)
            {
                case nameof(ColorStateOfThreatAlert) :
                    ColorStateOfThreatAlert = color;
                    break;
                case nameof(ColorStateOfIsre):
                    ColorStateOfIsre = color;
                    break;
                case nameof(ColorStateOfRiskIndex):
                    ColorStateOfRiskIndex = color;
                    break;
                case nameof(ColorStateOfIncidentsGraph):
                    ColorStateOfIncidentsGraph = color;
                    break;
                case nameof(ColorStateOfIncidents):
                    ColorStateOfIncidents = color;
                    break;
                case nameof(ColorStateOfAlerts):
                    ColorStateOfAlerts = color;
                    break;
                case nameof(ColorStateOfThreatIntel):
                    ColorStateOfThreatIntel = color;
                    break;
                case nameof(ColorStateOfUserProfile):
                    ColorStateOfUserProfile = color;
                    break;
                case nameof(ColorStateOfContactUs):
                    ColorStateOfContactUs = color;
                    break;
                case nameof(ColorStateOfLogout):
                    ColorStateOfLogout = color;
                    break;
                default:
                    break;
            }

            OnPropertyChanged(property);
            // Storing the name here lets the next menu instance restore the highlight in its
            // constructor.
            _storageService.CurrentMenu = property;
        }

        #endregion

    }
}
