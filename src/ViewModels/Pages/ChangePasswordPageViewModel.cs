/*
 * Handles the password change form. The three fields get validators once the server's password
 * policy arrives, and ChangePasswordCommand validates all three before posting the change. After a
 * successful change it logs in again with the new password and stores the fresh tokens. If that
 * login fails, the user is logged out and sent to the explore screen; if the change itself fails,
 * only a toast is shown.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Customs;
using ZalvoNia.Services;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using System.Windows.Input;
using Xamarin.Forms;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ChangePasswordPage))]
    public class ChangePasswordPageViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        private readonly IDialogService _dialogService;
        private readonly IAccountService _accountService;

        private ValidatableObject<string> _currentPassword = new ValidatableObject<string>();
        public ValidatableObject<string> CurrentPassword
        {
            get { return _currentPassword; }
            set
            {
                _currentPassword = value;
                RaisePropertyChanged(() => CurrentPassword);
            }
        }
        private ValidatableObject<string> _newPassword = new ValidatableObject<string>();
        public ValidatableObject<string> NewPassword
        {
            get { return _newPassword; }
            set
            {
                _newPassword = value;
                RaisePropertyChanged(() => NewPassword);
            }
        }

        private ValidatableObject<string> _confirmPassword = new ValidatableObject<string>();
        public ValidatableObject<string> ConfirmPassword
        {
            get { return _confirmPassword; }
            set
            {
                _confirmPassword = value;
                RaisePropertyChanged(() => ConfirmPassword);
            }
        }

        /// <summary>
        /// A new Command object is created each time the property is read.
        /// </summary>
        public ICommand ChangePasswordCommand => new Command(ChangePassword);


        public ChangePasswordPageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService, IAccountService accountService)
        {
            _navigationService = navigationService;
            _storageService = storageService;
            _dialogService = dialogService;
            _accountService = accountService;

            AddValidationRules();
        }

        void AddValidationRules()
        {
            AddValidationRulesVM();
        }


        /// <summary>
        /// Called from the constructor without being awaited, so the validators arrive only after
        /// the policy response. None are assigned when that request fails.
        /// </summary>
        async void AddValidationRulesVM()
        {

            RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>> response = await _accountService.UserPasswordPolicy();

            if (response.IsSuccessful)
            {
                PasswordPolicyApiModel policy = response.Data.Result;

                CurrentPassword.Validator = InlineValidationHelper.CurrentPasswordValidator;
                NewPassword.Validator     = InlineValidationHelper.NewPasswordValidator(policy);
                // ConfirmPassword uses the same policy and also receives the NewPassword object,
                // so its check depends on the new password field too.
                ConfirmPassword.Validator   = InlineValidationHelper.NewPasswordValidator(policy, NewPassword);
            }



        }




        /// <summary>
        /// All three Validate calls run before the results are combined, so every field shows its
        /// own state instead of stopping at the first invalid one.
        /// </summary>
        bool ValidationPassed()
        {
            CurrentPassword.Validate();
            NewPassword.Validate();
            ConfirmPassword.Validate();

            return CurrentPassword.IsValid && NewPassword.IsValid && ConfirmPassword.IsValid;
        }

        async void ChangePassword()
        {
            // Nothing is sent unless all three fields are valid.
            if (ValidationPassed())
            {
                _dialogService.ShowLoading();
                RefitResponse<ZalvoNiaResponse<object>> response = await _accountService.ChangePassword(new ChangePasswordBM()
                {
                    OldPassword = CurrentPassword.Value,
                    NewPassword = NewPassword.Value,
                    ConfirmPassword = ConfirmPassword.Value,
                });
                _dialogService.HideLoading();


                if (response.IsSuccessful)
                {
                    // The Firebase token is read from a new StorageService instance, with null as
                    // the default when it is absent, and is passed along with the new credentials.
                    StorageService storage = new StorageService();
                    string token = storage.Get(AppSettings.FirebaseTokenName , null);
                    _dialogService.ShowLoading();
                    // Logs in again with the stored username and the new password to get new
                    // access and refresh tokens.
                    RefitResponse<ZalvoNiaResponse<TokenApiModel>> tokenResponse = await _accountService.Login(new TokenBM(_storageService.Username, NewPassword.Value, token));// change passwords means that update token also;

                    _dialogService.HideLoading();

                    if (tokenResponse.IsSuccessful)
                    {
                        // Keeps the username and the auto-login setting, and replaces the tokens
                        // and the user type with those from the new login.
                        _storageService.Login(_storageService.Username, _storageService.AutoLogin, tokenResponse.Data.Result.AccessToken, tokenResponse.Data.Result.RefreshToken, tokenResponse.Data.Result.UserType);

                        await _navigationService.ClosePageAsync(false);
                    }
                    else
                    {
                        // If the new login fails, the session is cleared and the app returns to
                        // the explore screen.
                        _storageService.Logout();
                        await _navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);
                    }
                }
                else
                {
                    // A transport failure of the change request shows only this toast and offers
                    // no retry.
                    _dialogService.Toast(StringResources.ErrorMessage_ChangePassword);
                }
            }
        }
    }
}
