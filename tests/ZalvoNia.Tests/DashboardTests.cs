/*
 * Tests the dashboard pages by driving the app with AppRun's text commands and comparing what it
 * shows with the JSON in the API server's store. Each test signs in by logging in and creating PIN
 * 1234, which lands on ISREPage. It then opens menu entries, or it changes the store under its
 * lock and sends "pull" so the page reloads. Values the text screen cannot show, such as chart
 * slices and bar colours, are read from the current detail page's view model through
 * Application.Current. The helpers recompute the expected rows from the store in the same date and
 * number formats the pages use.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Autofac;
using Xamarin.Forms;
using Xunit;
using ZalvoNia.Api;
using ZalvoNia.Helpers;
using ZalvoNia.Interfaces.Services;
using ZalvoNia.Models;
using ZalvoNia.ViewModels.Pages;

namespace ZalvoNia.Tests
{
    public class DashboardTests
    {
        /// <summary>
        /// Day is the date format the pages print. Figure groups thousands with no decimals, so
        /// 12345 becomes "12,345".
        /// </summary>
        private const string Day = "MMM dd, yyyy";
        private const string Figure = "#,##0";

        #region Jobs

        [Fact]
        public void IsreShowsTheLevelTrendAndObservablesAndPullReloads()
        {
            // Disposing the run stops the app and the API server and deletes the data folder, so
            // each test starts from the seeded store.
            using (var app = new AppRun())
            {
                var screen = SignIn(app);
                // This view model instance is kept across the later pull, so the colour check
                // after the reload reads the same object the page refreshed.
                var vm = Shown<ISREPageViewModel>();

                Assert.Contains("== ISREPage", screen);
                Assert.Contains("HIGH", Lines(screen));
                Assert.Contains("ArrowUpwards", Lines(screen));
                // The doughnut counts must equal the seeded observable values sorted ascending.
                // The largest value therefore comes last, which is why the check below expects the
                // last slice to be "Indicators Attack".
                lock (app.Api.Store)
                    Assert.Equal(app.Api.Store.Isre["Observables"].AsArray().Select(o => (double)o["Value"]).OrderBy(v => v), vm.ChartData_DoughnutChartData.Select(c => c.Count));
                Assert.Equal("Indicators Attack", vm.ChartData_DoughnutChartData.Last().Type);

                // Every read or write of the store in these tests is done under a lock on the
                // store object.
                lock (app.Api.Store)
                {
                    // The current and previous levels are set equal, which the checks below expect
                    // to show as CRITICAL with the unchanged arrow and a red bar.
                    app.Api.Store.Isre["RiskLevel"] = "Critical";
                    app.Api.Store.Isre["RiskLevelPrevious"] = "Critical";
                }
                // "pull" reloads the page from the API, so store changes show up without
                // restarting the app.
                screen = app.Run("pull");

                Assert.Contains("CRITICAL", Lines(screen));
                Assert.Contains("ArrowUnchanged", Lines(screen));
                Assert.Equal(Color.Red, vm.BarChartColor);
            }
        }

        [Fact]
        public void RiskBarOpensRiskIndexWithEachFilterAndTheScoreBreakdown()
        {
            using (var app = new AppRun())
            {
                lock (app.Api.Store)
                {
                    // 48 more overdue closings give a risk score of 0.57, which the bar rounds to 57 %.
                    var close = app.Api.Store.RiskIndex["ScoreBreakDown"]["Close"];
                    close["OverDue"] = (long)close["OverDue"] + 48;
                }
                SignIn(app);
                // The tapped text must match the rounded score exactly, so this tap only finds the
                // bar if the change above moved the score to 57 %.
                var screen = app.Run("menu", "tap Threat Alert", "tap 57 %");

                Assert.Contains("== RiskIndexPage", screen);
                Assert.Contains("57 %", Lines(screen));
                // Deep clones are taken inside the lock, so the assertions below work on copies
                // that later store changes cannot alter.
                JsonObject responsiveness, breakdown;
                lock (app.Api.Store)
                {
                    responsiveness = app.Api.Store.RiskIndex["AlertResponsiveness"].DeepClone().AsObject();
                    breakdown = app.Api.Store.RiskIndex["ScoreBreakDown"].DeepClone().AsObject();
                }
                // Each breakdown row shows the sum of its OnTime, OverDue and OverTime counts,
                // which Total computes when the key is null. The store key Final_Review is shown
                // as "Final Review".
                Assert.Contains($"Assignment | {Total(breakdown["Assignment"], null)}", Rows(screen));
                Assert.Contains($"Final Review | {Total(breakdown["Final_Review"], null)}", Rows(screen));
                Assert.Contains($"Close | {Total(breakdown["Close"], null)}", Rows(screen));
                // Each segment is paired with the JSON key it filters on. "All" maps to null, so
                // Total adds all three counts: OnTime 3, OverDue 5 and OverTime 2 give "10".
                foreach (var (segment, key) in new[] { ("All", null), ("On time", "OnTime"), ("Overdue", "OverDue"), ("Overtime", "OverTime") })
                {
                    screen = app.Run("tap " + segment);

                    Assert.Contains($"] {segment} (selected)", screen);
                    // The first four rows are the responsiveness rows in the order Low, Medium,
                    // High and "Critical:". The breakdown rows checked above come after them.
                    Assert.Equal(
                        new[] { $"Low | {Total(responsiveness["Low"], key)}", $"Medium | {Total(responsiveness["Medium"], key)}", $"High | {Total(responsiveness["High"], key)}", $"Critical: | {Total(responsiveness["Critical"], key)}" },
                        Rows(screen).Take(4));
                }
            }
        }

        [Fact]
        public void ThreatAlertShowsTheLevelAndItsDetailRows()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                var lines = Lines(app.Run("menu", "tap Threat Alert"));

                // An exact line match is used here, so the page header must stand alone on its own
                // line.
                Assert.Contains("== ThreatAlertPage ==", lines);
                lock (app.Api.Store)
                {
                    var level = app.Api.Store.ThreatLevel;
                    Assert.Contains("High", lines);
                    Assert.Contains(ApiStore.Text(level["ThreatLevelDescription"]), lines);
                    // The reported date is converted to local time before formatting, so the
                    // expected day depends on the time zone of the machine running the test.
                    Assert.Contains(ApiStore.Date(level["ReportedDate"]).ToLocalTime().ToString(Day), lines);
                    Assert.Contains(ApiStore.Text(level["Title"]), lines);
                    // Line breaks written as "<br/>" in the description are expected to appear as
                    // " / " within a single line.
                    Assert.Contains(ApiStore.Text(level["Description"]).Replace("<br/>", " / "), lines);
                    Assert.Contains(ApiStore.Text(level["Impact"]), lines);
                    Assert.Contains(ApiStore.Text(level["AffectedSystems"]), lines);
                    // All CVE reference numbers are expected on one line, joined by ", ".
                    Assert.Contains(string.Join(", ", level["CVEs"].AsArray().Select(c => ApiStore.Text(c["CVEReferenceNumber"]))), lines);
                }
            }
        }

        [Fact]
        public void ThreatIntelligenceShowsTheChosenCategoryOrNoData()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                var screen = app.Run("menu", "tap Threat Intelligence");

                // The analyst sees a top-10 list. The viewer test below expects a top 5 instead.
                Assert.Contains("Top 10 Threats", Lines(screen));
                Assert.Contains("] Malware (selected)", screen);
                // Malware is selected first. Its rows must match, in order, the store's ten rows
                // with the most hits.
                Assert.Equal(Category(app, "Malware", 10), Rows(screen));
                Assert.Equal(Category(app, "Scanner", 10), Rows(app.Run("tap Scanner")));

                // A category with no rows shows "No data" and no list rows.
                screen = app.Run("tap Backdoor");

                Assert.Contains("No data", Lines(screen));
                Assert.Empty(Rows(screen));
            }
        }

        [Fact]
        public void IncidentsFunnelShowsCountsAndLastDates()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                var rows = Rows(app.Run("menu", "tap Alert&Incidents"));

                lock (app.Api.Store)
                {
                    var store = app.Api.Store;
                    // The log count is shown with thousands separators.
                    Assert.Contains("Transaction Log Data | " + store.LogCount.ToString(Figure), rows);
                    // Alerts Fired adds CountSiem and CountMSS over every alert count record in
                    // the store.
                    Assert.Contains("Alerts Fired | " + store.AlertCounts.Sum(a => (long)a["CountSiem"] + (long)a["CountMSS"]).ToString(Figure), rows);
                    // The incident count is compared unformatted, unlike the two figures above.
                    Assert.Contains("Incidents Raised | " + store.Incidents.Count, rows);
                    // The last-time rows show the latest dates formatted with Day, without the
                    // local-time conversion the Threat Alert page applies.
                    Assert.Contains("Last Alert Time | " + store.AlertCounts.Max(a => ApiStore.Date(a["Time"])).ToString(Day), rows);
                    Assert.Contains("Last Incident Time | " + store.Incidents.Max(i => ApiStore.Date(i["PublishedDate"])).ToString(Day), rows);
                }
            }
        }

        #endregion

        #region Rules

        /// <summary>
        /// A level lower than the previous one, Medium after High, gives the down arrow and a
        /// yellow bar. Equal levels give the unchanged arrow, and High gives orange.
        /// </summary>
        [Theory]
        [InlineData("Medium", "High", "MEDIUM", "ArrowDownwards", "Yellow")]
        [InlineData("High", "High", "HIGH", "ArrowUnchanged", "Orange")]
        public void IsreLevelGivesItsBarColourAndTheTrendItsText(string level, string previous, string shown, string trend, string colour)
        {
            using (var app = new AppRun())
            {
                lock (app.Api.Store)
                {
                    app.Api.Store.Isre["RiskLevel"] = level;
                    app.Api.Store.Isre["RiskLevelPrevious"] = previous;
                }
                var lines = Lines(SignIn(app));

                Assert.Contains(shown, lines);
                Assert.Contains(trend, lines);
                // The colour name is converted to a Xamarin.Forms Color so it can be compared with
                // the view model's property.
                Assert.Equal(new ColorTypeConverter().ConvertFromInvariantString(colour), Shown<ISREPageViewModel>().BarChartColor);
            }
        }

        /// <summary>
        /// The cases cover an unsuffixed value below 1000 that keeps its decimal, a K case, an M
        /// case rounded to two decimals (1234567 gives "1.23M") and a B case.
        /// </summary>
        [Theory]
        [InlineData(999.5, "999.5")]
        [InlineData(1500, "1.5K")]
        [InlineData(1234567, "1.23M")]
        [InlineData(2500000000, "2.5B")]
        public void ChartNumberLabelsTakeKMOrBSuffixes(double value, string label)
        {
            var culture = CultureInfo.CurrentCulture;
            // The invariant culture makes the decimal separator '.'. The finally block restores
            // the previous culture so later tests see it unchanged; the assembly disables parallel
            // test runs.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                Assert.Equal(label, SyncFusionChartHelper.FormatNumericLabelForValue(value));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void ThreatIntelligenceSortsByHitsAndRegisteredUsersSeeTheirTopFive()
        {
            using (var app = new AppRun())
            {
                // The viewer account is expected to see "Top 5 Threats".
                SignIn(app, "viewer", "Viewer#2024");
                var screen = app.Run("menu", "tap Threat Intelligence");

                Assert.Contains("Top 5 Threats", Lines(screen));

                // Rows that come unsorted are shown by hits, highest first.
                var c = DI.Container;
                // A second view model is built from the DI container's services but with
                // UnsortedRows as the data source, so the sort order can be checked apart from the
                // API server's seed data.
                var vm = new ThreatIntelligencePageViewModel(c.Resolve<INavigationService>(), c.Resolve<IDialogService>(), c.Resolve<IStorageService>(), new UnsortedRows());
                // The load is run to completion synchronously before its rows are read.
                vm.LoadPageData().GetAwaiter().GetResult();

                // Rows fed with hits 5, 1500 and 20 must come out as 1500, 20 and 5. EntryValue3
                // shows hits with thousands separators.
                Assert.Equal(new[] { "1,500", "20", "5" }, vm.SelectedData.Select(r => r.EntryValue3));
            }
        }

        #endregion

        #region Helpers

        /// <summary>Logs in from Explore and creates the PIN 1234: the screen then shows ISREPage.</summary>
        private static string SignIn(AppRun app, string user = "analyst", string password = "Analyst#2024")
        {
            // The four digit taps create PIN 1234, and "tap LOG IN" confirms it.
            app.Login(user, password);
            return app.Run("tap 1", "tap 2", "tap 3", "tap 4", "tap LOG IN");
        }

        /// <summary>
        /// The explicit casts throw InvalidCastException unless the main page is a MasterDetailPage
        /// whose detail is a NavigationPage, which is the case only after sign-in.
        /// </summary>
        private static T Shown<T>() =>
            (T)((NavigationPage)((MasterDetailPage)Application.Current.MainPage).Detail).CurrentPage.BindingContext;

        /// <summary>
        /// Lines are trimmed, so screen indentation does not matter for exact-line assertions.
        /// </summary>
        private static List<string> Lines(string screen) => screen.Split('\n').Select(line => line.Trim()).ToList();

        /// <summary>The numbered rows made of several texts, without their numbers.</summary>
        private static List<string> Rows(string screen) =>
            Lines(screen).Where(line => line.StartsWith("[") && line.Contains(" | ")).Select(line => line.Substring(line.IndexOf("] ") + 2)).ToList();

        /// <summary>
        /// With a null key the three counts are summed; otherwise only the named count is used. The
        /// result is formatted with Figure.
        /// </summary>
        private static string Total(JsonNode figures, string key) =>
            (key == null ? (long)figures["OnTime"] + (long)figures["OverDue"] + (long)figures["OverTime"] : (long)figures[key]).ToString(Figure);

        /// <summary>The seeded rows of a category as the list shows them: top N by hits.</summary>
        private static List<string> Category(AppRun app, string name, int top)
        {
            // Rows are ordered by Label3 (hits) descending and the first `top` are kept. Each is
            // formatted as "Label2 | date | hits", the way the list prints them.
            lock (app.Api.Store)
                return app.Api.Store.ThreatIntelligence["Categories"][name].AsArray()
                    .OrderByDescending(x => (long)x["Label3"]).Take(top)
                    .Select(x => $"{ApiStore.Text(x["Label2"])} | {ApiStore.Date(x["Label4"]).ToString(Day)} | {((long)x["Label3"]).ToString(Figure)}")
                    .ToList();
        }

        /// <summary>
        /// This service returns a fixed Malware list in unsorted order. ThreatLevel throws
        /// NotSupportedException, so the test fails if the page load calls it.
        /// </summary>
        private class UnsortedRows : IThreatIntelligenceService
        {
            public Task<RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>> GetThreatIntelligence()
            {
                // The hits arrive in the order 5, 1500, 20. Each row's Label2 is built from its
                // own hits value, so every row is distinct.
                var rows = new[] { 5L, 1500L, 20L }.Select(hits => new ThreatIntelligenceCategoryDataApiModel { Label1 = "IP", Label2 = "192.0.2." + hits, Label3 = hits }).ToList();
                var result = new ThreatIntelligenceApiModel { CategoryLabels = new List<ThreatIntelligenceCategoryLabelsApiModel>(), Categories = new ThreatIntelligenceCategoriesApiModel { Malware = rows } };
                return Task.FromResult(new RefitResponse<ZalvoNiaResponse<ThreatIntelligenceApiModel>>(new ZalvoNiaResponse<ThreatIntelligenceApiModel> { Succeed = true, Result = result }, null));
            }

            public Task<RefitResponse<ZalvoNiaResponse<ThreatLevelNewAPIModel>>> ThreatLevel() => throw new NotSupportedException();
        }

        #endregion
    }
}
