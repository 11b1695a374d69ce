/*
 * Single key/value setting pair, both strings, bound to Key and Value.
 */
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class SettingsApiModel
    {
        [JsonProperty("Key")]
        public string Key { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }
    }
}
