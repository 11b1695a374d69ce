/*
 * Backs one incident entry with bindable Id, title, date, severity and assign flag, plus
 * properties derived from them that are refreshed from the setters. The info and assign commands
 * follow the same sequence. Each first checks a named permission in the stored user elements and
 * stops with an alert if access is denied. It then calls a service behind a loading indicator and,
 * on success, toasts the access message and opens a popup on the main thread. A server-reported
 * failure shows the first error, and a connectivity failure offers a retry that reruns the whole
 * method.
 */
using ZalvoNia.Constants;
using ZalvoNia.Enums;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.ViewModels.Popups;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    public class IncidentItemViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly IIncidentsService _incidentsService;
        private readonly IAccountService _accountService;

        #region Bindings
        private long _id;
        /// <summary>
        /// Setting Id also notifies IdString, because that label is built from the same field.
        /// </summary>
        public long Id
        {
            get => _id;
            set
            {
                _id = value;
                RaisePropertyChanged(() => Id);
                RaisePropertyChanged(() => IdString);
            }
        }

        /// <summary>
        /// Read-only label built from the field, for example Id 42 gives "Incident ID : 42".
        /// </summary>
        public string IdString
        {
            get => "Incident ID : " + _id.ToString();
        }

        private string _title;
        public string Title
        {
            get => _title;
            set
            {
                _title = value;
                RaisePropertyChanged(() => Title);
            }
        }

        private string _publishedDateString;
        public string PublishedDateString
        {
            get => _publishedDateString;
            set
            {
                _publishedDateString = value;
                RaisePropertyChanged(() => PublishedDateString);
            }
        }

        private Severity _severity = Severity.Informative;
        public Severity Severity
        {
            get => _severity;
            set
            {
                _severity = value;
                RaisePropertyChanged(() => Severity);
            }
        }
        /// <summary>
        /// Maps each severity to its theme chart color, and any value outside the four named cases
        /// falls back to the informative color. The Severity setter does not notify this property,
        /// so UpdateColor has to be called after Severity changes to refresh a bound color.
        /// </summary>
        public string SeverityHex
        {
            get
            {
                switch (Severity)
                {
                    case Severity.Informative:
                        return AppTheme.ChartColorInformativeHex;

                    case Severity.Medium:
                        return AppTheme.ChartColorMediumHex;

                    case Severity.High:
                        return AppTheme.ChartColorHighHex;

                    case Severity.Critical:
                        return AppTheme.ChartColorCriticalHex;

                    default:
                        return AppTheme.ChartColorInformativeHex;
                }
            }
        }

        public Action ApplySeverityColor { get; set; }
        public void UpdateColor()
        {
            RaisePropertyChanged(() => SeverityHex);
        }

        private bool _canAssign;
        /// <summary>
        /// Setting CanAssign also notifies DetailColumnSpan, which is derived from it.
        /// </summary>
        public bool CanAssign
        {
            get => _canAssign;
            set
            {
                _canAssign = value;
                RaisePropertyChanged(() => CanAssign);
                RaisePropertyChanged(() => DetailColumnSpan);
            }
        }

        /// <summary>
        /// Gives one column when CanAssign is true and two otherwise. Bindings only learn of a
        /// change through the notification in CanAssign's setter.
        /// </summary>
        public int DetailColumnSpan
        {
            get
            {
                if (CanAssign)
                    return 1;
                return 2;
            }
        }
        #endregion

        /// <summary>
        /// Each read builds a new Command around one of the two service flows below.
        /// </summary>
        public ICommand InfoCommand => new Command(async () => await GetIncidentData());

        public ICommand AssignCommand => new Command(async () => await GetAssignableUsers());

        public IncidentItemViewModel(INavigationService navigationService,
            IDialogService dialogService,
            IStorageService storageService,
            IIncidentsService incidentsService,
            IAccountService accountService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _storageService = storageService;
            _incidentsService = incidentsService;
            _accountService = accountService;
        }

        /// <summary>
        /// Public, so it can be run directly as well as through InfoCommand. It checks the
        /// "Incident_ById" element, loads the incident by Id passed as a string, and then opens the
        /// popup, shows the first server error, or offers a retry.
        /// </summary>
        public async Task GetIncidentData()
        {
            var accessVm = _storageService.UserElements.ElementAccess(
                "Incident_ById");
            // When access is denied, the user sees the access message and no request is sent.
            if (!accessVm.HasAccess)
            {
                await _dialogService.OkAlert(accessVm.MessageText);
                return;
            }

            _dialogService.ShowLoading(StringResources.API_Loading_Text);
            //Client Side API call
            var response = await _incidentsService.Incident(Id.ToString());
            _dialogService.HideLoading();

            //Check API Connectivity
            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    // On success, the same access message text is shown as a toast before the
                    // popup opens.
                    _dialogService.Toast(accessVm.MessageText);
                    ShowIncidentsData(response?.Data?.Result);

                }
                else if (response.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else
            {
                if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    // The retry recurses until the request connects or the user cancels.
                    await GetIncidentData();
                }
            }
        }

        /// <summary>
        /// A null incident opens nothing. The popup is queued on the main thread and not awaited,
        /// so this method returns before the popup appears.
        /// </summary>
        private void ShowIncidentsData(IncidentApiModel incident)
        {
            if (incident == null)
                return;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _navigationService.ShowPopupWithDataAsync<IncidentPopupViewModel>(
                    incident);
            });
        }

        /// <summary>
        /// Same flow as GetIncidentData, but guarded by the "Incidents_Assign" element and fetching
        /// the assignable users from the account service.
        /// </summary>
        private async Task GetAssignableUsers()
        {
            var accessVm = _storageService.UserElements.ElementAccess(
                "Incidents_Assign");
            if (!accessVm.HasAccess)
            {
                await _dialogService.OkAlert(accessVm.MessageText);
                return;
            }

            _dialogService.ShowLoading(StringResources.API_Loading_Text);
            //Client Side API call
            var response = await _accountService.Assignable();
            _dialogService.HideLoading();

            //Check API Connectivity
            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    _dialogService.Toast(accessVm.MessageText);
                    ShowAssignableUsers(response?.Data?.Result);

                }
                else if (response.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else
            {
                if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    await GetAssignableUsers();
                }
            }
        }

        private void ShowAssignableUsers(AssignableUsersApiModel usersData)
        {
            if (usersData == null)
                return;
            // Writes this entry's Id and Severity onto the returned model, so the assign popup
            // receives them together with the user list.
            usersData.IncidentId = Id;
            usersData.Severity = Severity;
            Device.BeginInvokeOnMainThread(async () =>
            {
                await _navigationService.ShowPopupWithDataAsync<AssignIncidentPopupViewModel>(
                    usersData);
            });
        }
    }
}
