/*
 * Holds one Message string, which Newtonsoft.Json reads and writes under the JSON key "Message".
 */
using Newtonsoft.Json;
using System;

namespace ZalvoNia.Models
{
    public class IncidentAssignApiViewModel
    {
        [JsonProperty("Message")]
        public String Message { get; set; }
    }
}
