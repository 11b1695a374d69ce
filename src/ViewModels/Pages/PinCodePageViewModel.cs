/*
 * Runs the unlock screen. A four-digit PIN is built up one key at a time and compared with the
 * stored PIN on submit; a match either closes the screen or moves on to the next page. The
 * constructor forces the auth type to Both and at once starts fingerprint authentication, or face
 * authentication if fingerprint is not enabled, through Plugin.Fingerprint; success there leads to
 * the same close-or-navigate step. Init must receive a bool that chooses between closing the page
 * and navigating onward. The typed PIN lives in _pinCode, whose setter keeps PositionPin equal to
 * its length, and a warning flag drives the message and colour shown after a failed attempt.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

using ZalvoNia.Attributes;
using ZalvoNia.View.Pages;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Enums;
using ZalvoNia;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces;
using ZalvoNia.Resources;

using System.Windows.Input;
using ZalvoNia.Models;

using Rg.Plugins.Popup.Services;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(PinCodePage))]
    public class PinCodePageViewModel : BasePageViewModel
    {
        #region Public Properties

        /// <summary>
        /// Worked out from the storage flags on each read. No change notification is raised for it
        /// here, so the view shows the value current when it binds.
        /// </summary>
        public string LabelText
        {
            get
            {
                if (IsFingerprintEnabled || IsFaceIdEnabled)
                    return "Log in with pin or choose another option";
                return "Log in with pin";
            }
        }


        public bool IsPinCodeLogin
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Reads the stored flag directly on every access. HandleAuthenticationType checks this
        /// flag before the face flag.
        /// </summary>
        public bool IsFingerprintEnabled
        {
            get
            {
                return _storageService.FingerprintEnabled;
            }
        }
        public bool IsFaceIdEnabled
        {
            get
            {
                return _storageService.FaceIdEnabled;
            }
        }

        #region Pin Code Visuals

        /// <summary>
        /// All four position images start as the inactive drawable and change only when
        /// SetPinDrawables runs.
        /// </summary>
        private string _positionOneImageSource = "NavbarMain.png";
        public string PositionOneImageSource
        {
            get
            {
                return _positionOneImageSource;
            }
            set
            {
                _positionOneImageSource = value;
                OnPropertyChanged("PositionOneImageSource");
            }
        }

        /// <summary>
        /// Switches between the not-verified title and the input title on PinWarning. This getter
        /// has no backing field, so PinCodeWarningHandle raises its change.
        /// </summary>
        public string PinCodeErrorMessage
        {
            get
            {
                if (PinWarning)
                    return StringResources.PinCodeTitleNotVerified;
                return StringResources.PinCodeTitleInput;
            }
        }

        /// <summary>
        /// Set only through PinCodeWarningHandle, which also announces the two properties derived
        /// from it.
        /// </summary>
        private bool PinWarning { get; set; }

        /// <summary>
        /// Hex colour for the warning text: the first value while PinWarning is set, the second
        /// otherwise.
        /// </summary>
        public string WarningColor
        {
            get
            {
                if (PinWarning)
                    return "#d70035";
                return "#c5c5c5";
            }
        }

        private string _positionTwoImageSource = "NavbarMain.png";
        public string PositionTwoImageSource
        {
            get
            {
                return _positionTwoImageSource;
            }
            set
            {
                _positionTwoImageSource = value;
                OnPropertyChanged("PositionTwoImageSource");
            }
        }

        private string _positionThreeImageSource = "NavbarMain.png";
        public string PositionThreeImageSource
        {
            get
            {
                return _positionThreeImageSource;
            }
            set
            {
                _positionThreeImageSource = value;
                OnPropertyChanged("PositionThreeImageSource");
            }
        }

        private string _positionFourImageSource = "NavbarMain.png";
        public string PositionFourImageSource
        {
            get
            {
                return _positionFourImageSource;
            }
            set
            {
                _positionFourImageSource = value;
                OnPropertyChanged("PositionFourImageSource");
            }
        }

        #endregion

        #region Private Properties

        private readonly IDialogService _dialogService;

        private readonly INavigationService _navigationService;

        private readonly IStorageService _storageService;

        /// <summary>
        /// Drawable names for a filled and an empty PIN position. The empty one matches the
        /// starting value of the four position properties.
        /// </summary>
        private const string _activePinDrawable = "JoinBtn.png";

        private const string _deactivatedPinDrawable = "NavbarMain.png";

        /// <summary>
        /// Set from Init. True means a successful unlock closes this page; false means it moves on
        /// through HandleNavigation.
        /// </summary>
        private bool _popOnClose;
        #endregion

        #region Public Properties

        /// <summary>
        /// Never null: it starts empty, and every writer assigns either an empty string or a string
        /// built from the current value.
        /// </summary>
        private string _pinCode = string.Empty;
        public string PinCode
        {
            get
            {
                return _pinCode;
            }
            set
            {
                _pinCode = value;
                OnPropertyChanged("PinCode");
                // Keeps PositionPin equal to the number of digits entered. For example, setting
                // "12" makes PositionPin 2.
                PositionPin = PinCode.Length;
            }
        }

        private int _positionPin = 0;
        public int PositionPin
        {
            get
            {
                return _positionPin;
            }
            set
            {
                _positionPin = value;
                RaisePropertyChanged(() => PositionPin);
            }
        }

        #endregion

        #endregion

        #region Commands        
        /// <summary>
        /// Each getter returns a new Command, so the view gets a fresh instance on every binding
        /// read.
        /// </summary>
        public ICommand ForgotPinCommand
        {
            get
            {
                return new Command(HandleForgotPin);
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(async () => await HandleLogin());
            }
        }


        public ICommand PinCommand
        {
            get
            {
                return new Command<string>(PinHandler);
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return new Command(RemoveLastPin);
            }
        }

        public ICommand FingerprintCommand
        {
            get
            {
                return new Command(ShowFingerprintPopup);
            }
        }

        public ICommand FaceIdCommand
        {
            get
            {
                return new Command(HandleFaceId);
            }
        }

        #endregion

        #region ~

        public PinCodePageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
            // Set to Both just before the switch runs, so HandleAuthenticationType always takes
            // the Both branch and starts biometric authentication as soon as the view model is
            // built.
            _storageService.AuthType = AuthType.Both;
            HandleAuthenticationType();
        }
        #endregion

        #region Overridden Methods
        public override Task Init(object parameter)
        {
            // The parameter is unboxed to bool, so it must be a boxed bool. Null or any other type
            // throws here before base.Init runs.
            _popOnClose = (bool)parameter;
            return base.Init(parameter);
        }
        #endregion

        #region Private Methods

        #region Pin code Logic
        private void HandleAuthenticationType()
        {
            switch (_storageService.AuthType)
            {
                case AuthType.Unset:
                case AuthType.Pin:
                case AuthType.Password:
                    break;
                case AuthType.Both:
                    {
                        // Fingerprint is tried first, and face only when fingerprint is not
                        // enabled, so with both flags on the face path is not started here. Both
                        // calls are async void and are not awaited, so the constructor returns
                        // before the prompt finishes.
                        if (_storageService.FingerprintEnabled)
                            ShowFingerprintPopup();
                        else if (_storageService.FaceIdEnabled)
                            HandleFaceId();
                        break;
                    }
                default:
                    return;
            }
        }

        private async void HandleForgotPin()
        {
            // On Yes, the stored PIN is cleared and the user is logged out before the login page
            // is shown. No leaves everything as it is.
            if (await _dialogService.Confirm(StringResources.Forgot_PIN_Message, "Yes", "No", StringResources.ForgotPIN_Title))
            {
                _storageService.UserPin = string.Empty;
                _storageService.Logout();
                await _navigationService.ShowPageAsync(typeof(LoginPageViewModel), false);
            }
        }

        private async Task HandleLogin()
        {
            // Only a full four-digit entry is compared. For example, submitting "123" skips the
            // comparison, clears the entry and shows the warning, just as a wrong PIN does.
            if (_pinCode.Length == 4)
            {
                // This is an ordinal string comparison with the stored PIN. If the stored PIN is
                // null or empty, no four-digit entry can match.
                if (_pinCode.Equals(_storageService.UserPin))
                {
                    // SleepDate in the application properties is cleared on every correct PIN,
                    // before either exit path.
                    Xamarin.Forms.Application.Current.Properties["SleepDate"] = null;
                    // When the page was opened to re-confirm the user, the app flags are set, the
                    // warning is cleared and the page is closed before the pending push action
                    // runs with false.
                    if (_popOnClose)
                    {
                        await CloseConfirmedAsync();
                        return;
                    }
                    // Otherwise HandleNavigation sets the same flags and chooses between the push
                    // action and the next page.
                    PinCodeWarningHandle(false);
                    HandleNavigation();
                    return;
                }
                else
                {
                    // A wrong PIN resets the entry, which also brings PositionPin back to 0, then
                    // shows the warning.
                    PinCode = string.Empty;
                    PinCodeWarningHandle(true);
                }
                return;
            }
            PinCode = string.Empty;

            PinCodeWarningHandle(true);
        }

        /// <summary>
        /// PinWarning raises no notification of its own, so both derived properties are raised here
        /// after it changes.
        /// </summary>
        private void PinCodeWarningHandle(bool error)
        {
            PinWarning = error;
            RaisePropertyChanged(() => WarningColor);
            RaisePropertyChanged(() => PinCodeErrorMessage);
        }

        private async void ShowFingerprintPopup()
        {
            // Called with no argument, the availability check looks only for biometrics and does
            // not count a device passcode. If biometrics are unavailable nothing happens, and the
            // PIN stays the only way in.
            var availability = await CrossFingerprint.Current.IsAvailableAsync();
            if (availability)
            {
                await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                await AuthenticateFingerprintAsync(StringResources.Authenticate_with_Fingerprint);
            }
        }

        private async Task AuthenticateFingerprintAsync(string reason, string fallback = null, string tooFast = null)
        {
            // Alternative authentication is off, so the system prompt offers no device-passcode
            // fallback, and its cancel button uses the localized title.
            var authRequestConfig = new AuthenticationRequestConfiguration(reason)
            {
                AllowAlternativeAuthentication = false,
                CancelTitle = StringResources.Cancel
            };

            // Help text shown when the sensor reports a partial reading.
            authRequestConfig.HelpTexts.Partial = StringResources.Confirm_fingerprint;

            var result = await CrossFingerprint.Current.AuthenticateAsync(authRequestConfig);

            await SetFingerprintResultAsync(result);
        }

        private async Task SetFingerprintResultAsync(FingerprintAuthenticationResult result)
        {
            // Only success leads anywhere; a failed or cancelled prompt leaves the PIN screen
            // open. On success, the page closes or HandleNavigation runs, depending on
            // _popOnClose.
            if (result.Authenticated)
            {
                if (_popOnClose)
                    await CloseConfirmedAsync();
                else
                    HandleNavigation();
            }
        }

        private void RemoveLastPin()
        {
            // Drops the last character through the PinCode setter so that PositionPin follows. For
            // example, "123" becomes "12"; an empty entry is left as it is.
            string pinCode = _pinCode;
            if (pinCode.Length > 0)
                PinCode = pinCode.Remove(pinCode.Length - 1);
        }

        private void PinHandler(string stringNumber)
        {
            // Appends only while fewer than four characters are present, which caps the entry at
            // four. For example, "123" plus "4" gives "1234", and any further digits are ignored.
            // The argument comes from the view as the command parameter and is not checked to be a
            // digit.
            if (_pinCode.Length <= 3)
                PinCode = _pinCode + stringNumber;
        }

        private void SetPinDrawables(int pinLength)
        {
            // Maps an entry length from 0 to 4 to that many filled positions, counting from the
            // left. Any other length leaves the images unchanged.
            switch (pinLength)
            {
                case 0:
                    PositionOneImageSource = _deactivatedPinDrawable;
                    PositionTwoImageSource = _deactivatedPinDrawable;
                    PositionThreeImageSource = _deactivatedPinDrawable;
                    PositionFourImageSource = _deactivatedPinDrawable;
                    break;
                case 1:
                    PositionOneImageSource = _activePinDrawable;
                    PositionTwoImageSource = _deactivatedPinDrawable;
                    PositionThreeImageSource = _deactivatedPinDrawable;
                    PositionFourImageSource = _deactivatedPinDrawable;
                    break;
                case 2:
                    PositionOneImageSource = _activePinDrawable;
                    PositionTwoImageSource = _activePinDrawable;
                    PositionThreeImageSource = _deactivatedPinDrawable;
                    PositionFourImageSource = _deactivatedPinDrawable;
                    break;
                case 3:
                    PositionOneImageSource = _activePinDrawable;
                    PositionTwoImageSource = _activePinDrawable;
                    PositionThreeImageSource = _activePinDrawable;
                    PositionFourImageSource = _deactivatedPinDrawable;
                    break;
                case 4:
                    PositionOneImageSource = _activePinDrawable;
                    PositionTwoImageSource = _activePinDrawable;
                    PositionThreeImageSource = _activePinDrawable;
                    PositionFourImageSource = _activePinDrawable;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Face id

        private async void HandleFaceId()
        {
            // Passing true also counts a device credential as available, so this path can continue
            // where only a passcode is set up.
            var availability = await CrossFingerprint.Current.IsAvailableAsync(true);
            if (availability)
            {
                await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                await AuthenticateFaceAsync(StringResources.Authenticate_with_Fingerprint);
            }
        }

        private async Task AuthenticateFaceAsync(string reason, string fallback = null, string tooFast = null)
        {
            // Unlike the fingerprint request, this one allows alternative authentication, so the
            // prompt may fall back to the device credential.
            var authRequestConfig = new AuthenticationRequestConfiguration(reason)
            {
                AllowAlternativeAuthentication = true,
                CancelTitle = StringResources.Cancel
            };

            var result = await CrossFingerprint.Current.AuthenticateAsync(authRequestConfig);

            await SetResultFaceAsync(result);
        }

        private async Task SetResultFaceAsync(FingerprintAuthenticationResult result)
        {
            // Handles the outcome the same way as the fingerprint path: success closes the page or
            // navigates, and anything else does nothing.
            if (result.Authenticated)
            {
                if (_popOnClose)
                    await CloseConfirmedAsync();
                else
                    HandleNavigation();
            }
        }
        #endregion

        private async Task CloseConfirmedAsync()
        {
            Xamarin.Forms.Application.Current.Properties["SleepDate"] = null;
            App.IsAuthConfirmed = true;
            App.IsFromStart = false;
            PinCodeWarningHandle(false);
            await _navigationService.ClosePageAsync(false);
            PushHandler.PushAction?.Invoke(false);
        }

        private async void HandleNavigation()
        {
            App.IsAuthConfirmed = true;
            App.IsFromStart = false;
            // A push that arrived before the PIN screen, and not while it was open, is handled by
            // invoking the push action with false instead of opening ISREPage. Otherwise ISREPage
            // is shown first and the action then runs with true.
            if (PushHandler.HasPushNotification && !PushHandler.GotNotificationDuringPinCode)
                PushHandler.PushAction?.Invoke(false);
            else
            {
                await _navigationService.ShowPageAsync(typeof(ISREPageViewModel), true);
                PushHandler.PushAction?.Invoke(true);
            }
        }

        #endregion
    }
}
