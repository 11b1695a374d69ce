/*
 * Validates a value with a newly created validator of the given type and returns the full result.
 * Both type arguments must be written out, since TValidator cannot be inferred.
 */
using FluentValidation;
using FluentValidation.Results;

namespace ZalvoNia.Extensions
{
    public static class FluentValidatorExtensions
    {
        public static ValidationResult IsValid<T, TValidator>(this T value) where TValidator : AbstractValidator<T>, new()
        {
            var validator = new TValidator();
            return validator.Validate(value);
        }
    }
}
