/*
 * Credentials body sent through Refit. AliasAs renames Username to the field name UserName, while
 * Password and MobileDeviceId keep their own names.
 */
using Refit;

namespace ZalvoNia.Models
{
    public class TokenBM
    {
        public TokenBM(string username, string password, string mobileDeviceId)
        {
            Username = username;
            Password = password;
            MobileDeviceId = mobileDeviceId;
        }

        [AliasAs("UserName")]
        public string Username { get; set; }

        [AliasAs("Password")]
        public string Password { get; set; }

        [AliasAs("MobileDeviceId")]
        public string MobileDeviceId { get; set; }
    }
}
