/*
 * Newtonsoft mapping for threat-intelligence data: a list of key/value label pairs plus one list
 * of data rows per named category. Every category holds the same row shape of two strings, a long
 * and a DateTime under the keys Label1 to Label4.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class ThreatIntelligenceApiModel
    {
        [JsonProperty("CategoryLabels")]
        public List<ThreatIntelligenceCategoryLabelsApiModel> CategoryLabels { get; set; }

        [JsonProperty("Categories")]
        public ThreatIntelligenceCategoriesApiModel Categories { get; set; }
    }

    public class ThreatIntelligenceCategoryLabelsApiModel
    {
        [JsonProperty("Key")]
        public string Key { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }
    }

    public class ThreatIntelligenceCategoriesApiModel
    {
        [JsonProperty("Malware")]
        public List<ThreatIntelligenceCategoryDataApiModel> Malware { get; set; }

        [JsonProperty("Scanner")]
        public List<ThreatIntelligenceCategoryDataApiModel> Scanner { get; set; }

        [JsonProperty("Backdoor")]
        public List<ThreatIntelligenceCategoryDataApiModel> Backdoor { get; set; }

        [JsonProperty("Botnet")]
        public List<ThreatIntelligenceCategoryDataApiModel> Botnet { get; set; }

        [JsonProperty("Bruteforce")]
        public List<ThreatIntelligenceCategoryDataApiModel> Bruteforce { get; set; }

        [JsonProperty("Phishing")]
        public List<ThreatIntelligenceCategoryDataApiModel> Phishing { get; set; }

        [JsonProperty("Spam")]
        public List<ThreatIntelligenceCategoryDataApiModel> Spam { get; set; }

        /// <summary>
        /// The JSON key contains spaces, so it is bound explicitly to the Tor property. The other
        /// categories match their keys directly.
        /// </summary>
        [JsonProperty("TOR EXIT NODE")]
        public List<ThreatIntelligenceCategoryDataApiModel> Tor { get; set; }

        [JsonProperty("Trojan")]
        public List<ThreatIntelligenceCategoryDataApiModel> Trojan { get; set; }
    }

    public class ThreatIntelligenceCategoryDataApiModel
    {
        [JsonProperty("Label1")]
        public string Label1 { get; set; }

        [JsonProperty("Label2")]
        public string Label2 { get; set; }

        [JsonProperty("Label3")]
        public long Label3 { get; set; }

        /// <summary>
        /// A non-nullable DateTime, so the Label4 value must be a date Newtonsoft can parse, and a
        /// null there throws.
        /// </summary>
        [JsonProperty("Label4")]
        public DateTime Label4 { get; set; }
    }
}
