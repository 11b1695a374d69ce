// Stands in for the app's backend: the API stand-in's in-memory state (users, sessions, incidents, alerts,
// threat data, contact messages, reset requests, settings), seeded from seed.json. Seed items stay JsonObjects
// in the JSON shape of the app's models (src/Models), so the routes filter and return them as they are.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ZalvoNia.Api
{
    /// <summary>One signed-in session: an access token and the refresh token that replaces it.</summary>
    public class ApiSession
    {
        public string UserId { get; set; }
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime Issued { get; set; }
        public DateTime AccessExpires { get; set; }
        public DateTime RefreshExpires { get; set; }
        public string MobileDeviceId { get; set; }
    }

    /// <summary>A password reset request; Link is what the "e-mail" (the console line) carries.</summary>
    public class ResetRequest
    {
        public string Token { get; set; }
        public string UserId { get; set; }
        public DateTime Expires { get; set; }
        public string Link { get; set; }
    }

    public class ApiStore
    {
        #region State

        public TimeSpan AccessTokenLifetime { get; set; } = TimeSpan.FromHours(1);
        public TimeSpan RefreshTokenLifetime { get; set; } = TimeSpan.FromDays(7);
        public TimeSpan ResetTokenLifetime { get; set; } = TimeSpan.FromHours(1);

        /// <summary>Users: Id, Username, Email, Password, FirstName, LastName, UserType, ProjectId, Profile, Settings [{Key, Value}].</summary>
        public List<JsonObject> Users { get; } = new List<JsonObject>();
        /// <summary>Profile name (a user's "Profile"; "Guest" for no token) to its UserElementsApiModel.</summary>
        public JsonObject Profiles { get; private set; }
        /// <summary>Group id to group name, offered with the users for assignment.</summary>
        public JsonObject UserGroups { get; private set; }
        public List<JsonObject> Incidents { get; } = new List<JsonObject>();
        public List<JsonObject> CorrelationRules { get; } = new List<JsonObject>();
        /// <summary>Fired alerts: CorrelationRuleId, Time, CountSiem, CountMSS.</summary>
        public List<JsonObject> AlertCounts { get; } = new List<JsonObject>();
        public long LogCount { get; set; }
        public JsonObject PasswordPolicy { get; private set; }
        public JsonObject ThreatLevel { get; private set; }
        public JsonObject ThreatIntelligence { get; private set; }
        public JsonObject Isre { get; private set; }
        public JsonObject RiskIndex { get; private set; }

        public List<ApiSession> Sessions { get; } = new List<ApiSession>();
        public List<ResetRequest> ResetRequests { get; } = new List<ResetRequest>();
        /// <summary>Contact messages: Id, UserId, Email, Subject, Text, Received.</summary>
        public List<JsonObject> ContactMessages { get; } = new List<JsonObject>();

        #endregion

        #region Seed

        public static ApiStore Load(string path)
        {
            var seed = JsonNode.Parse(File.ReadAllText(path)).AsObject();
            ResolveDates(seed, DateTime.UtcNow);
            var store = new ApiStore
            {
                Profiles = seed["Profiles"].AsObject(),
                UserGroups = seed["UserGroups"].AsObject(),
                LogCount = seed["LogCount"].GetValue<long>(),
                PasswordPolicy = seed["PasswordPolicy"].AsObject(),
                ThreatLevel = seed["ThreatLevel"].AsObject(),
                ThreatIntelligence = seed["ThreatIntelligence"].AsObject(),
                Isre = seed["Isre"].AsObject(),
                RiskIndex = seed["RiskIndex"].AsObject()
            };
            store.Users.AddRange(seed["Users"].AsArray().Select(x => x.AsObject()));
            store.Incidents.AddRange(seed["Incidents"].AsArray().Select(x => x.AsObject()));
            store.CorrelationRules.AddRange(seed["CorrelationRules"].AsArray().Select(x => x.AsObject()));
            store.AlertCounts.AddRange(seed["AlertCounts"].AsArray().Select(x => x.AsObject()));
            return store;
        }

        /// <summary>Turns the seed's relative dates ("now", "now-3d", "now-5h", "now-30m") into ISO UTC dates.</summary>
        private static void ResolveDates(JsonNode node, DateTime now)
        {
            if (node is JsonObject obj)
            {
                foreach (var key in obj.Select(p => p.Key).ToList())
                {
                    var date = Relative(obj[key], now);
                    if (date != null)
                        obj[key] = date;
                    else
                        ResolveDates(obj[key], now);
                }
            }
            else if (node is JsonArray array)
            {
                foreach (var item in array)
                    ResolveDates(item, now);
            }
        }

        private static string Relative(JsonNode node, DateTime now)
        {
            if (node is not JsonValue value || !value.TryGetValue(out string text) || !text.StartsWith("now"))
                return null;
            if (text.Length == 3)
                return Iso(now);
            var amount = double.Parse(text[3..^1], CultureInfo.InvariantCulture);
            return Iso(text[^1] switch
            {
                'd' => now.AddDays(amount),
                'h' => now.AddHours(amount),
                _ => now.AddMinutes(amount)
            });
        }

        #endregion

        #region Helpers

        public static string Iso(DateTime time) => time.ToUniversalTime().ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);

        public static DateTime Date(JsonNode node) =>
            DateTime.Parse(node.GetValue<string>(), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal);

        /// <summary>A node's text: a string as it is, a number as written; null for null.</summary>
        public static string Text(JsonNode node) =>
            node is JsonValue value && value.TryGetValue(out string text) ? text : node?.ToJsonString();

        public static long Number(JsonNode node) => long.TryParse(Text(node), NumberStyles.Integer, CultureInfo.InvariantCulture, out var n) ? n : 0;

        public static string NewToken() => Convert.ToHexStringLower(RandomNumberGenerator.GetBytes(32));

        public static string FullName(JsonObject user) => $"{Text(user["FirstName"])} {Text(user["LastName"])}".Trim();

        #endregion

        #region Users and sessions

        /// <summary>The user whose username or e-mail is the given name (case-insensitive), or null.</summary>
        public JsonObject FindUser(string name) =>
            string.IsNullOrWhiteSpace(name) ? null : Users.FirstOrDefault(u =>
                string.Equals(Text(u["Username"]), name.Trim(), StringComparison.OrdinalIgnoreCase) ||
                string.Equals(Text(u["Email"]), name.Trim(), StringComparison.OrdinalIgnoreCase));

        public JsonObject UserById(string id) => Users.FirstOrDefault(u => Text(u["Id"]) == id);

        /// <summary>The live session of an access token (known, not expired, user still there), or null.</summary>
        public ApiSession FindSession(string accessToken) =>
            Sessions.FirstOrDefault(s => s.AccessToken == accessToken && s.AccessExpires > DateTime.UtcNow && UserById(s.UserId) != null);

        public ApiSession OpenSession(JsonObject user, string mobileDeviceId)
        {
            var now = DateTime.UtcNow;
            var session = new ApiSession
            {
                UserId = Text(user["Id"]),
                AccessToken = NewToken(),
                RefreshToken = NewToken(),
                Issued = now,
                AccessExpires = now + AccessTokenLifetime,
                RefreshExpires = now + RefreshTokenLifetime,
                MobileDeviceId = mobileDeviceId
            };
            Sessions.Add(session);
            return session;
        }

        /// <summary>The user's elements (UserElementsApiModel shape); a null user is the guest.</summary>
        public JsonObject ElementsFor(JsonObject user) =>
            Profiles[Text(user?["Profile"]) ?? "Guest"]?.AsObject() ?? Profiles["Guest"].AsObject();

        /// <summary>Whether the user (null: guest) may use the element, and the message that explains a refusal.</summary>
        public (bool HasAccess, string Message) ElementAccess(JsonObject user, string name)
        {
            var elements = ElementsFor(user);
            var element = elements["UserElements"].AsArray().FirstOrDefault(e => Text(e["Name"]) == name);
            if (element == null)
                return (false, "Access denied.");
            var message = elements["Messages"].AsArray().FirstOrDefault(m => Number(m["Id"]) == Number(element["MessageId"]));
            return (element["HasAccess"].GetValue<bool>(), Text(message?["Text"]) ?? "Access denied.");
        }

        /// <summary>The first password-policy rule the password breaks, in the app's words, or null when it keeps them all.</summary>
        public string PasswordProblem(string password)
        {
            password ??= string.Empty;
            long minLength = Number(PasswordPolicy["Password_Min_Length"]);
            long minDigits = Number(PasswordPolicy["Password_Min_Numbers"]);
            long minOthers = Number(PasswordPolicy["Password_Non_Alphanumeric_Characters_Num"]);
            long minUpper = Number(PasswordPolicy["Password_Uppercase_Num"]);
            if (password.Length == 0 || password.Length < minLength)
                return $"Needs a minimum of {minLength} chars";
            if (password.Count(char.IsDigit) < minDigits)
                return $"Needs a minimum of {minDigits} numeric character(s)";
            if (password.Count(c => !char.IsDigit(c) && !char.IsLetter(c)) < minOthers)
                return $"Needs a minimum of {minOthers} character(s) that are not numbers or letters";
            if (password.Count(c => char.IsLetter(c) && char.IsUpper(c)) < minUpper)
                return $"Needs a minimum of {minUpper} uppercase letters";
            return null;
        }

        #endregion
    }
}
