/*
 * Maps a JSON body holding a list of incidents and a list of per-time incident counts split by
 * severity level.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace ZalvoNia.Models
{
    public class IncidentsStatusApiModel
    {
        [JsonProperty("Incidents")]
        public List<IncidentApiModel> Incidents { get; set; }

        [JsonProperty("IncidentAggregations")]
        public List<IncidentAggregationApiModel> IncidentAggregations { get; set; }

        
    }

        /// <summary>
        /// Each JSON key must match its attribute string as spelled, including the Severtity
        /// prefix, or that count stays zero.
        /// </summary>
        public class IncidentAggregationApiModel
        {
            [JsonProperty("Datetime")]
            public DateTime Datetime { get; set; }

            [JsonProperty("SevertityInformativeCount")]
            public long SevertityInformativeCount { get; set; }

            [JsonProperty("SevertityMediumCount")]
            public long SevertityMediumCount { get; set; }

            [JsonProperty("SevertityHighCount")]
            public long SevertityHighCount { get; set; }

            [JsonProperty("SevertityCriticalCount")]
            public long SevertityCriticalCount { get; set; }
        }
}
