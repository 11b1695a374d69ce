// Stands in for the app's backend: the dashboard routes (IIncidentsApi, IAlertsApi, ICorrelationRuleApi, IFunnelApi,
// IIsreApi, IRiskIndexApi, IThreatIntelligenceApi, and IAccountApi's getAssignable). Lists, counts, last dates, the
// ISRE trend and the risk score are computed from the seeded items in ApiStore.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Microsoft.AspNetCore.Routing;

namespace ZalvoNia.Api
{
    public partial class ApiServer
    {
        private static readonly string[] _incidentStatuses = { "Unassigned", "Assigned", "Closed" };
        private static readonly string[] _alertSeverities = { "All", "Critical", "High", "Medium", "Low" };
        private static readonly string[] _isreLevels = { "Undefined", "Medium", "High", "Critical" };
        private static readonly Dictionary<string, int> _severityWeights = new Dictionary<string, int>
        {
            ["Informative"] = 1, ["Medium"] = 2, ["High"] = 3, ["Critical"] = 4
        };

        private void MapDataRoutes(IEndpointRouteBuilder api)
        {
            #region Incidents

            Map(api, "GET", "/incidents/status/{status}", Access.Open, "Incidents_ByStatus", call =>
            {
                var index = Array.FindIndex(_incidentStatuses, s => s.Equals(call.Route("status"), StringComparison.OrdinalIgnoreCase));
                if (index < 0)
                    throw new ApiError($"Unknown status \"{call.Route("status")}\": use Unassigned, Assigned or Closed.");
                var incidents = Store.Incidents.Where(i => ApiStore.Number(i["Status"]) == index + 1)
                    .OrderByDescending(i => ApiStore.Date(i["PublishedDate"])).ToList();
                var days = incidents.GroupBy(i => ApiStore.Date(i["PublishedDate"]).Date).OrderBy(g => g.Key);
                return new JsonObject
                {
                    ["Incidents"] = new JsonArray(incidents.Select(i => i.DeepClone()).ToArray()),
                    ["IncidentAggregations"] = new JsonArray(days.Select(day => (JsonNode)new JsonObject
                    {
                        ["Datetime"] = ApiStore.Iso(day.Key),
                        ["SevertityInformativeCount"] = (long)day.Count(i => ApiStore.Text(i["Severity"]) == "Informative"),
                        ["SevertityMediumCount"] = (long)day.Count(i => ApiStore.Text(i["Severity"]) == "Medium"),
                        ["SevertityHighCount"] = (long)day.Count(i => ApiStore.Text(i["Severity"]) == "High"),
                        ["SevertityCriticalCount"] = (long)day.Count(i => ApiStore.Text(i["Severity"]) == "Critical")
                    }).ToArray())
                };
            });

            Map(api, "GET", "/incidents/{id}", Access.Open, "Incident_ById", call => FindIncident(call.Route("id")).DeepClone());

            Map(api, "POST", "/incidents/assign", Access.Open, "Incidents_Assign", call =>
            {
                var incident = FindIncident(call.Field("IncidentId"));
                if (ApiStore.Number(incident["Status"]) != 1)
                    throw new ApiError($"Incident {incident["Id"]} is already assigned.");
                var to = call.Field("AssignToUser");
                var user = Store.UserById(to);
                var name = user != null ? ApiStore.FullName(user) : ApiStore.Text(to == null ? null : Store.UserGroups[to]);
                if (name == null)
                    throw new ApiError("Please choose a user or group to assign the incident to.");
                var now = ApiStore.Iso(DateTime.UtcNow);
                incident["Status"] = 2L;
                incident["State"] = 2L;
                incident["AssignedTo"] = to;
                incident["AssignedToName"] = name;
                incident["AssignedFromName"] = call.User == null ? null : ApiStore.FullName(call.User);
                incident["AssignedDate"] = now;
                incident["LastUpdatedDate"] = now;
                return new JsonObject { ["Message"] = $"Incident {incident["Id"]} is assigned to {name}." };
            });

            Map(api, "GET", "/account/getAssignable", Access.Open, "Incidents_Assign", call =>
            {
                var users = new JsonObject();
                foreach (var user in Store.Users.Where(u => ApiStore.Text(u["UserType"]) == "Customer"))
                    users[ApiStore.Text(user["Id"])] = ApiStore.FullName(user);
                return new JsonObject { ["Users"] = users, ["UserGroups"] = Store.UserGroups.DeepClone() };
            });

            #endregion

            #region Alerts and correlation rules

            Map(api, "GET", "/alerts/severity/{severity}", Access.Open, "Alerts", call =>
            {
                var severity = _alertSeverities.FirstOrDefault(s => s.Equals(call.Route("severity"), StringComparison.OrdinalIgnoreCase));
                if (severity == null)
                    throw new ApiError($"Unknown severity \"{call.Route("severity")}\": use All, Critical, High, Medium or Low.");
                var rules = Store.CorrelationRules.Where(r => severity == "All" || ApiStore.Text(r["Severity"]) == severity)
                    .ToDictionary(r => ApiStore.Number(r["CorrelationRuleId"]));
                var counts = Store.AlertCounts.Where(a => rules.ContainsKey(ApiStore.Number(a["CorrelationRuleId"]))).ToList();
                return new JsonObject
                {
                    ["alertSeverityViewModel"] = new JsonArray(counts.GroupBy(a => ApiStore.Date(a["Time"]).Date).OrderBy(g => g.Key)
                        .Select(day => (JsonNode)new JsonObject
                        {
                            ["AlertDatetime"] = ApiStore.Iso(day.Key),
                            ["TotalCount"] = day.Sum(a => ApiStore.Number(a["CountSiem"]) + ApiStore.Number(a["CountMSS"])),
                            ["CountSiem"] = day.Sum(a => ApiStore.Number(a["CountSiem"])),
                            ["CountMSS"] = day.Sum(a => ApiStore.Number(a["CountMSS"]))
                        }).ToArray()),
                    ["alertCorrelationRuleVewModels"] = new JsonArray(counts.GroupBy(a => ApiStore.Number(a["CorrelationRuleId"]))
                        .Select(rule => new { Id = rule.Key, Count = rule.Sum(a => ApiStore.Number(a["CountSiem"]) + ApiStore.Number(a["CountMSS"])) })
                        .OrderByDescending(r => r.Count)
                        .Select(r => (JsonNode)new JsonObject
                        {
                            ["CorrelationRuleName"] = ApiStore.Text(rules[r.Id]["CorrelationRuleName"]),
                            ["CorrelationRuleId"] = r.Id,
                            ["Count"] = r.Count
                        }).ToArray())
                };
            });

            Map(api, "GET", "/correlationrule/{id}", Access.Open, "CorrelationRule_ById", call =>
            {
                long.TryParse(call.Route("id"), out var id);
                var rule = Store.CorrelationRules.FirstOrDefault(r => ApiStore.Number(r["CorrelationRuleId"]) == id)
                    ?? throw new ApiError($"Correlation rule {call.Route("id")} was not found.");
                var fired = Store.AlertCounts.Where(a => ApiStore.Number(a["CorrelationRuleId"]) == id).Select(a => ApiStore.Date(a["Time"])).ToList();
                return new JsonObject
                {
                    ["Description"] = ApiStore.Text(rule["Description"]),
                    ["LastFired"] = fired.Count == 0 ? null : ApiStore.Iso(fired.Max())
                };
            });

            #endregion

            #region Funnel, ISRE and risk

            Map(api, "GET", "/funnel/get", Access.Open, "Funnel", call =>
            {
                long alerts = Store.AlertCounts.Sum(a => ApiStore.Number(a["CountSiem"]) + ApiStore.Number(a["CountMSS"]));
                long incidents = Store.Incidents.Count;
                return new JsonObject
                {
                    ["FunnelAlertsIncidentsView"] = new JsonObject
                    {
                        ["LogCount"] = Store.LogCount,
                        ["LogRatio"] = 1.0,
                        ["AlertCount"] = alerts,
                        ["AlertRatio"] = Store.LogCount == 0 ? 0.0 : (double)alerts / Store.LogCount,
                        ["IncidentCount"] = incidents,
                        ["IncidentRatio"] = alerts == 0 ? 0.0 : (double)incidents / alerts,
                        ["LastAlertTime"] = Store.AlertCounts.Count == 0 ? null : ApiStore.Iso(Store.AlertCounts.Max(a => ApiStore.Date(a["Time"]))),
                        ["LastIncidentTime"] = incidents == 0 ? null : ApiStore.Iso(Store.Incidents.Max(i => ApiStore.Date(i["PublishedDate"])))
                    }
                };
            });

            Map(api, "GET", "/isre/GetLevel", Access.Open, "Risk_Index", call =>
            {
                var level = Store.Isre.DeepClone().AsObject();
                int now = Array.IndexOf(_isreLevels, ApiStore.Text(level["RiskLevel"]));
                int before = Array.IndexOf(_isreLevels, ApiStore.Text(level["RiskLevelPrevious"]));
                // CREArrow: 1 upward, 2 unchanged, 3 downward.
                level["Arrow"] = now > before ? 1L : now == before ? 2L : 3L;
                return new JsonObject { ["result"] = level };
            });

            Map(api, "GET", "/riskIndex/GetRiskIndex", Access.Open, "Risk_Index", call => Store.RiskIndex.DeepClone());

            Map(api, "GET", "/riskIndex/GetRiskScore", Access.User, null, call =>
            {
                // Responsiveness: the share of on-time figures; risk: half its complement, half the
                // severity-weighted share of incidents still open.
                var figures = Store.RiskIndex["AlertResponsiveness"].AsObject().Concat(Store.RiskIndex["ScoreBreakDown"].AsObject())
                    .Select(p => p.Value.AsObject()).ToList();
                double onTime = figures.Sum(f => ApiStore.Number(f["OnTime"]));
                double total = figures.Sum(f => ApiStore.Number(f["OnTime"]) + ApiStore.Number(f["OverTime"]) + ApiStore.Number(f["OverDue"]));
                double responsiveness = total == 0 ? 1 : onTime / total;
                double open = Store.Incidents.Where(i => ApiStore.Number(i["Status"]) != 3).Sum(i => Weight(i));
                double all = Store.Incidents.Sum(i => Weight(i));
                double risk = 0.5 * (1 - responsiveness) + 0.5 * (all == 0 ? 0 : open / all);
                return new JsonObject
                {
                    ["RiskIndex"] = Math.Round(risk, 2),
                    ["ResponsivenessScore"] = Math.Round(responsiveness, 2)
                };
            });

            #endregion

            #region Threat intelligence

            Map(api, "GET", "/threatintelligence/threatlevel", Access.Open, "Threat_Alert", call => Store.ThreatLevel.DeepClone());

            Map(api, "GET", "/threatintelligence/{unixTimeStamp:long}", Access.Open, "Threat Intelligence", call =>
            {
                var until = DateTimeOffset.FromUnixTimeSeconds(long.Parse(call.Route("unixTimeStamp"))).UtcDateTime;
                // The app's titles: top 10 for customers, 5 for registered users, 3 for guests.
                var top = ApiStore.Text(call.User?["UserType"]) switch { "Customer" => 10, "Registered" => 5, _ => 3 };
                var categories = new JsonObject();
                foreach (var category in Store.ThreatIntelligence["Categories"].AsObject())
                {
                    categories[category.Key] = new JsonArray(category.Value.AsArray()
                        .Where(x => ApiStore.Date(x["Label4"]) <= until)
                        .OrderByDescending(x => ApiStore.Number(x["Label3"]))
                        .Take(top).Select(x => x.DeepClone()).ToArray());
                }
                return new JsonObject
                {
                    ["CategoryLabels"] = Store.ThreatIntelligence["CategoryLabels"].DeepClone(),
                    ["Categories"] = categories
                };
            });

            #endregion
        }

        #region Helpers

        private JsonObject FindIncident(string id) =>
            Store.Incidents.FirstOrDefault(i => id != null && ApiStore.Text(i["Id"]) == id.Trim())
            ?? throw new ApiError($"Incident {id} was not found.");

        private static int Weight(JsonObject incident) =>
            _severityWeights.TryGetValue(ApiStore.Text(incident["Severity"]) ?? string.Empty, out var weight) ? weight : 1;

        #endregion
    }
}
