/*
 * Newtonsoft mapping for risk data. Alert responsiveness is split into Low, Medium, High and
 * Critical, and a score breakdown covers Assignment, Final_Review and Close, each stored as a trio
 * of OverDue, OnTime and OverTime counts. RiskScoreApiModel holds two doubles.
 */
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class RiskIndexApiModel
    {
        [JsonProperty("AlertResponsiveness")]
        public RiskIndexAlertResponsivenessApiModel AlertResponsiveness { get; set; }

        [JsonProperty("ScoreBreakDown")]
        public RiskIndexScoreBreakDownApiModel ScoreBreakDown { get; set; }
    }

    public class RiskIndexAlertResponsivenessApiModel
    {
        [JsonProperty("Low")]
        public RiskIndexAssignmentApiModel Low { get; set; }

        [JsonProperty("Medium")]
        public RiskIndexAssignmentApiModel Medium { get; set; }

        [JsonProperty("High")]
        public RiskIndexAssignmentApiModel High { get; set; }

        [JsonProperty("Critical")]
        public RiskIndexAssignmentApiModel Critical { get; set; }
    }

    public class RiskIndexScoreBreakDownApiModel
    {

        [JsonProperty("Assignment")]
        public RiskIndexAssignmentApiModel Assignment { get; set; }

        /// <summary>
        /// Bound to the underscore key "Final_Review", unlike its property name.
        /// </summary>
        [JsonProperty("Final_Review")]
        public RiskIndexAssignmentApiModel FinalReview { get; set; }

        [JsonProperty("Close")]
        public RiskIndexAssignmentApiModel Close { get; set; }
    }

    public class RiskIndexAssignmentApiModel
    {
        /// <summary>
        /// Required.Default lets the key be absent, leaving the count at 0.
        /// </summary>
        [JsonProperty("OverDue", Required = Required.Default)]
        public long OverDue { get; set; }

        [JsonProperty("OnTime", Required = Required.Default)]
        public long OnTime { get; set; }

        [JsonProperty("OverTime", Required = Required.Default)]
        public long OverTime { get; set; }
    }

    public class RiskScoreApiModel
    {
        [JsonProperty("RiskIndex")]
        public double RiskIndex { get; set; }

        [JsonProperty("ResponsivenessScore")]
        public double ResponsivenessScore { get; set; }
    }
}
