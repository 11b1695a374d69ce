/*
 * Carries registration form values that Json.NET handles with every property marked required, so
 * each must be present and non-null.
 */
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class AccountRegisterBM
    {
        [JsonProperty("Salutation", Required = Required.Always)]
        public string Salutation { get; set; }
        [JsonProperty("FirstName", Required = Required.Always)]
        public string FirstName { get; set; }
        [JsonProperty("LastName", Required = Required.Always)]
        public string LastName { get; set; }
        [JsonProperty("Email", Required = Required.Always)]
        public string Email { get; set; }
        [JsonProperty("PhoneNumber", Required = Required.Always)]
        public string PhoneNumber { get; set; }
        [JsonProperty("Country", Required = Required.Always)]
        public string Country { get; set; }
        [JsonProperty("City", Required = Required.Always)]
        public string City { get; set; }
        [JsonProperty("Password", Required = Required.Always)]
        public string Password { get; set; }
        [JsonProperty("ConfirmPassword", Required = Required.Always)]
        public string ConfirmPassword { get; set; }

        /// <summary>
        /// Required.Always makes Json.NET reject a null value when writing, so PhoneNumber and
        /// Salutation start as empty strings and can be left unset, while the other seven
        /// properties must be assigned before serializing.
        /// </summary>
        public AccountRegisterBM()
        {
            PhoneNumber = "";
            Salutation = "";
        }
    }
}
