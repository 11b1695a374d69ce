/*
 * Wraps, under one JSON key, counts and ratios for logs, alerts and incidents plus the latest
 * alert and incident times.
 */
using System;

namespace ZalvoNia.Models
{
    using Newtonsoft.Json;

    public class FunnelAlertsIncidentsApiModel
    {
        [JsonProperty("FunnelAlertsIncidentsView")]
        public FunnelAlertsIncidentsView FunnelAlertsIncidentsView { get; set; }

    }

    public class FunnelAlertsIncidentsView
    {
        [JsonProperty("LogCount")]
        public long LogCount { get; set; }

        [JsonProperty("LogRatio")]
        public double LogRatio { get; set; }

        [JsonProperty("AlertCount")]
        public long AlertCount { get; set; }

        [JsonProperty("AlertRatio")]
        public double AlertRatio { get; set; }

        [JsonProperty("IncidentCount")]
        public long IncidentCount { get; set; }

        [JsonProperty("IncidentRatio")]
        public double IncidentRatio { get; set; }

        /// <summary>
        /// Nullable, so a JSON null is accepted here, whereas a plain DateTime would make Json.NET
        /// throw on it.
        /// </summary>
        [JsonProperty("LastAlertTime")]
        public DateTime? LastAlertTime { get; set; }

        [JsonProperty("LastIncidentTime")]
        public DateTime? LastIncidentTime { get; set; }

    }
}
