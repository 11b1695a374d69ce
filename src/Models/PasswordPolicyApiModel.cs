/*
 * Password rules read from JSON: the minimum length and the minimum counts of digits,
 * non-alphanumeric and uppercase characters. Each is bound to its underscore-style key, and absent
 * keys leave 0.
 */
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class PasswordPolicyApiModel
    {
        [JsonProperty("Password_Min_Length")]
        public int PasswordMinLength { get; set; }

        [JsonProperty("Password_Min_Numbers")]
        public int PasswordMinNumbers { get; set; }

        [JsonProperty("Password_Non_Alphanumeric_Characters_Num")]
        public int PasswordNonAlphanumericCharactersNum { get; set; }

        [JsonProperty("Password_Uppercase_Num")]
        public int PasswordUppercaseNum { get; set; }
    }
}
