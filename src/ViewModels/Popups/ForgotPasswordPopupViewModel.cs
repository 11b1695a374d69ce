/*
 * Forgot-password popup: it validates the typed username, points the API at that user's regional
 * host, then asks the account service to start a password reset. The host is looked up once per
 * username through the region service and cached in Application.Current.Properties, so later
 * requests for the same name skip the lookup. Results come back as alerts, and a failed call
 * offers a retry that repeats the whole request.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Popups;

namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(ForgotPasswordPopup))]
    public class ForgotPasswordPopupViewModel : BasePopupViewModel
    {
        readonly IStorageService _storageService;
        readonly IAccountService _accountService;
        readonly IRegionService _regionService;

        ValidatableObject<string> _username = new ValidatableObject<string>();

        public ForgotPasswordPopupViewModel(INavigationService navigationService,
                                            IStorageService storageService,
                                            IDialogService dialogService,
                                            IAccountService accountService,
                                            IRegionService regionService) : base(navigationService, dialogService)
        {
            _storageService = storageService;
            _accountService = accountService;
            _regionService = regionService;

            // Attaches the username validator so Validate in SendResetRequest has a rule to check.
            AddValidationRules();
        }

        public ValidatableObject<string> Username
        {
            get => _username;
            set
            {
                _username = value;
                RaisePropertyChanged(() => Username);
            }
        }
        #region commands
        public ICommand ClosePopupCommand => new Command(async () => await ClosePopup());
        /// <summary>
        /// Bound command that sends the reset request.
        /// </summary>
        public ICommand AssignCommand => new Command(async () => await SendResetRequest());
        #endregion

        void AddValidationRules()
        {
            Username.Validator = InlineValidationHelper.UsernameValidator;
        }

        async Task SendResetRequest()
        {
            // An invalid username ends the method with no request and no loading indicator; the
            // validation result stays on Username for the view.
            Username.Validate();

            if (Username.IsValid)
            {
                _dialogService.ShowLoading();

                // Any exception during the host lookup is swallowed, and the reset request below
                // still goes out to whatever host is set.
                try
                {
                    // The cache key is the username exactly as typed and the value is the host
                    // url, so different spellings of the same user trigger separate lookups.
                    if (!Application.Current.Properties.TryGetValue(Username.Value, out object customerHost))
                    {
                        RefitResponse<ZalvoNiaResponse<RegionApiModel>> regionResponse = await _regionService.GetUserRegion(Username.Value);

                        // The host is cached and applied only when every layer of the response is
                        // present; otherwise the current ApiHost stays as it was.
                        if (regionResponse != null
                                                && regionResponse.IsSuccessful
                                                && regionResponse.Data != null
                                                && regionResponse.Data.Result != null)
                        {
                            Application.Current.Properties.Add(Username.Value, regionResponse.Data.Result.url);
                            AppSettings.ApiHost(regionResponse.Data.Result.url);
                        }
                    }
                    else
                    {
                        AppSettings.ApiHost(customerHost as string);
                    }
                }
                catch (Exception)
                {
                }

                // Runs even when the region lookup failed, using the host already configured.
                RefitResponse<ZalvoNiaResponse<object>> response = await _accountService.AddResetRequest(Username.Value);

                _dialogService.HideLoading();

                if (response.IsSuccessful)
                {
                    if (response.Data.Succeed)
                    {
                        await _dialogService.OkAlert(StringResources.ForgotPasswordComplete);
                        // ClosePopup also cancels any pending auto-close timer from the base
                        // class.
                        await ClosePopup();
                    }
                    else
                    {
                        // A server refusal shows just the first error, and nothing if the list is
                        // null or empty.
                        if (response.Data.Errors?.Count > 0)
                            await _dialogService.OkAlert(response.Data.Errors[0]);
                    }
                }
                else
                {
                    // Only a transport failure offers a retry. Accepting calls the method again
                    // from validation, showing loading once more and skipping the lookup if the
                    // host was cached.
                    if (await _dialogService.Confirm(StringResources.ErrorMessage_Offline,
                                                     StringResources.Retry,
                                                     StringResources.Cancel))
                    {
                        await SendResetRequest();
                    }
                }
            }
        }
    }
}
