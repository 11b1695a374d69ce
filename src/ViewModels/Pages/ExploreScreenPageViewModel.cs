/*
 * Drives an entry screen with three paths: login, registration, and an explore path that loads the
 * user's element permissions and then opens the threat alert page. Every path calls
 * AppSettings.SetDefaultHost before it navigates. Explore shows a loading indicator around the
 * account call. When the request does not connect, Explore asks whether to retry and, if the user
 * agrees, calls itself again.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ZalvoNia.Attributes;
using ZalvoNia.Constants;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(ExploreScreenPage))]
    public class ExploreScreenPageViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;
        private readonly IAccountService _accountService;

        /// <summary>
        /// Each read of these properties builds a new Command. Login and Register are async void to
        /// fit Command's Action delegate, while Explore returns a Task so that its retry can await
        /// itself.
        /// </summary>
        public ICommand LoginCommand => new Command(Login);
        public ICommand RegisterCommand => new Command(Register);
        public ICommand ExploreCommand => new Command(async () => await Explore());

        public ExploreScreenPageViewModel(INavigationService navigationService,
            IStorageService storageService,
            IDialogService dialogService,
            IAccountService accountService)
        {
            _navigationService = navigationService;
            _dialogService = dialogService;
            _storageService = storageService;
            _accountService = accountService;
        }

        private async void Login()
        {
            AppSettings.SetDefaultHost();
            await _navigationService.ShowPageWithDataAsync<LoginPageViewModel>(true);
        }

        private async void Register()
        {
            AppSettings.SetDefaultHost();
            await _navigationService.ShowPageAsync<RegisterProfilePageViewModel>();
        }

        private async Task Explore()
        {
            AppSettings.SetDefaultHost();
            _dialogService.ShowLoading();
            var response = await _accountService.UserElements();
            _dialogService.HideLoading();
            // IsSuccessful is the connectivity check and Succeed is the server's own result, so a
            // connected call can still come back as a failure with errors.
            if (response.IsSuccessful)
            {
                if (response.Data.Succeed)
                {
                    // The elements and the menu key are written to storage before navigating, so
                    // they are already there when the threat alert page is shown.
                    _storageService.UserElements = response.Data.Result;
                    _storageService.CurrentMenu = "ColorStateOfThreatAlert";
                    await _navigationService.ShowPageAsync(typeof(ThreatAlertPageViewModel), true);
                }
                else if(response.Data.Errors?.Count > 0)
                {
                    await _dialogService.OkAlert(response.Data.Errors[0]);
                }
            }
            else
            {
                // Each accepted retry repeats the whole call, including the loading indicator.
                // Cancel ends the flow without navigating.
                if(await _dialogService.Confirm(StringResources.ErrorMessage_Offline, StringResources.Retry, StringResources.Cancel))
                {
                    await Explore();
                }
            }
        }
    }
}
