/*
 * Password reset body: new password, its confirmation, and the reset token.
 */
using Refit;

namespace ZalvoNia.Models
{
    public class ResetPasswordBM
    {
        public string NewPassword { get; set; }

        public string ConfirmPassword { get; set; }

        public string ResetToken { get; set; }
    }
}
