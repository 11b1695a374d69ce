/*
 * Collects a four-digit PIN. PinCommand appends digits up to four, DeleteCommand removes the last
 * one, and SubmitCommand stores a complete PIN, sets the app's auth flags and goes to
 * ISREPageViewModel; an incomplete PIN is cleared and a toast is shown. The PinCode setter keeps
 * PositionPin equal to the PIN length for the view. Init expects a bool parameter, which sets
 * HasNavBar.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Resources;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(CreatePinCodePage))]
    class CreatePinCodePageViewModel : RegisterScreenBasePageViewModel
    {
        private readonly IDialogService _dialogService;
        private readonly INavigationService _navigationService;
        private readonly IStorageService _storageService;

        private const string _activePinDrawable = "JoinBtn.png";
        private const string _deactivatedPinDrawable = "NavbarMain.png";

		private bool _hasNavBar = false;
		/// <summary>
		/// Always false on this page.
		/// </summary>
		public bool IsPinCodeLogin
		{
			get { return false; }
		}

		public string PositionOneImageSource
        {
            get { return _positionOneImageSource; }
            set { _positionOneImageSource = value; OnPropertyChanged("PositionOneImageSource"); }
        }
        public string PositionTwoImageSource
        {
            get { return _positionTwoImageSource; }
            set { _positionTwoImageSource = value; OnPropertyChanged("PositionTwoImageSource"); }
        }
        public string PositionThreeImageSource
        {
            get { return _positionThreeImageSource; }
            set { _positionThreeImageSource = value; OnPropertyChanged("PositionThreeImageSource"); }
        }
        public string PositionFourImageSource
        {
            get { return _positionFourImageSource; }
            set { _positionFourImageSource = value; OnPropertyChanged("PositionFourImageSource"); }
        }

        /// <summary>
        /// Every position starts with the deactivated drawable.
        /// </summary>
        private string _positionOneImageSource = _deactivatedPinDrawable;
        private string _positionTwoImageSource = _deactivatedPinDrawable;
        private string _positionThreeImageSource = _deactivatedPinDrawable;
        private string _positionFourImageSource = _deactivatedPinDrawable;

        private string _pinCode = string.Empty;

        private int _positionPin = 0;

        public ICommand SubmitCommand => new Command(HandleLogin);
        public ICommand PinCommand => new Command<string>(PinHandler);
        public ICommand DeleteCommand => new Command(RemoveLastPin);
        
        public string PinCode
        {
            get { return _pinCode; }
            set
            {
                _pinCode = value;
                OnPropertyChanged("PinCode");
                // Keeps PositionPin equal to the PIN length, so "12" gives 2 and an empty PIN
                // gives 0.
                PositionPin = _pinCode.Length;
            }
        }

        public int PositionPin
        {
            get { return _positionPin; }
            set
            {
                _positionPin = value;
                RaisePropertyChanged(() => PositionPin);
            }
        }
		public bool HasNavBar
		{
			get { return _hasNavBar; }
			set { _hasNavBar = value; OnPropertyChanged("HasNavBar"); }
		}



		public CreatePinCodePageViewModel(INavigationService navigationService, IStorageService storageService, IDialogService dialogService)
        {
            _dialogService = dialogService;
            _navigationService = navigationService;
            _storageService = storageService;
		}

		

		async void HandleLogin()
        {
            // Only a PIN of exactly four characters is accepted; shorter input is cleared.
            if (_pinCode.Length == 4)
            {
                _storageService.UserPin = _pinCode;
                // The static App flags are set before navigating, so the next page sees the user
                // as confirmed.
                App.IsAuthConfirmed = true;
                App.IsFromStart = false;
                await _navigationService.ShowPageAsync(typeof(ISREPageViewModel), true);
            }
            else
            {
                PinCode = string.Empty;
                _dialogService.Toast(StringResources.ErrorMessage_PinIncomplete);
            }
        }

        void RemoveLastPin()
        {
            string pinString = _pinCode;
            // Does nothing on an empty PIN; otherwise "12" becomes "1" and PositionPin becomes 1.
            if (pinString.Length > 0)
                PinCode = pinString.Remove(pinString.Length - 1);
        }

        void PinHandler(string stringNumber)
        {
            // Lengths 0 to 3 accept one more digit, so "123" plus "4" gives "1234", and a fifth
            // tap is ignored.
            if (_pinCode.Length <= 3)
            {
                PinCode = _pinCode + stringNumber;
            }
        }

		public override Task Init(object parameter)
		{
            // The parameter must be a boxed bool. A null parameter throws NullReferenceException,
            // and any other type throws InvalidCastException.
            HasNavBar = (bool)parameter;
			return base.Init(parameter);
		}
	}

    
}
