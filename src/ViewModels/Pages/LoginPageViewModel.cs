/*
 * Signs a user in from a username and password form, then sends them to PIN entry or PIN creation.
 * Login validates both fields, reads the stored push token and resolves the API host for the
 * username. The host is cached in App.Current.Properties after the first region lookup. It then
 * posts the credentials. On success the session is saved through the storage service, the user's
 * access elements are fetched and stored for later permission checks, and the push handler is
 * restarted before navigating. Failures appear on the Password field, in dialogs or as toasts.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{

    [Attributes.Page(typeof(ZalvoNia.Pages.LoginPage))]
    public class LoginPageViewModel : BasePageViewModel
    {
        #region | Private Members |

        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly INavigationService _navigationService;
        private readonly IAccountService _accountService;
        private readonly IRegionService _regionService;

        /// <summary>
        /// Bound to the back button's visibility; Init sets it from the navigation parameter.
        /// </summary>
        private bool _backButtonVisible;
        public bool BackButtonVisible
        {
            get { return _backButtonVisible; }
            set
            {
                _backButtonVisible = value;
                OnPropertyChanged(nameof(BackButtonVisible));
            }
        }

        /// <summary>
        /// Username and Password each carry their own validator, error list and IsValid flag;
        /// AddValidationRules attaches the validators from the constructor.
        /// </summary>
        private ValidatableObject<string> _username = new ValidatableObject<string>();
        public ValidatableObject<string> Username
        {
            get => _username;
            set
            {
                _username = value;
                RaisePropertyChanged(() => Username);
            }
        }

        private ValidatableObject<string> _password = new ValidatableObject<string>();
        public ValidatableObject<string> Password
        {
            get => _password;
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
            }
        }

        /// <summary>
        /// Starts as true, but the constructor overwrites it with the stored AutoLogin flag; the
        /// value is handed to the storage service on a successful login.
        /// </summary>
        private bool _isRememberMe = true;
        public bool IsRememberMe
        {
            get => _isRememberMe;
            set
            {
                _isRememberMe = value;
                RaisePropertyChanged(() => IsRememberMe);
            }
        }

        /// <summary>
        /// True while the password entry masks its text; the setter also raises IsPasswordText, so
        /// true shows "Show password" and false shows "Hide password".
        /// </summary>
        private bool _isPassword = true;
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
        public string IsPasswordText => IsPassword ? "Show password" : "Hide password";

        #endregion

        #region | Commands |

        /// <summary>
        /// Login is wrapped in an async lambda because it returns a Task, while the other handlers
        /// are plain or async void methods.
        /// </summary>
        public ICommand BackCommand => new Command(Back);
        public ICommand LoginCommand => new Command(async () => await Login());
        public ICommand ForgotPasswordCommand => new Command(ForgotPassword);
        public ICommand ShowPasswordCommand => new Command(ShowPassword);

        #endregion

        #region | Constructor |

        public LoginPageViewModel(INavigationService navigationService,
                                  IStorageService storageService,
                                  IDialogService dialogService,
                                  IAccountService accountService,
                                  IRegionService regionService
        ) : base()
        {
            _dialogService = dialogService;
            _storageService = storageService;
            _navigationService = navigationService;
            _accountService = accountService;
            _regionService = regionService;


            // Validators must be attached before ValidationPassed calls Validate on either field.
            AddValidationRules();

            // Replaces the field's default of true with the persisted setting.
            IsRememberMe = _storageService.AutoLogin;
        }

        #endregion

        public override async Task OnAppearing()
        {
            // Prefills the username from storage each time the page appears; when nothing is
            // stored, the field keeps whatever was typed.
            if (!string.IsNullOrEmpty(_storageService.Username))
            {
                Username.Value = _storageService.Username;
            }
            await base.OnAppearing();
        }

        public override Task Init(object parameter)
        {
            // When a parameter is given it must be a boxed bool; any other type makes the cast
            // throw InvalidCastException.
            if (parameter != null)
            {
                BackButtonVisible = (bool)parameter;
            }
            return base.Init(parameter);
        }

        #region | Private Methods |

        /// <summary>
        /// Add validation rules
        /// </summary>
        private void AddValidationRules()
        {
            Username.Validator = InlineValidationHelper.UsernameValidator;
            
            Password.Validator = InlineValidationHelper.CurrentPasswordValidator;
        }

        /// <summary>
        /// Back command
        /// </summary>
        private async void Back()
        {
            await _navigationService.ClosePageAsync(false);
        }

        /// <summary>
        /// Returns True if Username and Password validation passes
        /// </summary>
        /// <returns></returns>
        private bool ValidationPassed()
        {
            // Both fields are validated before the results are combined, so each field shows its
            // own errors instead of stopping at the first failure.
            Username.Validate();
            Password.Validate();

            return Username.IsValid && Password.IsValid;
        }

        /// <summary>
        /// Login command
        /// </summary>
        private async Task Login()
        {
            if (ValidationPassed())
            {
                // The push token is read through a new Services.StorageService
                // instance, not the injected service, under AppSettings.FirebaseTokenName with a
                // null default.
                var storageService = new Services.StorageService();
                var installId = storageService.Get(AppSettings.FirebaseTokenName, null);

                // Without a token no login request is made; the dialog's answer is not used and
                // the method returns.
                if (string.IsNullOrWhiteSpace(installId))
                {
                    await _dialogService.Confirm("Install Id is null", 
                        Resources.StringResources.Retry, Resources.StringResources.Cancel);
                    return;
                }

                // The loading indicator stays up through the host lookup and the login call, and
                // is hidden right after the login response.
                _dialogService.ShowLoading();
                // App.Current.Properties caches the API host per username, so the region service
                // is called only the first time a username is seen; later logins set
                // AppSettings.ApiHost straight from the cached value.
                if (!App.Current.Properties.TryGetValue(Username.Value, out var currentUrl))
                {
                    var userRegion = await _regionService.GetUserRegion(Username.Value);

                    // Only a complete, successful response is cached and applied; otherwise
                    // nothing is stored, the login below goes to whatever host AppSettings already
                    // holds, and the lookup runs again on the next attempt.
                    if (userRegion != null && userRegion.IsSuccessful && userRegion.Data != null && userRegion.Data.Result != null)
                    {
                        App.Current.Properties.Add(Username.Value, userRegion.Data.Result.url);
                        AppSettings.ApiHost(userRegion.Data.Result.url);
                    }
                }
                else
                {
                    AppSettings.ApiHost(currentUrl as string);
                }

                // The push token travels with the username and password in the token request.
                var response = await _accountService.Login(new TokenBM(Username.Value, Password.Value, installId.ToString()));
                _dialogService.HideLoading();

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        // Clearing the saved menu makes the side menu fall back to its default
                        // entry after this login.
                        _storageService.CurrentMenu = string.Empty;
                        // Tokens, the remember flag and the user type are stored before the
                        // elements request and the push restart that follow.
                        _storageService.Login(Username.Value, IsRememberMe,
                            response.Data.Result.AccessToken,
                            response.Data.Result.RefreshToken,
                            response.Data.Result.UserType);

                        var getElements = await _accountService.UserElements();
                        if (getElements.IsSuccessful)
                        {
                            if (getElements.Data.Succeed)
                            {
                                // The side menu's ElementAccess checks read these stored elements
                                // when a page is opened.
                                _storageService.UserElements = getElements.Data.Result;

                                // Stop then Start restarts push handling now that the new session
                                // is stored.
                                PushHandler.Stop();
                                PushHandler.Start();

                                // A saved PIN sends the user to PIN entry; without one they must
                                // create a PIN first.
                                if (!string.IsNullOrWhiteSpace(_storageService.UserPin))
                                {
                                    await _navigationService.ShowPageAsync(typeof(PinCodePageViewModel), false);
                                }
                                else
                                {
                                    await _navigationService.ShowPageAsync(typeof(CreatePinCodePageViewModel), false);
                                }
                            }
                            else
                            {
                                // A refused elements request undoes the stored session too.
                                _storageService.Logout();
                                if (getElements.Data.Errors?.Count > 0)
                                    await _dialogService.OkAlert(getElements.Data.Errors[0]);
                            }
                        }
                        else
                        {
                            // When the elements request fails in transport, the stored session is
                            // undone so no half-finished login remains.
                            _storageService.Logout();
                            _dialogService.Toast(Resources.StringResources.ErrorMessage_UserElements);
                        }

                    }
                    else if (response.Data.Errors?.Count > 0)
                    {
                        // A rejected sign-in puts the server's first error on the Password field
                        // by replacing its errors and marking it invalid.
                        Password.Errors = new List<string> { response.Data.Errors[0] };
                        Password.IsValid = false;
                    }
                }
                else
                {
                    // The pinning flag decides how a transport failure is reported. When set, it
                    // is treated as offline and a retry is offered that re-runs Login from
                    // validation and host lookup. Otherwise a certificate-pinning toast is shown.
                    if (AppSettings.IsCertificatePinned)
                    {
                        if (await _dialogService.Confirm(Resources.StringResources.ErrorMessage_Offline, Resources.StringResources.Retry, 
                            Resources.StringResources.Cancel))
                        {
                            await Login();
                        }
                    }
                    else
                    {
                        _dialogService.Toast(Resources.StringResources.CertificatePinError);
                    }
                }
            }
        }

        /// <summary>
        /// Forgot password command
        /// </summary>
        private async void ForgotPassword() => await _navigationService.ShowPopupAsync<Popups.ForgotPasswordPopupViewModel>();

        /// <summary>
        /// Show password command
        /// </summary>
        private void ShowPassword() => IsPassword = !IsPassword;

        #endregion


    }
}
