/*
 * Token payload read from JSON: access and refresh tokens, issue and expiry times with a numeric
 * ExpiresIn, a project id, a display name and a Guid user id.
 */
using System;
using ZalvoNia.Enums;
using Newtonsoft.Json;

namespace ZalvoNia.Models
{
    public class TokenApiModel
    {
        [JsonProperty("AccessToken")]
        public string AccessToken { get; set; }

        [JsonProperty("RefreshToken")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// UserType is an enum, so Newtonsoft accepts either its numeric value or a matching name
        /// here.
        /// </summary>
        [JsonProperty("UserType")]
        public UserType UserType { get; set; }

        [JsonProperty("Issued")]
        public DateTime Issued { get; set; }

        [JsonProperty("Expires")]
        public DateTime Expires { get; set; }

        [JsonProperty("ExpiresIn")]
        public long ExpiresIn { get; set; }

        [JsonProperty("ProjectId")]
        public long ProjectId { get; set; }

        [JsonProperty("Name")]
        public string Name { get; set; }

        [JsonProperty("UserId")]
        public Guid UserId { get; set; }
    }
}
