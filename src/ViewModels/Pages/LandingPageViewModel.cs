/*
 * Backs the landing page, whose single command takes the user on to the login page.
 */
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Attributes;
using ZalvoNia.Pages;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(LandingPage))]
    public class LandingPageViewModel : BasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly IStorageService _storageService;

        private readonly INavigationService _navigationService;

        public LandingPageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _storageService = storageService;
            _navigationService = navigationService;
        }

        #region Commands
        /// <summary>
        /// Returns a new Command bound to ProceedToLogin on each read.
        /// </summary>
        public ICommand ValidateUsernameCommand
        {
            get
            {
                return new Command(ProceedToLogin);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Async void because Command takes a void-returning action. The navigation is awaited
        /// inside, but callers cannot await it or catch its exceptions.
        /// </summary>
        private async void ProceedToLogin()
        {
            await _navigationService.ShowPageAsync<LoginPageViewModel>(true);
        }
        #endregion
    }
}
