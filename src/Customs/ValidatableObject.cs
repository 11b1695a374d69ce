/*
 * Wraps one value of type T with its validation state for binding. Validate runs an optional
 * FluentValidation validator against this object, replaces Errors with the failure messages and
 * sets IsValid. Setters also notify dependent properties, so Error follows Errors and IsInvalid
 * follows IsValid.
 */
using ZalvoNia.Interfaces.Services;
using FluentValidation;
using System.Collections.Generic;
using System.Linq;

namespace ZalvoNia.Customs
{
    public class ValidatableObject<T> : ExtendedBindableObject, IValidity
    {
        private List<string> _errors = new List<string>();

        public List<string> Errors
        {
            get { return _errors; }
            set
            {
                _errors = value;
                RaisePropertyChanged(() => Errors);
                RaisePropertyChanged(() => Error);
            }
        }

        public string Error
        {
            // The first message, or empty when there are no errors.
            get { return Errors.FirstOrDefault() ?? string.Empty; }
        }

        private T _value;
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                RaisePropertyChanged(() => Value);
            }
        }

        private bool _isValid = true;
        public bool IsValid
        {
            get { return _isValid; }
            set
            {
                _isValid = value;
                RaisePropertyChanged(() => IsValid);
                RaisePropertyChanged(() => IsInvalid);
            }
        }

        public bool IsInvalid { get { return !IsValid; } }

        public bool Validate()
        {
            // Clearing in place sends no notification; bound views see the new list when Errors is
            // reassigned below.
            Errors.Clear();

            // With no validator the result is true and IsValid keeps whatever value it had.
            if (Validator == null)
                return true;

            var results = Validator.Validate(this);

            Errors = results.Errors.Select(error => error.ErrorMessage).ToList();
            IsValid = results.IsValid;

            return IsValid;
        }

        public AbstractValidator<ValidatableObject<T>> Validator { get; set; }
    }
}
