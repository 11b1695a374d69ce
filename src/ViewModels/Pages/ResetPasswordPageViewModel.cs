/*
 * Runs the reset-password screen: it takes a reset token from navigation, loads the server's
 * password policy to build field validators, and submits the new password with that token. The
 * constructor clears the stored session and starts the policy request. Init must then supply the
 * token before the command is used. On submit, ResetCommand validates Password and then
 * ConfirmPassword, with ErrorText showing the first failure. It then sends a ResetPasswordBM and,
 * on success, alerts and navigates to the explore screen.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Customs;
using ZalvoNia.Extensions;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ResetPasswordPage))]
    public class ResetPasswordPageViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        private readonly IDialogService _dialogService;
        private readonly IAccountService _accountService;

        /// <summary>
        /// Holds the message of the last field that failed validation, or an empty string when the
        /// last field checked was valid.
        /// </summary>
        private string _errorText;
        public string ErrorText
        {
            get { return _errorText; }
            set
            {
                _errorText = value;
                RaisePropertyChanged(() => ErrorText);
            }
        }

        private ValidatableObject<string> _password = new ValidatableObject<string>();
        public ValidatableObject<string> Password
        {
            get { return _password; }
            set
            {
                _password = value;
                RaisePropertyChanged(() => Password);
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
        /// The expression body builds a new Command on every read of the property, and each one
        /// runs ResetCommand.
        /// </summary>
        public ICommand ResetPasswordCommand => new Command(async () => await ResetCommand());
        /// <summary>
        /// Assigned in Init from the navigation parameter and sent unchanged as ResetToken.
        /// </summary>
        private string _resetPasswordToken;

        public ResetPasswordPageViewModel(INavigationService navigationService,
                                          IDialogService dialogService,
                                          IStorageService storageService,
                                          IAccountService accountService)
        {

            _navigationService = navigationService;
            _storageService = storageService;
            _dialogService = dialogService;
            _accountService = accountService;

            // Clears the stored session as soon as the page model is built.
            _storageService.Logout();
            // The returned Task is not awaited, so the constructor finishes while the policy
            // request is still running, and the validators are attached only when it completes.
            AddValidationRules();
        }

        public override Task Init(object parameter)
        {
            // The cast throws InvalidCastException for a non-string parameter, while null passes
            // through as a null token.
            _resetPasswordToken = (string)parameter;
            return base.Init(parameter);
        }

        private async Task AddValidationRules()
        {
            var response = await _accountService.UserPasswordPolicy();
            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    var passwordPolicy = response.Data.Result;
                    Password.Validator = InlineValidationHelper.NewPasswordValidator(passwordPolicy);
                    // The confirm validator also receives the Password field itself, not a copy of
                    // its current value.
                    ConfirmPassword.Validator = InlineValidationHelper.NewPasswordValidator(passwordPolicy, Password);
                }
                else if (response.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
            {
                await AddValidationRules();
            }
        }

        private void ValidateField(ValidatableObject<string> field)
        {
            field.Validate();
            if (field.IsInvalid)
            {
                ErrorText = field.Error;
            }
            else
            {
                // Clears any earlier message so a corrected field doesn't keep showing a stale
                // error.
                ErrorText = "";
            }
        }

        private bool ValidationPassed()
        {
            ValidateField(Password);
            if (Password.IsValid)
            {
                // ConfirmPassword is checked only after Password passes, so ErrorText always
                // reflects the first failing field in that order.
                ValidateField(ConfirmPassword);
                if (ConfirmPassword.IsValid) return true;
            }
            return false;
        }

        private async Task ResetCommand()
        {
            if (ValidationPassed())
            {
                _dialogService.ShowLoading();
                var response = await _accountService.ResetPassword(GetCompletedModel());
                _dialogService.HideLoading();

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        await _dialogService.OkAlert(StringResources.PasswordChangedOK);
                        // The reset is done, so the app leaves this page for the explore screen.
                        await _navigationService.ShowPageAsync(typeof(ExploreScreenPageViewModel), false);
                    }
                    else if (response.Data.Errors?.Count > 0)
                    {
                        await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    // The retry re-runs validation and rebuilds the request from the current field
                    // values.
                    await ResetCommand();
                }
            }
        }

        private ResetPasswordBM GetCompletedModel()
        {
            return new ResetPasswordBM()
            {
                ResetToken = _resetPasswordToken,
                NewPassword = Password.Value,
                ConfirmPassword = ConfirmPassword.Value
            };
        }
    }
}
