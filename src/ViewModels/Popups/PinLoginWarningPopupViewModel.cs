/*
 * Popup view model that shows a fixed message after a failed pin check and closes itself through
 * the navigation service. Of the three services its constructor takes, only navigation is kept.
 */
using System.Windows.Input;
using Xamarin.Forms;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Attributes;
using ZalvoNia.View.Popups;
using ZalvoNia.ViewModels.Pages;


namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(PinLoginWarningPopup))]
    public class PinLoginWarningPopupViewModel : BasePageViewModel
    {
        private readonly INavigationService _navigationService;
        public PinLoginWarningPopupViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _navigationService = navigationService;
        }

        public ICommand ClosePopupCommand => new Command(ClosePopup);

        /// <summary>
        /// Closes with false; being async void, the command does not wait for the close to finish.
        /// </summary>
        private async void ClosePopup()
        {
            await _navigationService.ClosePopupAsync(false);
        }

        public string WarningMessage
        {
            get
            {
                // The text is constant, so the property never needs a change notification.
                return "Your pin could not be verified. \n Please try again or use a different way to log in.";
            }
        }
    }
}
