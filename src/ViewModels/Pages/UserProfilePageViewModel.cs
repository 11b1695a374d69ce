/*
 * View model for the user profile page, which has three tabs chosen by UserProfileOptionIndex:
 * change password (0), change PIN (1) and lock settings (2). The constructor loads the stored
 * biometric and auto-login flags and builds the three segment views. It then starts async void
 * calls that fetch the password policy to build validators and probe the device for fingerprint or
 * face support. Changing the password validates all three fields, calls the account service, then
 * logs in again with the new password to store fresh tokens. Changing the PIN is two-stage: the
 * stored four-digit PIN must be verified before a new one is saved.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Enums;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.UserControls;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using Xamarin.Forms;
using PropertyChanged;
using Xamarin.Essentials;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(UserProfilePage))]
    public class UserProfilePageViewModel : BaseNavigationPageViewModel
    {
        private bool _showFingerprintSwitch;
        /// <summary>
        /// Stays false until IsFingerprintAvailable finishes its async probe, so the switch appears
        /// only after the constructor has returned.
        /// </summary>
        public bool ShowFingerprintSwitch
        {
            get { return _showFingerprintSwitch; }
            set
            {
                _showFingerprintSwitch = value;

                RaisePropertyChanged(() => ShowFingerprintSwitch);
            }
        }

        private bool _showFaceIdSwitch;
        public bool ShowFaceIdSwitch
        {
            get { return _showFaceIdSwitch; }
            set
            {
                _showFaceIdSwitch = value;

                RaisePropertyChanged(() => ShowFaceIdSwitch);
            }
        }

        private readonly IAccountService _accountService;

        private int _userProfileOptionIndex;
        /// <summary>
        /// Each set re-raises the three visibility flags derived from the index. Entering the PIN
        /// tab (1) also calls InitPinCode, so a half-typed or already-verified PIN from an earlier
        /// visit is discarded.
        /// </summary>
        public int UserProfileOptionIndex
        {
            get => _userProfileOptionIndex;
            set
            {
                _userProfileOptionIndex = value;

                RaisePropertyChanged(() => UserProfileOptionIndex);
                RaisePropertyChanged(() => IsPasswordVisible);
                RaisePropertyChanged(() => IsPinCodeVisible);
                RaisePropertyChanged(() => IsAutoLogonVisible);

                if(IsPinCodeVisible)
                {
                    InitPinCode();
                }
            }
        }

        private ObservableCollection<CustomSegmentView> _userProfileOptions = new ObservableCollection<CustomSegmentView>();
        public ObservableCollection<CustomSegmentView> UserProfileOptions
        {
            get => _userProfileOptions;
            set
            {
                _userProfileOptions = value;

                RaisePropertyChanged(() => UserProfileOptions);
            }
        }

        /// <summary>
        /// For an index of 0, 1 or 2 exactly one of these three flags is true; any other index
        /// makes all three false.
        /// </summary>
        public bool IsPasswordVisible
        {
            get => _userProfileOptionIndex == 0;
        }

        public bool IsPinCodeVisible
        {
            get => _userProfileOptionIndex == 1;
        }

        public bool IsAutoLogonVisible
        {
            get => _userProfileOptionIndex == 2;
        }

        #region CHANGE PASSWORD

        /// <summary>
        /// These start with no validator. AddPasswordValidationRules assigns one to each only after
        /// the password policy request succeeds.
        /// </summary>
        ValidatableObject<string> _currentPassword = new ValidatableObject<string>();
        ValidatableObject<string> _newPassword = new ValidatableObject<string>();
        ValidatableObject<string> _confirmPassword = new ValidatableObject<string>();
        /// <summary>
        /// Starts true, so IsPasswordText first reads "Show passwords"; ShowPassword flips it.
        /// </summary>
        bool _isPassword = true;

        public ValidatableObject<string> CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                _currentPassword = value;
                RaisePropertyChanged(() => CurrentPassword);
            }
        }
        public ValidatableObject<string> NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }
        public ValidatableObject<string> ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }
        public bool IsPassword
        {
            get => _isPassword;
            set
            {
                _isPassword = value;
                RaisePropertyChanged(() => IsPassword);
                RaisePropertyChanged(() => IsPasswordText);
            }
        }

        public string IsPasswordText
        {
            get => IsPassword ? "Show passwords" : "Hide passwords";
        }

        #endregion

        #region PIN VERIFICATION
        private const string _activePinDrawable = "JoinBtn.png";
        private const string _deactivatedPinDrawable = "NavbarMain.png";
        private string _pinCode = string.Empty;
        private bool _pinCodeVerified;
        /// <summary>
        /// Switches the PIN tab between its verify stage (false) and its new-PIN stage (true). It
        /// also raises the title and button text that depend on it.
        /// </summary>
        public bool PINCodeVerified
        {
            get => _pinCodeVerified;
            set
            {
                _pinCodeVerified = value;
                RaisePropertyChanged(() => PINCodeVerified);
                RaisePropertyChanged(() => PinCodeTitle);
                RaisePropertyChanged(() => ChangePINButtonText);
            }
        }

        public string PinCodeTitle
        {
            get => PINCodeVerified ? StringResources.PinCodeTitleNewPIN : StringResources.PinCodeTitleInput;
        }

        public string ChangePINButtonText
        {
            get => PINCodeVerified ? "SAVE" : "VERIFY";
        }
        /// <summary>
        /// Keeps PositionPin equal to the entry length, so bound indicators follow it. For example,
        /// after presses of 1, 2 and 3, PinCode is "123" and PositionPin is 3.
        /// </summary>
        public string PinCode
        {
            get { return _pinCode; }
            set
            {
                _pinCode = value;
                OnPropertyChanged(nameof(PinCode));
                PositionPin = _pinCode.Length;
            }
        }

        private int _positionPin;
        public int PositionPin
        {
            get => _positionPin;
            set
            {
                _positionPin = value;
                RaisePropertyChanged(() => PositionPin);
            }
        }
        #endregion

        private bool _isFingerprint;
        private bool _isFaceId;
        /// <summary>
        /// IsFingerprint and IsFaceId are kept mutually exclusive: turning one on turns the other
        /// off, which raises that property's change too. Turning one off leaves the other
        /// unchanged.
        /// </summary>
        public bool IsFingerprint
        {
            get => _isFingerprint;
            set
            {
                _isFingerprint = value;

                RaisePropertyChanged(() => IsFingerprint);

                if (value && IsFaceId)
                {
                    IsFaceId = false;
                }
            }
        }

        public bool IsFaceId
        {
            get => _isFaceId;
            set
            {
                _isFaceId = value;

                RaisePropertyChanged(() => IsFaceId);

                if (value && IsFingerprint)
                {
                    IsFingerprint = false;
                }
            }
        }

        private bool _autoLogin;
        public bool AutoLogin
        {
            get => _autoLogin;
            set
            {
                _autoLogin = value;
                RaisePropertyChanged(() => AutoLogin);
                RaisePropertyChanged(() => AutoLoginText);
            }
        }

        public string AutoLoginText
        {
            get => AutoLogin ? "You will NOT be prompted for your password when starting ZalvoNia" : "You WILL be prompted for your password when starting ZalvoNia";
        }

        public string BuildText
        {
            get => $"Version: {AppInfo.VersionString}, Build: {AppInfo.BuildString}";
        }

        public bool IsBuildTextVisible
        {
            // Build and version text shows in every environment except Production.
            get => AppSettings.Environment != AppEnvironment.Production;
        }

        #region COMMANDS

        /// <summary>
        /// Each command getter creates a new Command on every read rather than caching one.
        /// </summary>
        public ICommand ChangePasswordCommand { get => new Command(ChangePassword); }

        public ICommand ShowPasswordCommand => new Command(ShowPassword);
        /// <summary>
        /// Takes the pressed key as a string parameter, which PinHandler appends to the PIN.
        /// </summary>
        public ICommand PinCommand => new Command<string>(PinHandler);

        public ICommand DeleteCommand => new Command(RemoveLastPin);
        public ICommand ChangePINCommand => new Command(ChangePIN);
        public ICommand SaveAutoLoginCommand => new Command(SaveAutoLogin);

        #endregion

        public UserProfilePageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService, IAccountService accountService)
            : base(navigationService, dialogService, storageService)
        {
            _accountService = accountService;
            PageTitle = StringResources.UserProfile;
            // IsFaceId is loaded before IsFingerprint. If storage holds true for both, the
            // fingerprint setter then clears IsFaceId, so fingerprint wins.
            IsFaceId = _storageService.FaceIdEnabled;
            IsFingerprint = _storageService.FingerprintEnabled;

            // Segment order matches the tab indices: password 0, PIN 1, lock settings 2.
            UserProfileOptions = new ObservableCollection<CustomSegmentView>()
            {
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel(StringResources.ChangePassword,ImageResources.Password,true,false)),
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel(StringResources.ChangePin,ImageResources.PIN,false,false)),
                new CustomSegmentView(new ViewModels.UserControls.CustomSegmentViewModel(StringResources.LockSettings,ImageResources.Lock,false,false))
            };

            // Not awaited, because it is async void. The constructor returns before the policy
            // arrives, and the validators stay unset until then.
            AddPasswordValidationRules();

            AutoLogin = _storageService.AutoLogin;

            // Both probes run in the background after construction. Until each completes, its
            // switch keeps the default false.
            IsFaceIdAvailable();
            IsFingerprintAvailable();
        }

        private async Task<bool> IsHardwareAuthExist()
        {
            // Passes allowAlternativeAuthentication as true, unlike the registration flow's
            // availability check.
            return await CrossFingerprint.Current.IsAvailableAsync(true);
        }

        /// <summary>
        /// Shows the fingerprint switch only when authentication is available and the reported type
        /// is Fingerprint. The type query is skipped when availability is false.
        /// </summary>
        private async void IsFingerprintAvailable()
        {
            var hardwareAuthExist = await IsHardwareAuthExist();

            if (hardwareAuthExist)
            {
                hardwareAuthExist = await CrossFingerprint.Current.GetAuthenticationTypeAsync() == AuthenticationType.Fingerprint;
            }

            if (hardwareAuthExist)
            {
                ShowFingerprintSwitch = true;
            }
            else
            {
                ShowFingerprintSwitch = false;
            }
        }

        /// <summary>
        /// Same probe as IsFingerprintAvailable, but it matches AuthenticationType.Face and drives
        /// the Face ID switch.
        /// </summary>
        private async void IsFaceIdAvailable()
        {
            var hardwareAuthExist = await IsHardwareAuthExist();

            if(hardwareAuthExist)
            {
                hardwareAuthExist = await CrossFingerprint.Current.GetAuthenticationTypeAsync() == AuthenticationType.Face;
            }

            if (hardwareAuthExist)
            {
                ShowFaceIdSwitch = true;
            }
            else
            {
                ShowFaceIdSwitch = false;
            }
        }

        /// <summary>
        /// Validators are built only when both the transport and the server report success.
        /// ConfirmPassword gets the policy validator and is also given NewPassword. When the server
        /// reports failure, only the first error is shown. When the request itself fails, nothing
        /// is shown and the fields keep no validator.
        /// </summary>
        private async void AddPasswordValidationRules()
        {
            var passwordResponse = await _accountService.UserPasswordPolicy();

            if (passwordResponse.IsSuccessful)
            {
                if (passwordResponse.Data.Succeed)
                {
                    PasswordPolicyApiModel passwordPolicy = passwordResponse.Data.Result;

                    CurrentPassword.Validator = InlineValidationHelper.CurrentPasswordValidator;
                    NewPassword.Validator = InlineValidationHelper.NewPasswordValidator(passwordPolicy);
                    ConfirmPassword.Validator = InlineValidationHelper.NewPasswordValidator(passwordPolicy, NewPassword);
                }

                else
                {

                    if (passwordResponse.Data.Errors?.Count > 0)
                    {
                        await _dialogService.OkAlert(passwordResponse.Data.Errors[0]);
                    }
                }
            }
        }

        private void ShowPassword()
        {
            IsPassword = !IsPassword;
        }

        /// <summary>
        /// Clears one field's errors only, chosen by the first true flag in the order current, new,
        /// confirm. With no flag true, it clears ConfirmPassword. For example, (false, true, true)
        /// clears only NewPassword.
        /// </summary>
        public void clearValidations(bool isCurrent = false, bool isNew = false, bool isConfirm = false)
        {
            if (isCurrent)
            {
                CurrentPassword.Errors = new System.Collections.Generic.List<string>();
            }
            else if (isNew)
            {
                NewPassword.Errors = new System.Collections.Generic.List<string>();
            }
            else
            {
                ConfirmPassword.Errors = new System.Collections.Generic.List<string>();
            }
        }

        /// <summary>
        /// Stops at the first invalid field, so later fields are not validated. For example, an
        /// invalid current password leaves NewPassword and ConfirmPassword unchecked, with whatever
        /// errors they already had.
        /// </summary>
        private bool ValidationPassed()
        {
            CurrentPassword.Validate();
            if (!CurrentPassword.IsValid)
            {
                return false;
            }

            NewPassword.Validate();
            if (!NewPassword.IsValid)
            {
                return false;
            }

            ConfirmPassword.Validate();
            if (!ConfirmPassword.IsValid)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Does nothing unless all three fields pass validation. A loading indicator covers each
        /// server call.
        /// </summary>
        private async void ChangePassword()
        {
            if (ValidationPassed())
            {
                _dialogService.ShowLoading();
                var passwordResponse = await _accountService.ChangePassword(new ChangePasswordBM()
                {
                    OldPassword = CurrentPassword.Value,
                    NewPassword = NewPassword.Value,
                    ConfirmPassword = ConfirmPassword.Value
                });
                _dialogService.HideLoading();

                if (passwordResponse.IsSuccessful)
                {
                    if (passwordResponse.Data.Succeed)
                    {
                        await _dialogService.OkAlert(StringResources.PasswordChangedOK);
                        // Reads the Firebase token through a new StorageService rather than the
                        // injected _storageService. The token, or the null default, is sent with
                        // the re-login.
                        StorageService storageService = new StorageService();
                        var firebaseToken = storageService.Get(AppSettings.FirebaseTokenName, null);

                        _dialogService.ShowLoading();

                        // Logs in again with the stored username and the new password to get fresh
                        // tokens. On success the stored username and auto-login flag are kept, the
                        // new tokens and user type are saved, and the page is shown again. On
                        // failure the user is logged out and sent to Explore.
                        var loginResult = await _accountService.Login(new TokenBM(_storageService.Username, NewPassword.Value,firebaseToken));
                        _dialogService.HideLoading();
                        if (loginResult.IsSuccessful)
                        {
                            _storageService.Login(_storageService.Username,
                                          _storageService.AutoLogin,
                                          loginResult.Data.Result.AccessToken,
                                          loginResult.Data.Result.RefreshToken,
                                          loginResult.Data.Result.UserType);

                            await _navigationService.ShowPageAsync(typeof(UserProfilePageViewModel), true);

                        }
                        else
                        {
                            _storageService.Logout();
                            await _navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);
                        }
                    }

                    else
                    {
                        // The server rejected the change; only its first error is toasted, and
                        // nothing is shown if the list is empty or null.
                        if (passwordResponse.Data.Errors?.Count > 0)
                        {
                            _dialogService.Toast(passwordResponse.Data.Errors[0]);
                        }

                    }

                }

                else
                {

                    // Transport failure: the first error's Value is toasted, or the generic
                    // change-password message when the list is empty.
                    _dialogService.Toast(passwordResponse.Errors.Count == 0 ? StringResources.ErrorMessage_ChangePassword : passwordResponse.Errors[0].Value);
                }
            }
        }

        #region PIN
        private void InitPinCode()
        {
            PinCode = string.Empty;
            PINCodeVerified = false;
        }

        /// <summary>
        /// Drops the last digit; an empty PIN is left as it is.
        /// </summary>
        private void RemoveLastPin()
        {
            string code = _pinCode;

            if (code.Length > 0)
                PinCode = code.Remove(code.Length - 1);
        }

        /// <summary>
        /// Appends only while the entry is shorter than four characters, so it stops at 4. For
        /// example, at "1234" a fifth press is ignored.
        /// </summary>
        private void PinHandler(string stringNumber)
        {
            if (_pinCode.Length <= 3)
                PinCode = _pinCode + stringNumber;
        }

        /// <summary>
        /// In the verify stage, a full four-digit entry equal to the stored UserPin moves to the
        /// save stage; a wrong or short entry is toasted. In the save stage, a four-digit entry
        /// becomes the new UserPin and InitPinCode returns to verify. The entry is cleared after
        /// every attempt.
        /// </summary>
        private async void ChangePIN()
        {
            if (PINCodeVerified)
            {
                if (_pinCode.Length == 4)
                {
                    _storageService.UserPin = _pinCode;

                    await _dialogService.OkAlert(StringResources.PINCodeChangedOK);
                    InitPinCode();
                }
                else
                {
                    _dialogService.Toast(StringResources.ErrorMessage_PinIncomplete);
                }
                // After a save, InitPinCode has already cleared the entry; this clears it after an
                // incomplete entry as well.
                PinCode = string.Empty;

            }
            else
            {
                if (_pinCode.Length == 4)
                {
                    if (_storageService.UserPin == _pinCode)
                    {
                        await _dialogService.OkAlert(StringResources.PINCodeVerifiedOK);
                        PINCodeVerified = true;
                    }
                    else
                    {
                        _dialogService.Toast(StringResources.ErrorMessage_PinIncorrect);
                    }
                }
                else
                {
                    _dialogService.Toast(StringResources.ErrorMessage_PinIncomplete);
                }
                PinCode = string.Empty;

            }
        }
        #endregion

        /// <summary>
        /// Writes the toggles to storage: AutoLogin first, then the ChangeAutoLogin call, then the
        /// two biometric flags.
        /// </summary>
        private async void SaveAutoLogin()
        {
            _storageService.AutoLogin = AutoLogin;
            _storageService.ChangeAutoLogin();
            _storageService.FingerprintEnabled = IsFingerprint;
            _storageService.FaceIdEnabled = IsFaceId;

            // AuthType becomes Both when either biometric toggle is on, and Pin when both are off.
            if (IsFaceId || IsFingerprint)
            {
                _storageService.AuthType = AuthType.Both;
            }
            else
            {
                _storageService.AuthType = AuthType.Pin;
            }

            await _dialogService.Alert("Changes have been saved");
        }
    }
}
