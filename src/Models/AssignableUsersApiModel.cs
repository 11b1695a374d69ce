/*
 * Describes an incident's id and severity, with user and group choices as string-to-string maps.
 */
using ZalvoNia.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ZalvoNia.Models
{
    public class AssignableUsersApiModel
    {
        /// <summary>
        /// Without JsonProperty, these two bind by property name.
        /// </summary>
        public long IncidentId { get; set; }
        public Severity Severity { get; set; }
        [JsonProperty("Users")]
        public Dictionary<string, string> Users { get; set; }

        [JsonProperty("UserGroups")]
        public Dictionary<string, string> UserGroups { get; set; }
    }
}
