/*
 * Newtonsoft mappings for threat-level data in two shapes. ThreatLevelApiModel wraps a list of
 * entries that use long ids, carry the CVE title, reference, severity, metrics and impact as
 * strings, and nest a list of level definitions. ThreatLevelNewAPIModel is a flatter record with
 * int ids, a ReportedDate bound to Date, and a list of Cve objects whose scoring and reference
 * fields are loosely typed.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class ThreatLevelApiModel
    {
        [JsonProperty("ThreatLevels")]
        public List<ThreatLevelEntryApiModel> ThreatLevels { get; set; }
    }

    public class ThreatLevelEntryApiModel
    {
        /// <summary>
        /// The "$id" key and the "Id" key are separate JSON properties, bound here to DollarId and
        /// Id respectively.
        /// </summary>
        [JsonProperty("$id")]
        public long DollarId { get; set; }

        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("ReportedDate")]
        public DateTime ReportedDate { get; set; }

        [JsonProperty("ThreatLevelId")]
        public long ThreatLevelId { get; set; }

        [JsonProperty("Recommendations")]
        public string Recommendations { get; set; }

        [JsonProperty("Reference")]
        public string Reference { get; set; }

        [JsonProperty("Username")]
        public string Username { get; set; }

        [JsonProperty("CVETitle")]
        public string CveTitle { get; set; }

        [JsonProperty("CVEReference")]
        public string CveReference { get; set; }

        [JsonProperty("Severity")]
        public string Severity { get; set; }

        [JsonProperty("Metrics")]
        public string Metrics { get; set; }

        [JsonProperty("Impact")]
        public string Impact { get; set; }

        [JsonProperty("ThreatLevelDefinitions")]
        public List<ThreatLevelDefinitions> ThreatLevelDefinitions { get; set; }
    }

    /// <summary>
    /// Definition row holding a numeric level, an id, a type and a description, each bound by key
    /// name.
    /// </summary>
    public class ThreatLevelDefinitions
    {
        [JsonProperty("ThreatLevel")]
        public long ThreatLevel { get; set; }

        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("Type")]
        public string Type { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }
    }

    public class ThreatLevelNewAPIModel
    {
        [JsonProperty("Id")]
        public int Id { get; set; }

        /// <summary>
        /// Reads the "ReportedDate" key into a property named Date.
        /// </summary>
        [JsonProperty("ReportedDate")]
        public DateTime Date { get; set; }

        /// <summary>
        /// An int here, where the entry model above uses long for the same key, so values beyond
        /// int range fail to deserialize.
        /// </summary>
        [JsonProperty("ThreatLevelId")]
        public int ThreatLevelId { get; set; }

        [JsonProperty("ThreatLevelDescription")]
        public string ThreatLevelDescription { get; set; }

        [JsonProperty("Recommendations")]
        public string Recommendations { get; set; }

        [JsonProperty("Reference")]
        public string Reference { get; set; }

        [JsonProperty("Description")]
        public string Description { get; set; }

        [JsonProperty("Username")]
        public string Username { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Impact")]
        public string Impact { get; set; }

        [JsonProperty("AffectedSystems")]
        public string AffectedSystems { get; set; }

        [JsonProperty("CVEs")]
        public List<Cve> CVEs { get; set; }
    }

    /// <summary>
    /// Members other than id have no attribute and bind by property name. The object-typed ones
    /// accept any JSON value, which Newtonsoft stores as a token or primitive rather than a fixed
    /// type.
    /// </summary>
    public class Cve
    {
        /// <summary>
        /// The lowercase id takes the "CVEs" key, while the int Id below is bound by its own name.
        /// </summary>
        [JsonProperty("CVEs")]
        public string id { get; set; }

        public int Id { get; set; }
        public string CVEReferenceNumber { get; set; }
        public DateTime CVEDatePublished { get; set; }
        public DateTime CVELastUpdated { get; set; }
        public object CVSSBaseScore { get; set; }
        public float BaseScore { get; set; }

        public object CVSSImpactSubScore { get; set; }
        public object CVSSExploitabilitySubScore { get; set; }
        public object CVEAttackVector { get; set; }
        public object CVEAccessComplexity { get; set; }
        public object CVEAuthentication { get; set; }
        public object CVEConfidentiality { get; set; }
        public object CVEIntegrity { get; set; }
        public object CVEAvailability { get; set; }
        public bool DoS { get; set; }
        public string Description { get; set; }
        public object Severity { get; set; }
        public object[] References { get; set; }
        public object[] AffectedSystems { get; set; }
    }
}
