/*
 * Popup view model that keeps navigation, storage and dialog services and two validatable string
 * holders, one for a new value and one for its confirmation. Its only method opens a popup of this
 * same view model type through the navigation service.
 */
using Xamarin.Forms;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Attributes;
using ZalvoNia.View.Popups;
using ZalvoNia.ViewModels.Pages;
using ZalvoNia.Customs;
using ZalvoNia.Resources;


namespace ZalvoNia.ViewModels.Popups
{
    [Page(typeof(ConfirmPinPopup))]
    public class ConfirmPinPopupViewModel : BasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        ValidatableObject<string> _newPassword = new ValidatableObject<string>();
        ValidatableObject<string> _confirmPassword = new ValidatableObject<string>();
        public ConfirmPinPopupViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;

        }
        /// <summary>
        /// Being async void, it cannot be awaited, and an exception from ShowPopupAsync is not
        /// returned to the caller.
        /// </summary>
        private async void HandleLogin()
        {
            await _navigationService.ShowPopupAsync<ConfirmPinPopupViewModel>();
        }
    }
}
