/*
 * Maps a correlation rule's description and the time it last fired from JSON.
 */
using Newtonsoft.Json;
using System;

namespace ZalvoNia.Models
{
    public class CorrelationRuleApiModel
    {
        [JsonProperty("Description")]
        public String Description { get; set; }
        [JsonProperty("LastFired")]
        public DateTime LastFired { get; set; }
    }
}
