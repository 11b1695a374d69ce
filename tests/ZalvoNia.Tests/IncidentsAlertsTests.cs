/*
 * Tests the incident list, the incident and alert popups, the alerts page with its chart and
 * correlation rules, and push notification handling. Each test opens the app through Open, which
 * logs in, creates PIN 1234 and optionally taps a menu entry. The expected counts, ids, dates and
 * rule totals are recomputed from the API store's incidents, alert counts and correlation rules
 * under the store's lock. Store changes made before Open appear on the first load; changes made
 * later need "pull". Chart checks read the SfChart named "Chart" from the page currently shown in
 * the navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Syncfusion.SfChart.XForms;
using Xamarin.Forms;
using Xunit;
using ZalvoNia.Api;
using ZalvoNia.Helpers;
using ZalvoNia.Models;
using ZalvoNia.Resources;

namespace ZalvoNia.Tests
{
    public class IncidentsAlertsTests
    {
        #region Helpers

        /// <summary>
        /// These taps enter the digits of PIN 1234.
        /// </summary>
        private static readonly string[] _pin = { "tap 1", "tap 2", "tap 3", "tap 4" };

        /// <summary>Logs in as the analyst, creates the PIN 1234 (ISREPage), then opens the menu entry if one is given.</summary>
        private static string Open(AppRun app, string entry = null)
        {
            app.Login();
            app.Run(_pin);
            var screen = app.Run("tap LOG IN");
            // With no entry given, the ISREPage screen reached after the PIN is returned.
            return entry == null ? screen : app.Run("menu", "tap " + entry);
        }

        /// <summary>
        /// Lines are trimmed so exact-line checks ignore indentation.
        /// </summary>
        private static List<string> Lines(string screen) => screen.Split('\n').Select(line => line.Trim()).ToList();

        /// <summary>The incident ids of the list rows, top to bottom.</summary>
        private static List<long> Rows(string screen) =>
            Regex.Matches(screen, @"Incident ID : (\d+)").Select(m => long.Parse(m.Groups[1].Value)).ToList();

        /// <summary>The number of the item after the one whose label holds the text (a row's "more" button).</summary>
        private static string After(string screen, string text) =>
            "tap " + (int.Parse(Regex.Match(screen, @"\[(\d+)\][^\n]*" + Regex.Escape(text)).Groups[1].Value) + 1);

        /// <summary>
        /// Incidents with the given status are sorted newest published first, matching the order
        /// the list is expected to show.
        /// </summary>
        private static List<JsonObject> Incidents(AppRun app, long status)
        {
            lock (app.Api.Store)
                return app.Api.Store.Incidents.Where(i => ApiStore.Number(i["Status"]) == status)
                    .OrderByDescending(i => ApiStore.Date(i["PublishedDate"])).ToList();
        }

        /// <summary>
        /// This counts whole days inclusively from the earliest date to the latest, so dates on the
        /// 3rd and the 5th give 3. An empty sequence makes Max throw InvalidOperationException.
        /// </summary>
        private static int Span(IEnumerable<DateTime> dates) => (int)(dates.Max().Date - dates.Min().Date).TotalDays + 1;

        /// <summary>
        /// Unlike the dashboard helper, this returns the page itself rather than its binding
        /// context, so its named chart can be read.
        /// </summary>
        private static T Shown<T>() where T : Page =>
            (T)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage;

        /// <summary>
        /// One sum of AlertsModel values is returned per chart series, in series order.
        /// </summary>
        private static List<double> SeriesSums(Page page) =>
            page.FindByName<SfChart>("Chart").Series.Select(s => s.ItemsSource.Cast<AlertsModel>().Sum(p => p.Value)).ToList();

        #endregion

        [Fact]
        public void IncidentsShowEachStatusAndPullReloads()
        {
            using (var app = new AppRun())
            {
                var screen = Open(app, "Incidents");
                // Each tab label is paired with the status code its list shows: 1, 2 and 3.
                foreach (var (tab, status) in new[] { ("Unassigned", 1L), ("assigned", 2L), ("closed", 3L) })
                {
                    screen = app.Run("tap " + tab);
                    var incidents = Incidents(app, status);
                    Assert.Contains($"{tab} (selected)", screen);
                    Assert.Equal(incidents.Select(i => ApiStore.Number(i["Id"])), Rows(screen));
                    // The incident count of the tab is expected as a line on its own.
                    Assert.Contains(incidents.Count.ToString(), Lines(screen));
                    // The span label counts the days between the oldest and newest incident of the
                    // tab.
                    Assert.Contains($" {Span(incidents.Select(i => ApiStore.Date(i["PublishedDate"])))} DAYS", screen);
                    var severities = new[] { "Informative", "Medium", "High", "Critical" };
                    // The chart series are expected in the order Informative, Medium, High,
                    // Critical. Each series' sum must equal the number of incidents with that
                    // severity.
                    Assert.Equal(severities.Select(s => (double)incidents.Count(i => ApiStore.Text(i["Severity"]) == s)),
                                 SeriesSums(Shown<View.Pages.IncidentsMainPage>()));
                }

                lock (app.Api.Store)
                {
                    // A copy of the newest closed incident gets the new id 1999. It is added after
                    // the list has loaded, so it appears only after the pull.
                    var added = Incidents(app, 3).First().DeepClone().AsObject();
                    added["Id"] = 1999;
                    app.Api.Store.Incidents.Add(added);
                }
                Assert.Contains(1999L, Rows(app.Run("pull")));
            }
        }

        [Fact]
        public void TappingAnIncidentShowsItsDetailUntilClosed()
        {
            using (var app = new AppRun())
            {
                Open(app, "Incidents");
                // Tapping the row's id label opens the incident popup.
                var screen = app.Run("tap assigned", "tap ID : 1006");
                var incident = Incidents(app, 2).Single(i => ApiStore.Number(i["Id"]) == 1006);

                Assert.Contains("== popup IncidentPopup", screen);
                Assert.Contains("Incident ID: 1006", screen);
                foreach (var field in new[] { "Observation", "AssignedToName", "AssignedFromName" })
                    Assert.Contains(ApiStore.Text(incident[field]), screen);
                foreach (var comment in incident["Comments"].AsArray())
                    Assert.Contains(ApiStore.Text(comment["Comment"]), screen);

                Assert.Contains("== IncidentsMainPage", app.Run("tap close"));
            }
        }

        [Fact]
        public void AssigningAnIncidentToAUserAndToAGroupMovesItToAssigned()
        {
            using (var app = new AppRun())
            {
                var screen = Open(app, "Incidents");
                // Each case gives the incident id, the tab to assign by, the target's shown name
                // and the id expected in AssignedTo afterwards.
                foreach (var (id, kind, to, toId) in new[]
                         {
                             (1002L, "User", "Jordan Lee", "8c2e4f6a-1b3d-4e5f-8a9b-0c1d2e3f4a5b"),
                             (1003L, "Group", "SOC Level 2", "grp-soc-l2")
                         })
                {
                    // After turns the row whose label holds the id into a tap on the next item,
                    // which is the row's "more" button.
                    var popup = app.Run(After(screen, $"ID : {id}"), "tap " + kind, "tap " + to);
                    Assert.Contains($"Assign Incident ID: {id}", popup);
                    Assert.Contains($"{to} (selected)", popup);
                    Assert.Contains("Assignment of incident complete", app.Run("tap ASSIGN"));
                    screen = app.Run("tap OK");

                    // After OK the list must equal the store's unassigned incidents, which shows
                    // the server moved the incident to status 2.
                    Assert.DoesNotContain(id, Rows(screen));
                    Assert.Equal(Incidents(app, 1).Select(i => ApiStore.Number(i["Id"])), Rows(screen));
                    var incident = Incidents(app, 2).Single(i => ApiStore.Number(i["Id"]) == id);
                    Assert.Equal(toId, ApiStore.Text(incident["AssignedTo"]));
                    Assert.Equal(to, ApiStore.Text(incident["AssignedToName"]));
                }
            }
        }

        /// <summary>Alerts of the rules of one severity (All: every rule): total, per day and per rule.</summary>
        private static (long Total, List<JsonObject> Counts, Dictionary<string, long> Rules) Alerts(AppRun app, string severity)
        {
            // Rules of the severity (or every rule for "All") are mapped from id to name, and only
            // alert counts for those rules are kept. Each alert counts CountSiem plus CountMSS.
            // The per-rule totals are keyed by rule name, so two rules with the same name would
            // make ToDictionary throw.
            lock (app.Api.Store)
            {
                var rules = app.Api.Store.CorrelationRules.Where(r => severity == "All" || ApiStore.Text(r["Severity"]) == severity)
                    .ToDictionary(r => ApiStore.Number(r["CorrelationRuleId"]), r => ApiStore.Text(r["CorrelationRuleName"]));
                var counts = app.Api.Store.AlertCounts.Where(a => rules.ContainsKey(ApiStore.Number(a["CorrelationRuleId"]))).ToList();
                static long Sum(IEnumerable<JsonObject> a) => a.Sum(x => ApiStore.Number(x["CountSiem"]) + ApiStore.Number(x["CountMSS"]));
                return (Sum(counts), counts, counts.GroupBy(a => ApiStore.Number(a["CorrelationRuleId"])).ToDictionary(g => rules[g.Key], Sum));
            }
        }

        /// <summary>
        /// Matches rows such as "] Port scan | 1,234" and maps the name to 1234, with commas
        /// removed.
        /// </summary>
        private static Dictionary<string, long> RuleRows(string screen) =>
            Regex.Matches(screen, @"\] ([^\n|]+) \| ([\d,]+)").ToDictionary(m => m.Groups[1].Value, m => long.Parse(m.Groups[2].Value.Replace(",", "")));

        [Fact]
        public void AlertsShowCountChartAndCorrelationRules()
        {
            using (var app = new AppRun())
            {
                var screen = Open(app, "Alerts");
                var (total, counts, rules) = Alerts(app, "All");
                var days = counts.Select(a => ApiStore.Date(a["Time"])).ToList();

                Assert.Contains("All (selected)", screen);
                // The format groups thousands and shows no decimals for a whole number, so 1234567
                // appears as "1,234,567".
                Assert.Contains(total.ToString("###,###,###,###,##0.##"), Lines(screen));
                Assert.Contains($" {Span(days)} DAYS", screen);
                Assert.Equal(rules, RuleRows(screen));
                var series = Shown<View.Pages.AlertsMainPage>().FindByName<SfChart>("Chart").Series.Single();
                // The single series is expected to hold one point per distinct day of the alert
                // counts, with the point values summing to the total.
                Assert.Equal(days.Select(d => d.Date).Distinct().Count(), series.ItemsSource.Cast<AlertsModel>().Count());
                Assert.Equal((double)total, series.ItemsSource.Cast<AlertsModel>().Sum(p => p.Value));

                screen = app.Run("tap Critical");
                Assert.Contains("Critical (selected)", screen);
                Assert.Equal(Alerts(app, "Critical").Rules, RuleRows(screen));
            }
        }

        [Fact]
        public void TappingACorrelationRuleShowsItsDetail()
        {
            using (var app = new AppRun())
            {
                Open(app, "Alerts");
                var screen = app.Run("tap Port scan");
                JsonObject rule;
                DateTime lastFired;
                lock (app.Api.Store)
                {
                    // The rule with id 5 is the one checked against the popup opened by tapping
                    // "Port scan".
                    rule = app.Api.Store.CorrelationRules.Single(r => ApiStore.Number(r["CorrelationRuleId"]) == 5);
                    // The last-fired date is the latest Time among that rule's alert counts, shown
                    // in local time with the resource date format.
                    lastFired = app.Api.Store.AlertCounts.Where(a => ApiStore.Number(a["CorrelationRuleId"]) == 5).Max(a => ApiStore.Date(a["Time"]));
                }

                Assert.Contains("== popup AlertPopup", screen);
                Assert.Contains(ApiStore.Text(rule["CorrelationRuleName"]), screen);
                Assert.Contains(ApiStore.Text(rule["Description"]), screen);
                Assert.Contains(lastFired.ToLocalTime().ToString(StringResources.DateFormat_MMMddyyyy), screen);
                Assert.Contains("== AlertsMainPage", app.Run("tap close"));
            }
        }

        [Fact]
        public void PushOpensItsPageOnceTheAppIsUnlocked()
        {
            using (var app = new AppRun())
            {
                Open(app);
                // Once a PIN exists, a restart opens the PIN page instead of Explore.
                Assert.Contains("== PinCodePage", app.Restart());
                // The push carries a key, an id and a message. It arrives while the app is locked
                // and is expected to take effect only after the PIN is entered.
                app.Run("push Incident_ById 1003 A new incident");
                app.Run(_pin);
                Assert.Contains("A new incident", app.Run("tap LOG IN"));
                var screen = app.Run("tap View");
                var incident = Incidents(app, 1).Single(i => ApiStore.Number(i["Id"]) == 1003);
                Assert.Contains("== popup IncidentPopup", screen);
                Assert.Contains("Incident ID: 1003", screen);
                Assert.Contains(ApiStore.Text(incident["Observation"]), screen);

                // The second push uses another key with id 0 and is expected to open the Threat
                // Alert page.
                app.Run("tap close", "push ThreatIntelligence_GetThreatLevel 0 Threat level raised");
                screen = app.Run("tap View");
                Assert.Contains("== ThreatAlertPage", screen);
                lock (app.Api.Store)
                    Assert.Contains(ApiStore.Text(app.Api.Store.ThreatLevel["ThreatLevelDescription"]), screen);
                // PushData is expected to be cleared once the notification has been handled.
                Assert.Null(PushHandler.PushData);
            }
        }

        #region Rules

        [Fact]
        public void IncidentsTitleFollowsThePeriodAndLoadMoreShowsTheRest()
        {
            using (var app = new AppRun())
            {
                // Every status 1 and 2 incident is removed, and 130 unassigned copies with ids
                // 5000 to 5129 are added, all published today.
                lock (app.Api.Store)
                {
                    var incidents = app.Api.Store.Incidents;
                    var template = incidents.First(i => ApiStore.Number(i["Status"]) == 1);
                    incidents.RemoveAll(i => ApiStore.Number(i["Status"]) <= 2);
                    for (var id = 5000; id < 5130; id++)
                    {
                        var copy = template.DeepClone().AsObject();
                        copy["Id"] = id;
                        copy["PublishedDate"] = ApiStore.Iso(DateTime.UtcNow.Date);
                        incidents.Add(copy);
                    }
                }

                var screen = Open(app, "Incidents");
                Assert.Contains("130", Lines(screen));
                // All dates fall on one day, and the heading is expected to read "24 HOURS".
                Assert.Contains(StringResources.Incidents_Heading + " 24 HOURS", screen);
                // The first load is expected to show 100 of the 130 rows.
                Assert.Equal(100, Rows(screen).Count);
                screen = app.Run("tap Load More");
                // After Load More the list is expected to hold ids 5000 through 5119, and the
                // button is gone.
                Assert.Equal(Enumerable.Range(5000, 120).Select(i => (long)i), Rows(screen).OrderBy(i => i));
                Assert.DoesNotContain("Load More", screen);

                // The assigned tab has no incidents left after the removal, so it shows a count of
                // 0, no rows and the no-data text.
                screen = app.Run("tap assigned");
                Assert.Empty(Rows(screen));
                Assert.Contains("0", Lines(screen));
                Assert.Contains(StringResources.NO_DATA_AVAILABLE, screen);
            }
        }

        [Fact]
        public void PushOpensThePageOfEachKnownKeyAndDropsAnUnknownOne()
        {
            using (var app = new AppRun())
            {
                Open(app);
                // Tapped while the app is in the background, the notification brings it to the foreground.
                Assert.Contains("Incident ID: 1006", app.Run("sleep", "push Incidents_AssignTo 1006"));
                var screen = app.Run("tap close");
                Assert.Contains("== IncidentsMainPage", screen);
                Assert.Contains("] assigned (selected)", screen);

                // A push with an unknown key leaves the current page in place and still clears
                // PushData.
                Assert.Contains("== IncidentsMainPage", app.Run("push Unknown_Page 1"));
                Assert.Null(PushHandler.PushData);
            }
        }

        #endregion
    }
}
