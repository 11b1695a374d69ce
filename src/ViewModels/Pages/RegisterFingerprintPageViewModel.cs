/*
 * Runs fingerprint enrolment during onboarding. Construction records Pin as the sign-in type and
 * starts a fingerprint check at once; the Fingerprint and Submit commands can start it again. Each
 * check's result passes through AuthenticateAsync, SetResult and HandleVerifications, which
 * rewrite the bound message, sensor text, button label and the IsVerified and ReceivedWarning
 * flags, then invoke OnVerified. Submit saves Both as the sign-in type and moves on only once
 * IsVerified is true; otherwise it shows the failure state and prompts again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(RegisterFingerprintPage))]
    public class RegisterFingerprintPageViewModel : RegisterScreenBasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;

        public RegisterFingerprintPageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
            SetAuthBool(false, false);
            // Pin is stored before any check, so leaving the page without a successful scan keeps
            // PIN-only sign-in; only a verified Submit upgrades it to Both.
            _storageService.AuthType = Enums.AuthType.Pin;
            // HandleFingerPrint is async void and not awaited, so the constructor returns while
            // the prompt is still pending.
            HandleFingerPrint();
        }

        public ICommand FingerprintCommand => new Command(HandleFingerPrint);

        public ICommand SkipCommand => new Command(HandleSkipCommand);

        private async void HandleSkipCommand()
        {
            // Skip leaves AuthType untouched, so the Pin value set in the constructor stays.
            await handleNavigation(5);
        }

        public ICommand SubmitCommand => new Command(HandleSubmitCommand);

        private async void HandleSubmitCommand()
        {
            // IsVerified only becomes true through the success branch of HandleVerifications, i.e.
            // after an authenticated scan.
            if (IsVerified)
            {
                await _dialogService.OkAlert("Your preference has been saved");
                SetAuthBool(false, true);
                // Written only after the confirmation alert has been awaited and dismissed.
                _storageService.AuthType = Enums.AuthType.Both;
                await handleNavigation(5);
            }
            else
            {
                // The failure state is forced even if no scan ran, for example when the sensor is
                // unavailable; the new prompt then appears only if HandleFingerPrint finds a
                // sensor.
                HandleVerifications(false);
                HandleFingerPrint();
            }
        }

        /// <summary>
        /// Invoked after every result, success or failure, so a subscriber must read IsVerified to
        /// tell them apart.
        /// </summary>
        public System.Action OnVerified { get; set; }

        private string _fingerprintMessage = "Use your fingerprint for faster \n and easier access to your account";

        public string FingerprintMessage
        {
            get { return _fingerprintMessage; }
            set { _fingerprintMessage = value; RaisePropertyChanged(() => FingerprintMessage); }
        }

        private string _fingerprintSensorMessage = "Touch sensor";

        public string FingerprintSensorMessage
        {
            get { return _fingerprintSensorMessage; }
            set { _fingerprintSensorMessage = value; RaisePropertyChanged(() => FingerprintSensorMessage); }
        }

        /// <summary>
        /// Computed with no backing field; the IsVerified and ReceivedWarning setters raise its
        /// change. Initially (false, false) it gives the first value; after a failure (false, true)
        /// the second; after a later success (true, true) the first again.
        /// </summary>
        public string WarningColor
        {
            get
            {
                if (IsVerified)
                    return "#c5c5c5";

                if (!IsVerified && !ReceivedWarning)
                    return "#c5c5c5";

                return "#d70035";
            }
        }

        bool _IsVerified;
        public bool IsVerified
        {
            get { return _IsVerified; }
            set { _IsVerified = value; this.RaisePropertyChanged(() => IsVerified); this.RaisePropertyChanged(() => WarningColor); }
        }


        private string _buttonFingerprintText = "CREATE";

        public string ButtonFingerprintText
        {
            get { return _buttonFingerprintText; }
            set { _buttonFingerprintText = value; this.RaisePropertyChanged(() => ButtonFingerprintText); }
        }

        bool _receivedWarning = false;
        public bool ReceivedWarning
        {
            get { return _receivedWarning; }
            set { _receivedWarning = value; this.RaisePropertyChanged(() => ReceivedWarning); this.RaisePropertyChanged(() => WarningColor); }
        }

        private async void HandleFingerPrint()
        {
            // With false, only biometric availability counts. When unavailable, nothing happens
            // and the default texts stay.
            if (await CrossFingerprint.Current.IsAvailableAsync(false))
            {
                await CrossFingerprint.Current.GetAuthenticationTypeAsync();

                await AuthenticateAsync(StringResources.Authenticate_with_Fingerprint);
            }
        }

        private async Task AuthenticateAsync(string reason,
                                        string fallback = null,
                                        string tooFast = null)
        {
            // Alternative authentication is disabled, so an Authenticated result can only come
            // from the fingerprint itself.
            var conf = new AuthenticationRequestConfiguration(reason)
            {
                AllowAlternativeAuthentication = false,
                CancelTitle = StringResources.Cancel
            };

            // Shown by the plugin when a scan is only partly read.
            conf.HelpTexts.Partial = StringResources.Confirm_fingerprint;
            var result = await CrossFingerprint.Current.AuthenticateAsync(conf);
            SetResult(result);
        }

        private void SetResult(FingerprintAuthenticationResult result)
        {
            // Only Authenticated is read, so a cancel, a failure and an error all take the failure
            // branch.
            HandleVerifications(result.Authenticated);
        }

        /// <summary>
        /// Updates the bound texts and flags for one result. The failure branch sets
        /// ReceivedWarning, and the success branch never clears it, so it stays true once any check
        /// has failed.
        /// </summary>
        private void HandleVerifications(bool isAuthed)
        {

            if (isAuthed)
            {
                FingerprintMessage = "Your fingerprint login has been verified. Use the touchid to unlock your application next time.";
                FingerprintSensorMessage = "Fingerprint recognised";
                ButtonFingerprintText = "CREATE";
                IsVerified = true;
                OnVerified?.Invoke();
            }
            else
            {
                FingerprintMessage = "Your fingerprint login could not be verified. Please try again.";
                // The sensor prompt is blanked so that only the retry message and button remain.
                FingerprintSensorMessage = "";
                ButtonFingerprintText = "RETRY";
                IsVerified = false;
                ReceivedWarning = true;
                OnVerified?.Invoke();
            }
        }
    }
}
