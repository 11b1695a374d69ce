/*
 * Runs the credentials step of registration: email, password and confirmation fields, a show/hide
 * toggle, and a consent flag that gates the register action and styles its button. Validators are
 * attached only after the password policy has been fetched from IAccountService. Both password
 * rules are built from that policy, and the confirmation rule also takes the Password field.
 * Register needs IsGDPR to be true, then validates email, password and confirmation in that order
 * and writes the credentials into the model captured from MasterRegisterBM at construction. On
 * success it stores the username, resets MasterRegisterBM and awaits handleNavigation(3). If the
 * request fails, it offers a retry that calls Register again.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using FluentValidation;
using Plugin.InputKit.Shared.Controls;
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(RegisterScreenPage))]
    public class RegisterScreenPageViewModel : RegisterScreenBasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly IAccountService _accountService;

        /// <summary>
        /// The fields are created up front so AddValidationRules can assign Validator to them.
        /// Replacing one through its setter drops any validator already attached.
        /// </summary>
        private ValidatableObject<string> _emailAddress = new ValidatableObject<string>();
        public ValidatableObject<string> EmailAddress {
            get
            {
                return _emailAddress;
            }
            set
            {
                _emailAddress = value;
                this.RaisePropertyChanged(() => EmailAddress);
            }
        }

        private ValidatableObject<string> _password = new ValidatableObject<string>();
        public ValidatableObject<string> Password {
            get
            {
                return _password;
            }
            set
            {
                _password = value;
                this.RaisePropertyChanged(() => Password);
            }
        }

        private ValidatableObject<string> _confirmPassword = new ValidatableObject<string>();
        public ValidatableObject<string> ConfirmPassword
        {
            get
            {
                return _confirmPassword;
            }
            set
            {
                _confirmPassword = value;
                this.RaisePropertyChanged(() => ConfirmPassword);
            }
        }

        private bool _emailHasError;
        public bool EmailHasError {
            get => _emailHasError;
            set 
            {
                _emailHasError = value;
                this.RaisePropertyChanged(() => this.EmailHasError);
            }
        }
        
        private bool _passwordHasError;
        public bool PasswordHasError {
            get => _passwordHasError;
            set {
                _passwordHasError = value;
                this.RaisePropertyChanged(() => this.PasswordHasError);
            }
        }

        private bool _confirmPasswordHasError;
        public bool ConfirmPasswordHasError
        {
            get => _confirmPasswordHasError;
            set
            {
                _confirmPasswordHasError = value;
                this.RaisePropertyChanged(() => this.ConfirmPasswordHasError);
            }
        }


        /// <summary>
        /// Starts as true, so IsPasswordText first reads "Show passwords". The setter also raises
        /// IsPasswordText, because that text is computed from this flag and raises no change of its
        /// own.
        /// </summary>
        private bool _isPassword = true;
        public bool IsPassword {
            get
            {
                return _isPassword;
            }
            set
            {
                _isPassword = value;
                this.RaisePropertyChanged(() => IsPassword);
                this.RaisePropertyChanged(() => IsPasswordText);
            }
        }

        public string IsPasswordText {
            get {
                if (IsPassword)
                    return "Show passwords";
                else
                    return "Hide passwords";
            }
        }

        private string _errorText;
        public string ErrorText {
            get => _errorText;
            set {
                _errorText = value; this.RaisePropertyChanged(() => this.ErrorText);
            }
        }

        /// <summary>
        /// The setter also raises ButtonOpacity and ButtonColor, which are computed from this flag.
        /// True gives opacity 1.0 with PaletteColor3, and false gives 0.5 with PaletteColor1.
        /// </summary>
        private bool _isGDPR;
        public bool IsGDPR {
            get => _isGDPR;
            set {
                _isGDPR = value;
                this.RaisePropertyChanged(() => IsGDPR);
                this.RaisePropertyChanged(() => ButtonOpacity);
                this.RaisePropertyChanged(() => ButtonColor);
            }
        }

        public double ButtonOpacity {
            get
            {
                if (IsGDPR)
                    return 1.0;
                else return 0.5;
            }
        }
        
        public Color ButtonColor {
            get
            {
                if (IsGDPR)
                    return AppTheme.PaletteColor3;
                else return AppTheme.PaletteColor1;
            }
        }

        public ICommand BackCommand => new Command(Back);

        public ICommand ShowPasswordCommand => new Command(ShowPassword);

        /// <summary>
        /// The async lambda becomes an async void Action, so the Command starts Register without
        /// awaiting it.
        /// </summary>
        public ICommand RegisterCommand => new Command(async () => await Register());

        public ICommand PrivacyPolicyCommand => new Command(PrivacyPolicy);

        public RegisterScreenPageViewModel(INavigationService navigationService, IDialogService dialogService, IStorageService storageService, IAccountService accountService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _storageService = storageService;
            _accountService = accountService;
            // The model reference is captured once, here. Assigning a different object to
            // MasterRegisterBM later does not change which object GetCompletedAccount fills.
            _accountRegisterModel = MasterRegisterBM;
            // AddValidationRules is async void and is not awaited, so the constructor returns
            // before the policy arrives. Until then, no validator has been assigned to the fields
            // here.
            AddValidationRules();
        }
        private async void AddValidationRules()
        {
            RefitResponse<ZalvoNiaResponse<PasswordPolicyApiModel>> passwordPolicy = await _accountService.UserPasswordPolicy();
            // Validators are set only when the request succeeds and the response reports Succeed.
            // If the service reports failure, only the first listed error is shown.
            if(passwordPolicy.IsSuccessful)
            {
                if(passwordPolicy.Data.Succeed)
                {
                    PasswordPolicyApiModel policy = passwordPolicy.Data.Result;
                    EmailAddress.Validator = InlineValidationHelper.EmailValidator;
                    Password.Validator = InlineValidationHelper.NewPasswordValidator(policy);
                    ConfirmPassword.Validator = InlineValidationHelper.NewPasswordValidator(policy, Password);
                }
                else if(passwordPolicy.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(passwordPolicy.Data.Errors[0]);
                }
            }
        }

        private AccountRegisterBM _accountRegisterModel { get; set; }

        /// <summary>
        /// handleNavigation(1) is queued on the UI thread through BeginInvokeOnMainThread rather
        /// than awaited by the command.
        /// </summary>
        private void Back()
        {
            Device.BeginInvokeOnMainThread(async () => await handleNavigation(1));
        }

        private void ShowPassword()
        {
            IsPassword = !IsPassword;
        }

        /// <summary>
        /// Validates a given field. Set's ErrorText field with Error message.
        /// </summary>
        /// <param name="field">Field to validate.</param>
        private void ValidateField(ValidatableObject<string> field)
        {
            // Validate updates IsInvalid and Error on the field. ErrorText keeps only the message
            // of the last field checked, and it is emptied when that field passes.
            field.Validate();
            if (field.IsInvalid)
            {
                ErrorText = field.Error;
                return;
            }
            ErrorText = "";
        }

        /// <summary>
        /// Fields are checked in email, password, confirmation order, and checking stops at the
        /// first invalid one. For example, a valid email with an invalid password never reaches the
        /// confirmation check, so ErrorText shows the password message.
        /// </summary>
        private bool ValidationPassed()
        {
            ValidateField(EmailAddress);
            if (EmailAddress.IsValid)
            {
                ValidateField(Password);
                if (Password.IsValid)
                {
                    ValidateField(ConfirmPassword);
                    if (ConfirmPassword.IsValid)
                        return true;
                }
            }
            return false;
        }

        private async System.Threading.Tasks.Task Register()
        {
            // IsGDPR is tested first and && short-circuits. With consent off, no validation runs,
            // nothing is sent, and ErrorText is left as it was.
            if(IsGDPR && ValidationPassed())
            {
                // The loading indicator covers only the request itself and is hidden before the
                // result is examined.
                _dialogService.ShowLoading();
                RefitResponse<ZalvoNiaResponse<object>> register = await _accountService.Register(GetCompletedAccount());
                _dialogService.HideLoading();
                // IsSuccessful decides whether Data is read at all. Data.Succeed then chooses
                // between completing registration and showing the first server error.
                if (register.IsSuccessful)
                {
                    if (register.Data.Succeed)
                    {
                        // The email is saved as Username, and then MasterRegisterBM is replaced
                        // with an empty model, so a later registration starts blank.
                        _storageService.Username = EmailAddress.Value;
                        _dialogService.Toast(StringResources.Account_Created);
                        MasterRegisterBM = new AccountRegisterBM();
                        await handleNavigation(3);
                    }
                    else if (register.Data.Errors?.Count > 0)
                    {
                        await _dialogService.OkAlert(register.Data.Errors[0]);
                    }
                }
                else
                {
                    // Choosing Retry calls Register again, which re-checks IsGDPR and revalidates
                    // before sending. Choosing Cancel ends the attempt.
                    if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                    {
                        await Register();
                    }
                }
            }
        }

        /// <summary>
        /// Fills the captured model in place and returns that same object, so whatever it already
        /// holds is sent along with the credentials.
        /// </summary>
        private AccountRegisterBM GetCompletedAccount()
        {
            _accountRegisterModel.ConfirmPassword = ConfirmPassword.Value;
            _accountRegisterModel.Password = Password.Value;
            _accountRegisterModel.Email = EmailAddress.Value;
            return _accountRegisterModel;
        }

        private void PrivacyPolicy()
        {
            // The privacy policy address comes from StringResources, and Device.OpenUri hands it
            // to the platform to open.
            Device.OpenUri(new Uri(StringResources.PrivacyPolicyURL));
        }
    }
}
