/*
 * Maps a JSON response holding per-time alert counts and per-rule alert counts into lists of two
 * small record types.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class AlertsSeverityApiModel
    {
        [JsonProperty("alertSeverityViewModel")]
        public List<AlertSeverityApiModel> AlertSeverityViewModel { get; set; }
        /// <summary>
        /// The JSON key is matched as spelled here, so changing it on either side breaks binding
        /// and leaves the list null.
        /// </summary>
        [JsonProperty("alertCorrelationRuleVewModels")]
        public List<AlertCorrelationRuleApiModel> AlertCorrelationRuleVewModels { get; set; }
    }
    public class AlertCorrelationRuleApiModel
    {
        [JsonProperty("CorrelationRuleName")]
        public String CorrelationRuleName { get; set; }
        [JsonProperty("CorrelationRuleId")]
        public long CorrelationRuleId { get; set; }
        [JsonProperty("Count")]
        public long Count { get; set; }
    }
    public class AlertSeverityApiModel
    {
        [JsonProperty("AlertDatetime")]
        public DateTime AlertDatetime { get; set; }
        /// <summary>
        /// Counts are long, so values beyond int range deserialize without overflow.
        /// </summary>
        [JsonProperty("TotalCount")]
        public long TotalCount { get; set; }
        [JsonProperty("CountSiem")]
        public long CountSiem { get; set; }
        [JsonProperty("CountMSS")]
        public long CountMSS { get; set; }
    }
}
