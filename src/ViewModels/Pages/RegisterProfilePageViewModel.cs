/*
 * Holds the name, city and country fields of a registration step, each wrapped in a
 * ValidatableObject so that a FluentValidation NotEmpty rule can be attached after construction.
 * The constructor fills the fields from the MasterRegisterBM model held by the base class, then
 * attaches the rules. Next validates first name and then last name, stopping at the first failure
 * and showing its message in ErrorText. On success it replaces MasterRegisterBM with a new model
 * built from the fields and awaits handleNavigation(2). Back clears that model and replaces this
 * page with the explore page.
 */
using ZalvoNia.Attributes;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Services;
using ZalvoNia.StaticData;
using ZalvoNia.View.Pages;
using ZalvoNia.ViewModels.Pages.Base;
using FluentValidation;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace ZalvoNia.ViewModels.Pages
{
    [Page(typeof(RegisterProfilePage))]
    public class RegisterProfilePageViewModel : RegisterScreenBasePageViewModel
    {
        private readonly INavigationService _navigationService;

        /// <summary>
        /// The fields are created up front so the constructor can set Value and Validator on them
        /// directly. Assigning a new object through a setter drops the validator that
        /// AddValidationRules attached to the old one.
        /// </summary>
        private ValidatableObject<string> _firstName = new ValidatableObject<string>();
        public ValidatableObject<string> FirstName { 
            get {
                return _firstName;
            }
            set
            {
                _firstName = value;
                OnPropertyChanged(nameof(FirstName));
            }
        }

        private ValidatableObject<string> _lastName = new ValidatableObject<string>();
        public ValidatableObject<string> LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                _lastName = value;
                OnPropertyChanged(nameof(LastName));
            }
        }

        private ValidatableObject<string> _city = new ValidatableObject<string>();
        public ValidatableObject<string> City
        {
            get
            {
                return _city;
            }
            set
            {
                _city = value;
                OnPropertyChanged(nameof(City));
            }
        }

        private ValidatableObject<string> _country = new ValidatableObject<string>();
        public ValidatableObject<string> Country
        {
            get
            {
                return _country;
            }
            set
            {
                _country= value;
                OnPropertyChanged(nameof(Country));
            }
        }

        private int _preselectedCountryIndex;
        public int PreselectedCountryIndex
        {
            get => _preselectedCountryIndex;
            set
            {
                _preselectedCountryIndex = value;
                OnPropertyChanged(nameof(PreselectedCountryIndex));
            }
        }

        /// <summary>
        /// Calls CountryList.ReturnListOfCountries on every read instead of keeping a collection of
        /// its own.
        /// </summary>
        public ObservableCollection<string> Countries => CountryList.ReturnListOfCountries();

        private string _errorText;
        public string ErrorText {
            get => _errorText;
            set {
                _errorText = value; this.RaisePropertyChanged(() => this.ErrorText);
            }
        }

        /// <summary>
        /// Each read of these properties creates a new Command that wraps the same handler method.
        /// </summary>
        public ICommand BackCommand => new Command(Back);

        public ICommand NextCommand => new Command(Next);

        public RegisterProfilePageViewModel(INavigationService navigationService) : base()
        {
            _navigationService = navigationService;
            // MasterRegisterBM may be null. Only non-blank values are copied, so an empty or
            // whitespace-only stored value leaves that field untouched.
            if(MasterRegisterBM != null)
            {
                if (!string.IsNullOrWhiteSpace(MasterRegisterBM.FirstName))
                {
                    FirstName.Value = MasterRegisterBM.FirstName;
                }
                if (!string.IsNullOrWhiteSpace(MasterRegisterBM.LastName))
                {
                    LastName.Value = MasterRegisterBM.LastName;
                }
                if (!string.IsNullOrWhiteSpace(MasterRegisterBM.City))
                {
                    City.Value = MasterRegisterBM.City;
                }
                if (!string.IsNullOrWhiteSpace(MasterRegisterBM.Country))
                {
                    Country.Value = MasterRegisterBM.Country;
                }
            }
            // Validators are attached after the fields are filled, and nothing is validated until
            // Next calls ValidateField.
            AddValidationRules();
        }

        /// <summary>
        /// Each field gets its own InlineValidator with one NotEmpty rule on Value. WithName sets
        /// the property name used in the generated message, so an empty first name produces a
        /// message that names FirstName.
        /// </summary>
        private void AddValidationRules()
        {
            FirstName.Validator = new InlineValidator<ValidatableObject<string>>
            {
                v => v.RuleFor(x => x.Value).NotEmpty().WithName(nameof(FirstName))
            };
            LastName.Validator = new InlineValidator<ValidatableObject<string>>
            {
                v => v.RuleFor(x => x.Value).NotEmpty().WithName(nameof(LastName))
            };
            City.Validator = new InlineValidator<ValidatableObject<string>>
            {
                v => v.RuleFor(x => x.Value).NotEmpty().WithName(nameof(City))
            };
            Country.Validator = new InlineValidator<ValidatableObject<string>>
            {
                v => v.RuleFor(x => x.Value).NotEmpty().WithName(nameof(Country))
            };
        }

        /// <summary>
        /// The base model is replaced with an empty one before leaving, so values typed here are
        /// not offered again. The current page is closed first, and then the explore page is shown.
        /// </summary>
        private async void Back()
        {
            MasterRegisterBM = new Models.AccountRegisterBM();
            await _navigationService.ClosePageAsync(false);
            await _navigationService.ShowPageAsync<ExploreScreenPageViewModel>(true);
        }

        /// <summary>
        /// Validates a given field. Set's ErrorText field with Error message.
        /// </summary>
        /// <param name="field">Field to validate.</param>
        private void ValidateField(ValidatableObject<string> field)
        {
            // Validate updates IsInvalid and Error on the field itself. ErrorText only ever holds
            // the message of the last field checked, and it is cleared when that field passes.
            field.Validate();
            if (field.IsInvalid)
            {
                ErrorText = field.Error;

                return;
            }
            ErrorText = "";
        }

        /// <summary>
        /// Only FirstName and LastName are checked, in that order, and checking stops at the first
        /// invalid one. For example, with FirstName empty, LastName is never validated, and
        /// ErrorText shows only the first-name message.
        /// </summary>
        private bool ValidationPassed()
        {
            ValidateField(FirstName);
            if (FirstName.IsValid)
            {
                ValidateField(LastName);
                if(LastName.IsValid)
                {
                    return true;
                }
            }
            return false;
        }

        private async void Next()
        {
            if (ValidationPassed())
            {
                // The model built here replaces MasterRegisterBM, so the constructor reads these
                // values back the next time this view model is created.
                MasterRegisterBM = GetAccountBM();
                await handleNavigation(2);
            }
                
        }

        /// <summary>
        /// City and Country fall back to an empty string when null. The names are copied as they
        /// are, because ValidationPassed has already required them to be non-empty.
        /// </summary>
        private Models.AccountRegisterBM GetAccountBM()
        {
            return new Models.AccountRegisterBM()
            {
                City = City.Value ?? "",
                FirstName = FirstName.Value,
                LastName = LastName.Value,
                Country = Country.Value ?? "",
            };
        }
    }
}
