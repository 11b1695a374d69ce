/*
 * Collects a four-digit PIN during onboarding. PinCommand appends digits up to four and
 * DeleteCommand removes the last one; every change to PinCode recomputes PositionPin, so the page
 * can show how many digits are filled. Submit stores the PIN through the storage service and
 * navigates on only with exactly four digits, otherwise it clears the entry and shows a toast.
 * Init expects a bool parameter that sets HasNavBar.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(RegisterPinCodePage))]
    public class RegisterPinCodePageViewModel : RegisterScreenBasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;
        /// <summary>
        /// Every position image source starts with the deactivated image.
        /// </summary>
        private const string _activePinDrawable = "JoinBtn.png";
        private const string _deactivatedPinDrawable = "NavbarMain.png";

        /// <summary>
        /// Always false.
        /// </summary>
        public bool IsPinCodeLogin
        {
            get
            {
                return false;
            }
        }
        public RegisterPinCodePageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
        }

        public override Task Init(object parameter)
        {
            // Direct cast: a null or non-bool parameter throws InvalidCastException before the
            // base Init runs.
            HasNavBar = (bool)parameter;
            return base.Init(parameter);
        }

        private string _positionOneImageSource = _deactivatedPinDrawable;

        public string PositionOneImageSource
        { get => _positionOneImageSource; set { _positionOneImageSource = value; OnPropertyChanged(nameof(PositionOneImageSource)); } }

        private string _positionTwoImageSource = _deactivatedPinDrawable;

        public string PositionTwoImageSource
        { get => _positionTwoImageSource; set { _positionTwoImageSource = value; OnPropertyChanged(nameof(PositionTwoImageSource)); } }

        private string _positionThreeImageSource = _deactivatedPinDrawable;

        public string PositionThreeImageSource
        { get => _positionThreeImageSource; set { _positionThreeImageSource = value; OnPropertyChanged(nameof(PositionThreeImageSource)); } }

        private string _positionFourImageSource = _deactivatedPinDrawable;

        public string PositionFourImageSource
        { get => _positionFourImageSource; set { _positionFourImageSource = value; OnPropertyChanged(nameof(PositionFourImageSource)); } }

        string _pinCode = string.Empty;
        public string PinCode
        {
            get => _pinCode;
            set
            {
                _pinCode = value;
                OnPropertyChanged(nameof(PinCode));

                // Derived from the length, e.g. "12" gives 2 and clearing gives 0.
                PositionPin = _pinCode.Length;
            }
        }

        int _positionPin = 0;
        public int PositionPin
        {
            get { return _positionPin; }
            set { _positionPin = value; this.RaisePropertyChanged(() => PositionPin); }
        }

        bool _hasNavBar;
        public bool HasNavBar { get => _hasNavBar; set { _hasNavBar = value; OnPropertyChanged(nameof(HasNavBar)); } }

        public ICommand SubmitCommand => new Command(HandleLogin);

        public ICommand PinCommand => new Command<string>(PinHandler);

        public ICommand DeleteCommand => new Command(RemoveLastPin);

        public ICommand SkipThisStepCommand => new Command(HandleSkipStepCommand);

        private async void HandleLogin()
        {
            // PinHandler caps the length at four, so a shorter PIN is the only other case.
            if (_pinCode.Length == 4)
            {
                _storageService.UserPin = _pinCode;
                await handleNavigation(4);
            }
            else
            {
                // Clearing also resets PositionPin to 0, so the user starts over after an
                // incomplete submit.
                PinCode = string.Empty;
                _dialogService.Toast(StringResources.ErrorMessage_PinIncomplete);
                return;
            }
        }

        private void HandleSkipStepCommand()
        {
            // Not awaited, so the command returns before navigation completes, and no PIN is
            // stored.
            _navigationService.ShowPageAsync(typeof(RegisterFingerprintPageViewModel), false);
        }

        private void RemoveLastPin()
        {
            var value = _pinCode;
            // Deleting on an empty PIN does nothing.
            if (value.Length > 0)
            {
                PinCode = value.Remove(value.Length - 1);
            }
        }

        private void PinHandler(string stringNumber)
        {
            // A length of three still accepts one more: "123" plus "4" gives "1234", and further
            // taps are ignored. The argument is appended as given, without a check that it is one
            // digit.
            if (_pinCode.Length <= 3)
            {
                PinCode = _pinCode + stringNumber;
            }
        }
    }
}
