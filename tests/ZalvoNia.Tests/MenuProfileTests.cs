/*
 * Tests the side menu, the user profile, the contact page and the menu entries a plan refuses, all
 * through AppRun's text commands. Menu highlighting cannot be seen in the screen text. Highlighted
 * therefore reads the labels of the master page that are painted in AppTheme.PaletteColor3.
 * Profile tests change the password, the PIN and the lock switches, then use Restart to check
 * which of those settings persist on the same data folder. The resulting passwords and contact
 * messages are checked in the API store under its lock.
 */
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xunit;
using ZalvoNia.Api;
using ZalvoNia.Constants;

namespace ZalvoNia.Tests
{
    public class MenuProfileTests
    {
        #region Jobs

        [Fact]
        public void MenuOpensEachPageHighlightedAndTheRiskBarOpensRiskIndex()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                // Each menu entry's label is paired with the page it must open.
                var entries = new[]
                {
                    ("Contact Us", "ContactUsPage"), ("User Profile", "UserProfilePage"), ("ISRE Tools", "ISREPage"),
                    ("Threat Alert", "ThreatAlertPage"), ("Alert&Incidents", "IncidentsFunnelPage"), ("Incidents", "IncidentsMainPage"),
                    ("Alerts", "AlertsMainPage"), ("Threat Intelligence", "ThreatIntelligencePage")
                };
                foreach (var (entry, page) in entries)
                {
                    Assert.StartsWith($"== {page}", app.Run("menu", "tap " + entry));
                    // Exactly one entry, the one just tapped, must be highlighted.
                    Assert.Equal(new[] { entry }, Highlighted());
                }

                // With the seed data unchanged, the risk bar reads "50 %", and tapping it opens
                // RiskIndexPage.
                Assert.StartsWith("== RiskIndexPage", app.Run("tap 50 %"));
            }
        }

        [Fact]
        public void UserProfileChangesPasswordAndPinAndKeepsTheLockSettings()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                // Item 9 is the change-password button. A wrong current password gives a toast.
                var screen = app.Run("menu", "tap User Profile", "type Current Wrong#2024", "type New Better#2025", "type Confirm Better#2025", "tap 9");
                Assert.Contains("toast: The current password is incorrect.", screen);
                Assert.Contains("Password change success", app.Run("type Current Analyst#2024", "tap 9"));
                Assert.StartsWith("== UserProfilePage", app.Run("tap OK"));
                lock (app.Api.Store)
                    Assert.Equal("Better#2025", ApiStore.Text(app.Api.Store.FindUser("analyst")["Password"]));

                // PIN 1234 (digits 1-4 are items 5-8) verified, then 5678 saved.
                Assert.Contains("PIN verified success", app.Run("tap Change PIN", "tap 5", "tap 6", "tap 7", "tap 8", "tap VERIFY"));
                // After OK the new digits 5 to 8 sit at items 9 to 12, and SAVE stores PIN 5678.
                Assert.Contains("PIN changed", app.Run("tap OK", "tap 9", "tap 10", "tap 11", "tap 12", "tap SAVE"));
                // Item 6 in the lock settings is switched on. After the restart below the app then
                // opens on the fingerprint prompt.
                Assert.Contains("[6] (on) switch", app.Run("tap OK", "tap LockSettings", "tap 6"));
                app.Run("tap SAVE", "tap OK");

                Assert.Contains("== fingerprint ==", app.Restart());
                // A failed fingerprint falls back to the PIN page, where the new PIN 5678 unlocks
                // the app.
                Assert.StartsWith("== ISREPage", app.Run("finger fail", "tap 5", "tap 6", "tap 7", "tap 8", "tap LOG IN"));
                // With item 5 switched off, the next restart starts at Explore and needs a full
                // login with the new password. Fingerprint still opens ISREPage after that login.
                Assert.Contains("[5] (off) switch", app.Run("menu", "tap User Profile", "tap LockSettings", "tap 5"));
                app.Run("tap SAVE", "tap OK");

                Assert.StartsWith("== ExploreScreenPage", app.Restart());
                app.Login("analyst", "Better#2025");
                Assert.StartsWith("== ISREPage", app.Run("finger ok"));
            }
        }

        [Fact]
        public void ContactUsSendsTheMessageAndOpensTheContactLinks()
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                // Sending with only a subject is refused.
                Assert.Contains("please enter both fields", app.Run("menu", "tap Contact Us", "type Subject Hello", "tap SEND"));
                var screen = app.Run("type Your message Please call me", "tap SEND");
                // The first message stored gets reference #1.
                Assert.Contains("Thank you for your message \"Hello\" (reference #1). We will reply to analyst@", screen);
                lock (app.Api.Store)
                    Assert.Equal("Please call me", ApiStore.Text(app.Api.Store.ContactMessages.Single()["Text"]));

                app.Run("tap OK");
                // Item 5 on the contact page opens the phone link.
                Assert.Contains("open: tel:+000 00000000", app.Run("tap 5"));
                Assert.Contains("open: https://www.contact.example/", app.Run("tap www"));
                Assert.Contains("open: mailto:info@contact.example", app.Run("tap info@"));
            }
        }

        #endregion

        #region Rules

        [Fact]
        public void MenuRefusesAnEntryTheElementsDenyAndOpensAnAllowedOne()
        {
            using (var app = new AppRun())
            {
                SignIn(app, "viewer", "Viewer#2024");
                // The viewer's plan refuses the funnel entry, and OK leaves the ISRE page shown
                // with its entry still highlighted.
                Assert.Contains("The incidents funnel is part of the customer plan.", app.Run("menu", "tap Alert&Incidents"));
                Assert.StartsWith("== ISREPage", app.Run("tap OK"));
                Assert.Equal(new[] { "ISRE Tools" }, Highlighted());

                Assert.StartsWith("== AlertsMainPage", app.Run("menu", "tap Alerts"));
                Assert.Equal(new[] { "Alerts" }, Highlighted());
            }
        }

        /// <summary>
        /// An empty current password fails validation, and a confirmation that differs from the new
        /// password gives the mismatch error.
        /// </summary>
        [Theory]
        [InlineData("", "Better#2025", "Better#2025", "'Password' must not be empty.")]
        [InlineData("Analyst#2024", "Better#2025", "Better#2026", "Missmatching Passwords")]
        public void ChangePasswordChecksCurrentNewAndConfirmation(string current, string newPassword, string confirm, string error)
        {
            using (var app = new AppRun())
            {
                SignIn(app);
                app.Run("menu", "tap User Profile", "type New " + newPassword, "type Confirm " + confirm, "type Current " + current);

                // The error is expected on its own line, indented four spaces. The password in the
                // store must stay unchanged.
                Assert.Contains("\n    " + error + "\n", app.Run("tap 9"));
                lock (app.Api.Store)
                    Assert.Equal("Analyst#2024", ApiStore.Text(app.Api.Store.FindUser("analyst")["Password"]));
            }
        }

        #endregion

        #region Helpers

        /// <summary>Login, then PIN 1234 created: the ISRE page.</summary>
        private static void SignIn(AppRun app, string user = "analyst", string password = "Analyst#2024")
        {
            app.Login(user, password);
            Assert.StartsWith("== ISREPage", app.Run("tap 1", "tap 2", "tap 3", "tap 4", "tap LOG IN"));
        }

        /// <summary>The menu entries painted in the selected colour (the screen shows no colours).</summary>
        private static string[] Highlighted()
        {
            var menu = ((MasterDetailPage)Application.Current.MainPage).Master;
            // The labels are searched in the menu's master page, which holds the entries.
            return Labels(menu).Where(label => label.TextColor == AppTheme.PaletteColor3).Select(label => label.Text).ToArray();
        }

        /// <summary>
        /// The search walks the logical children depth first. It yields each Label and descends
        /// into every other element, but not into a Label's own children.
        /// </summary>
        private static IEnumerable<Label> Labels(Element element)
            => ((IElementController)element).LogicalChildren.SelectMany(child => child is Label label ? new[] { label } : Labels(child));

        #endregion
    }
}
