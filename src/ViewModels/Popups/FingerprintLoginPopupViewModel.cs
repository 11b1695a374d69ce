/*
 * Drives a fingerprint login popup: the constructor starts a check right away and
 * FingerprintCommand lets the user retry. When the sensor is available it asks the platform to
 * authenticate; success opens the ISRE page and closes the popup, while failure flags a warning.
 * WarningMessage and WarningColor read IsVerified and ReceivedWarning to show either the prompt in
 * grey or the failure text in red. Both are raised by hand after each attempt.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Attributes;
using ZalvoNia.View.Popups;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.Resources;


namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(FingerprintLoginPopup))]
    public class FingerprintLoginPopupViewModel : BasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        public FingerprintLoginPopupViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
            // Started without awaiting, so the fingerprint prompt begins as soon as the view model
            // is built and the result arrives later.
            HandleFingerPrint();
        }

        /// <summary>
        /// Plain auto-property that raises no change; SetResultAsync raises the dependent strings
        /// itself.
        /// </summary>
        public bool IsVerified { get; set; }

        bool _receivedWarning;

        public ICommand FingerprintCommand => new Command(HandleFingerPrint);
        public ICommand ClosePopupCommand => new Command(ClosePopup);

        private async void ClosePopup()
        {
            await _navigationService.ClosePopupAsync(false);
        }

        public string WarningMessage
        {
            get
            {
                // The failure text is shown only when IsVerified is false and ReceivedWarning is
                // true; every other combination shows the prompt.
                if (IsVerified)
                {
                    return "Use your fingerprint to authenticate and log in. \n Touch sensor to continue.";
                }
                else
                {
                    if (!IsVerified && !ReceivedWarning)
                    {
                        return "Use your fingerprint to authenticate and log in. \n Touch sensor to continue.";
                    }
                    else
                    {
                        return "Your fingerprint login could not be verified. \n Please try again or use pin to log in";
                    }
                }
            }
        }

        public string WarningColor
        {
            get
            {
                // Same rule as WarningMessage: grey for the prompt, red only after a failed
                // attempt not followed by a success.
                if (IsVerified)
                {
                    return "#c5c5c5";
                }
                else
                {
                    if (!IsVerified && !ReceivedWarning)
                    {
                        return "#c5c5c5";
                    }
                    else
                    {
                        return "#d70035";
                    }
                }
            }
        }

        public bool ReceivedWarning
        {
            get => _receivedWarning;
            set
            {
                _receivedWarning = value;
                RaisePropertyChanged(() => ReceivedWarning);
            }
        }

        /// <summary>
        /// Callback run after each attempt's result is applied, whether it passed or failed.
        /// </summary>
        public System.Action OnVerified
        {
            get;
            set;
        }

        private async void HandleFingerPrint()
        {
            var isAvailable = await CrossFingerprint.Current.IsAvailableAsync(true);
            // When fingerprint authentication is not available, the method ends without showing
            // any prompt or warning.
            if (isAvailable)
            {
                await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                await AuthenticateAsync(StringResources.Authenticate_with_Fingerprint);
            }
        }

        private async Task AuthenticateAsync(string reason, string fallback = null, string tooFast = null)
        {
            var dialogConfig = new AuthenticationRequestConfiguration(reason)
            {
                AllowAlternativeAuthentication = false,
                CancelTitle = StringResources.Cancel
            };
            dialogConfig.HelpTexts.Partial = StringResources.Confirm_fingerprint;
            var result = await CrossFingerprint.Current.AuthenticateAsync(dialogConfig);
            await SetResultAsync(result);
        }

        private async Task SetResultAsync(FingerprintAuthenticationResult result)
        {
            IsVerified = result.Authenticated;
            if (result.Authenticated)
            {
                // The next page is shown before the popup is closed.
                await _navigationService.ShowPageAsync(typeof(Pages.ISREPageViewModel), true);
                await _navigationService.ClosePopupAsync(false);
            }
            else
            {
                // Stays true after a failure; a later success brings the prompt back only because
                // IsVerified becomes true.
                ReceivedWarning = true;
            }

            RaisePropertyChanged(() => WarningColor);
            RaisePropertyChanged(() => WarningMessage);
            OnVerified?.Invoke();
        }
    }
}
