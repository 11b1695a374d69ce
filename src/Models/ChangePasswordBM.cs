/*
 * Carries old, new and confirmation passwords; Json.NET requires all three present and non-null
 * when reading or writing.
 */
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class ChangePasswordBM
    {
        [JsonProperty("OldPassword", Required = Required.Always)]
        public string OldPassword { get; set; }
        [JsonProperty("NewPassword", Required = Required.Always)]
        public string NewPassword { get; set; }
        [JsonProperty("ConfirmPassword", Required = Required.Always)]
        public string ConfirmPassword { get; set; }
    }
}
