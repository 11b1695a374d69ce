/*
 * Newtonsoft.Json mapping for an incident and its comments, with each property bound to the JSON
 * key of the same name. Dates are DateTime values, State and Status are plain longs, and Severity
 * is an enum, so the JSON must hold values Newtonsoft can convert to those types.
 */
using System;
using System.Collections.Generic;
using ZalvoNia.Enums;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class IncidentApiModel
    {
        public IncidentApiModel()
        {
        }

        [JsonProperty("Id")]
        public long Id { get; set; }

        [JsonProperty("Title")]
        public string Title { get; set; }

        [JsonProperty("Severity")]
        public Severity Severity { get; set; }

        [JsonProperty("PublishedDate")]
        public DateTime PublishedDate { get; set; }

        /// <summary>
        /// Required.AllowNull means the ClosedDate key must appear in the JSON but may be null. A
        /// missing key makes deserialization throw, unlike the keys with default settings.
        /// </summary>
        [JsonProperty("ClosedDate", Required = Required.AllowNull)]
        public DateTime? ClosedDate { get; set; }

        [JsonProperty("AssignedDate", Required = Required.AllowNull)]
        public DateTime? AssignedDate { get; set; }

        [JsonProperty("Observation")]
        public string Observation { get; set; }

        [JsonProperty("State")]
        public long State { get; set; }

        [JsonProperty("Status")]
        public long Status { get; set; }

        [JsonProperty("AssignedTo", Required = Required.AllowNull)]
        public string AssignedTo { get; set; }

        [JsonProperty("AssignedToName", Required = Required.AllowNull)]
        public string AssignedToName { get; set; }

        [JsonProperty("AssignedFromName", Required = Required.AllowNull)]
        public string AssignedFromName { get; set; }

        [JsonProperty("LastUpdatedDate")]
        public DateTime LastUpdatedDate { get; set; }

        [JsonProperty("LastCommentBy", Required = Required.AllowNull)]
        public string LastCommentBy { get; set; }

        [JsonProperty("Comments")]
        public List<IncidentCommentApiModel> Comments { get; set; }

        /// <summary>
        /// Typed as object, so whatever arrives under the "Responsivness" key is kept as a loosely
        /// typed value, a JSON token or primitive for Newtonsoft, rather than converted to a fixed
        /// shape.
        /// </summary>
        [JsonProperty("Responsivness", Required = Required.AllowNull)]
        public object Responsivness { get; set; }
    }

    public class IncidentCommentApiModel
    {
        [JsonProperty("CreatedDate")]
        public DateTime CreatedDate { get; set; }

        [JsonProperty("Comment")]
        public string Comment { get; set; }

        [JsonProperty("CreatedBy", Required = Required.AllowNull)]
        public string CreatedBy { get; set; }
    }
}
