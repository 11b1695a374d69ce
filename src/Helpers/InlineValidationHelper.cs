/*
 * Builds FluentValidation validators for the single string Value of a ValidatableObject<string>,
 * one per form field: login name, passwords, personal names, location and contact-us text. Each
 * getter written with => creates a fresh InlineValidator on every access, so fields never share
 * rule state. NewPasswordValidator is the only one driven by runtime data: it takes its limits
 * from a PasswordPolicyApiModel and can compare the value against a second ValidatableObject to
 * catch a mismatched confirmation. WithName sets the field name that FluentValidation puts into
 * its default messages.
 */
using Autofac;
using System.Linq.Expressions;
using ZalvoNia.Customs;
using ZalvoNia.Interfaces.Services;
using FluentValidation;
using ZalvoNia.Resources;
using ZalvoNia.Models;
using FluentValidation.Validators;

namespace ZalvoNia.Helpers
{
    public static class InlineValidationHelper
    {
        /// <summary>
        /// Requires a non-empty value shaped like an email address, but messages name the field
        /// with the Username resource, so errors read as a username error.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> EmailValidator =>
            new InlineValidator<ValidatableObject<string>>
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .EmailAddress()
                    .WithName(StringResources.Username)
                }
            };

        /// <summary>
        /// Only requires a non-empty value; no format or length limits apply.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> UsernameValidator =>
            new InlineValidator<ValidatableObject<string>>
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .WithName(StringResources.Username)
                }
            };

        public static InlineValidator<ValidatableObject<string>> CurrentPasswordValidator =>
            new InlineValidator<ValidatableObject<string>>
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .WithName(StringResources.Password)
                }
            };

        /// <summary>
        /// New password validator that follows the given password policy
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> NewPasswordValidator(PasswordPolicyApiModel passwordPolicy, ValidatableObject<string> confirmWith = null)
        {
            var validator = new InlineValidator<ValidatableObject<string>>();
            // passwordPolicy must be non-null because PasswordMinLength is read while the rules
            // are built, not when they run. WithMessage replaces the text of MinimumLength only,
            // and with FluentValidation's default cascade all three checks run, so a short
            // password can report several messages at once.
            validator.RuleFor(c => c.Value)
                .NotEmpty()
                .MinimumLength(passwordPolicy.PasswordMinLength)
                .WithMessage($"Needs a minimum of {passwordPolicy.PasswordMinLength} chars")
                .WithName(StringResources.Password)
                .Custom((currentValue, context) => {
                    // All counters start at zero, so a null, empty or whitespace-only value fails
                    // any policy minimum above zero.
                    var currentNumericChars = 0;
                    var currentUpperChars = 0;
                    var currentLetterChars = 0;
                    var currentNonAlphanumericChars = 0;
                    if (!string.IsNullOrWhiteSpace(currentValue)) {
                        // Each character falls into exactly one bucket: digit, letter (uppercase
                        // letters also counted separately) or anything else, which includes spaces
                        // and punctuation. For example "Ab1 !" gives 1 digit, 2 letters, 1
                        // uppercase and 2 others.
                        foreach (var currentChar in currentValue) {
                            // Numeric value
                            if (char.IsDigit(currentChar))
                                currentNumericChars++;
                            // Letters value
                            else if (char.IsLetter(currentChar)) {
                                currentLetterChars++;
                                if (char.IsUpper(currentChar))
                                    currentUpperChars++;
                            }
                            // Not numeric or letter
                            else
                                currentNonAlphanumericChars++;
                        }
                    }

                    // The else-if chain reports only the first unmet count, checked in the order
                    // digits, non-alphanumeric, uppercase, so the user sees one requirement at a
                    // time.
                    if (currentNumericChars < passwordPolicy.PasswordMinNumbers) {
                        context.AddFailure($"Needs a minimum of {passwordPolicy.PasswordMinNumbers} numeric character(s)");
                    }
                    else if (currentNonAlphanumericChars < passwordPolicy.PasswordNonAlphanumericCharactersNum) {
                        context.AddFailure($"Needs a minimum of {passwordPolicy.PasswordNonAlphanumericCharactersNum} character(s) that are not numbers or letters");
                    }
                    else if (currentUpperChars < passwordPolicy.PasswordUppercaseNum) {
                        context.AddFailure($"Needs a minimum of {passwordPolicy.PasswordUppercaseNum} uppercase letters");
                    }
                    // The confirmation check is separate from the chain, so it can add a second
                    // failure. It reads confirmWith.Value when validation runs, so later edits to
                    // the other field are seen, and it compares with ordinal string equality.
                    if (confirmWith != null) {
                        if (currentValue != confirmWith.Value) {
                            context.AddFailure(StringResources.Missmatching_Passwords);
                        }
                    }
                });
            return validator;
        }

        /// <summary>
        /// First and last names must be 2 to 40 characters long once they pass NotEmpty.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> FirstNameValidator =>
            new InlineValidator<ValidatableObject<string>>()
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .MinimumLength(2)
                    .MaximumLength(40)
                    .WithName(StringResources.FistName)
                }
            };

        public static InlineValidator<ValidatableObject<string>> LastNameValidator =>
            new InlineValidator<ValidatableObject<string>>()
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .MinimumLength(2)
                    .MaximumLength(40)
                    .WithName(StringResources.LastName)
                }
            };

        /// <summary>
        /// City and country only need to be non-empty.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> CityValidator =>
            new InlineValidator<ValidatableObject<string>>
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .WithName(StringResources.City)
                }
            };

        public static InlineValidator<ValidatableObject<string>> CountryValidator =>
            new InlineValidator<ValidatableObject<string>>
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .WithName(StringResources.Country)
                }
            };

        /// <summary>
        /// A subject allows 2 to 20 characters.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> ContactUsSubjectValidator =>
            new InlineValidator<ValidatableObject<string>>()
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .MinimumLength(2)
                    .MaximumLength(20)
                    .WithName(StringResources.ContactUsSubject)
                }
            };

        /// <summary>
        /// The message body allows 2 to 250 characters, so longer text is rejected rather than
        /// shortened.
        /// </summary>
        public static InlineValidator<ValidatableObject<string>> ContactUsTextValidator =>
            new InlineValidator<ValidatableObject<string>>()
            {
                {
                    x => x.RuleFor(c => c.Value)
                    .NotEmpty()
                    .MinimumLength(2)
                    .MaximumLength(250)
                    .WithName(StringResources.ContactUsText)
                }
            };
    }
}
