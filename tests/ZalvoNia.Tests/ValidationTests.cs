/*
 * Checks the new-password validator built from a password policy of 8 characters, 2 digits, 1
 * symbol and 2 uppercase letters. Each case pairs a password with one message it must produce. The
 * last case meets every limit and must pass with no message.
 */
using Xunit;
using ZalvoNia.Customs;
using ZalvoNia.Helpers;
using ZalvoNia.Models;

namespace ZalvoNia.Tests
{
    public class ValidationTests
    {
        [Theory]
        [InlineData("Ab#1", "Needs a minimum of 8 chars")]
        [InlineData("Abcdefg#1", "Needs a minimum of 2 numeric character(s)")]
        [InlineData("Abcdefg12", "Needs a minimum of 1 character(s) that are not numbers or letters")]
        [InlineData("abcdef#12", "Needs a minimum of 2 uppercase letters")]
        [InlineData("ABcdef#12", null)]
        public void NewPasswordFollowsThePolicy(string password, string error)
        {
            using (new AppRun())
            {
                var policy = new PasswordPolicyApiModel { PasswordMinLength = 8, PasswordMinNumbers = 2, PasswordNonAlphanumericCharactersNum = 1, PasswordUppercaseNum = 2 };
                var field = new ValidatableObject<string> { Value = password, Validator = InlineValidationHelper.NewPasswordValidator(policy) };

                // Validate returns true only when the value passes. A short input like "Ab#1"
                // breaks several limits at once (length, digits, uppercase), so Contains only
                // checks that the expected message is among the errors.
                Assert.Equal(error == null, field.Validate());
                if (error != null)
                    Assert.Contains(error, field.Errors);
            }
        }
    }
}
