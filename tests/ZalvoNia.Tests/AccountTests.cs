/*
 * Acceptance tests that drive the app through AppRun's text commands (tap, type, link, pull, menu,
 * restart) and check both the printed screen and the state of the in-process API store. Each test
 * starts its own AppRun and disposes it at the end. Every read or change of app.Api.Store is done
 * under a lock on the store. The shared helpers create the PIN, check that the user is logged out,
 * and poll the screen until a text appears.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xunit;
using ZalvoNia.Api;
using ZalvoNia.Resources;

namespace ZalvoNia.Tests
{
    /// <summary>Jobs 2-7, 13 and 14 of shared/JOBS.md (start, sign-in, passwords, session), then the rules they rest on.</summary>
    public class AccountTests
    {
        #region Jobs

        [Fact]
        public void RestartWithRememberedSessionAsksForPinAndDeadSessionGoesToExplore()
        {
            using (var app = new AppRun())
            {
                app.Login();
                // The first restart after a login goes to PIN creation because no PIN exists yet;
                // LoginWithPin then sets one and lands on ISREPage.
                Assert.Contains("== CreatePinCodePage", app.Restart());
                Assert.Contains("== ISREPage", LoginWithPin(app));

                Assert.Contains("== PinCodePage", app.Restart());
                // Clearing the server's sessions makes the session the app remembers invalid, so
                // the next restart must end logged out rather than at the PIN page.
                lock (app.Api.Store)
                    app.Api.Store.Sessions.Clear();
                AssertLoggedOut(app.Restart());
                // The remembered token was dropped by the logout, as AssertLoggedOut checks, so a
                // further restart starts at Explore with no PIN step.
                Assert.Contains("== ExploreScreenPage", app.Restart());
            }
        }

        [Fact]
        public void ExploreOfflineOffersRetryThenShowsThreatAlertWithMenu()
        {
            using (var app = new AppRun())
            {
                // This points the app at an address the test expects no server to answer, so the
                // explore request fails and the offline message with Retry appears.
                Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", "http://127.0.0.1:1");
                app.Run("tap EXPLORE THE APP");
                // WaitFor is needed because the app retries the failing call with pauses before it
                // shows the offline message.
                Assert.Contains("[1] Retry", WaitFor(app, StringResources.ErrorMessage_Offline));

                // The host is restored before Retry, so the retried call reaches the test server
                // and the threat alert text from the store is shown.
                Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", app.Api.Url);
                var screen = app.Run("tap Retry");
                Assert.Contains("== ThreatAlertPage", screen);
                lock (app.Api.Store)
                    Assert.Contains(ApiStore.Text(app.Api.Store.ThreatLevel["Title"]), screen);
                Assert.Contains("== menu MasterDetailPageMaster", app.Run("menu"));
            }
        }

        [Fact]
        public void LoginValidatesAndShowsServerErrorThenAsksForNewPin()
        {
            using (var app = new AppRun())
            {
                // The first tap opens the login page from Explore, and the second submits the
                // empty form, which gives both required-field messages.
                var screen = app.Run("tap LOG IN", "tap LOGIN");
                Assert.Contains("'Username' must not be empty.", screen);
                Assert.Contains("'Password' must not be empty.", screen);

                screen = app.Run("type Email analyst", "type Password wrong", "tap LOGIN");
                // The password field shows one bullet per character, and the server's error text
                // follows it on the screen.
                Assert.Matches("Password = \"•+\"\\s+The username or password is incorrect.", screen);

                Assert.Contains("== CreatePinCodePage", app.Run("type Password Analyst#2024", "tap LOGIN"));
                lock (app.Api.Store)
                    Assert.Single(app.Api.Store.Sessions, s => s.UserId == app.Api.Store.FindUser("analyst")["Id"].ToString());
            }
        }

        [Fact]
        public void ShowAndHidePassword()
        {
            using (var app = new AppRun())
            {
                // "Secret#1" has 8 characters, so the masked field shows 8 bullets.
                Assert.Contains("Password = \"••••••••\"", app.Run("tap LOG IN", "type Password Secret#1"));
                var screen = app.Run("tap Show password");
                Assert.Contains("Password = \"Secret#1\"", screen);
                Assert.Contains("Password = \"••••••••\"", app.Run("tap Hide password"));
            }
        }

        [Fact]
        public void ForgotPasswordSendsResetRequestAndClosesPopup()
        {
            using (var app = new AppRun())
            {
                Assert.Contains("== popup ForgotPasswordPopup", app.Run("tap LOG IN", "tap Forgot password"));
                // "type 2" targets the second numbered item, because Find reads a number as a
                // position in the list rather than as a name.
                Assert.Contains(StringResources.ForgotPasswordComplete, app.Run("type 2 jordan", "tap Send"));
                lock (app.Api.Store)
                    Assert.Single(app.Api.Store.ResetRequests, r => r.UserId == app.Api.Store.FindUser("jordan")["Id"].ToString());
                Assert.Contains("== LoginPage", app.Run("tap OK"));
            }
        }

        [Fact]
        public async Task ResetPasswordFromLinkKeepsPolicyAndNewPasswordLogsIn()
        {
            using (var app = new AppRun())
            {
                // The reset request is created straight through the API, bypassing the popup, and
                // the link that the store generated is then opened as an app link.
                using (var http = new HttpClient())
                    (await http.PostAsync(app.Api.Url + "/api/v3.0/account/AddResetRequest?username=jordan", null)).EnsureSuccessStatusCode();
                string link;
                lock (app.Api.Store)
                    link = app.Api.Store.ResetRequests.Single().Link;

                Assert.Contains("== ResetPasswordPage", app.Screen.Run("link " + link));
                // "abcdefgh" has no digit, so the password policy rejects it before anything is
                // saved.
                Assert.Contains("Needs a minimum of 1 numeric character(s)", app.Run("type 1 abcdefgh", "type 2 abcdefgh", "tap SAVE"));
                Assert.Contains(StringResources.PasswordChangedOK, app.Run("type 1 Newpass#1", "type 2 Newpass#1", "tap SAVE"));
                Assert.Contains("== ExploreScreenPage", app.Run("tap OK"));
                // The new password must work for a fresh login, which reaches PIN creation.
                Assert.Contains("== CreatePinCodePage", app.Login("jordan", "Newpass#1"));
            }
        }

        [Fact]
        public void ExpiredTokenIsRefreshedAndTheNewSessionIsRemembered()
        {
            using (var app = new AppRun())
            {
                app.Login();
                LoginWithPin(app);
                string old;
                lock (app.Api.Store)
                {
                    old = app.Api.Store.Sessions.Single().AccessToken;
                    // Backdating the access expiry by one minute makes the next request see an
                    // expired token, so the pull must refresh it; a changed AccessToken in the
                    // store proves that the refresh happened.
                    app.Api.Store.Sessions.Single().AccessExpires = DateTime.UtcNow.AddMinutes(-1);
                }

                Assert.Contains("== ISREPage", app.Run("pull"));
                lock (app.Api.Store)
                    Assert.NotEqual(old, app.Api.Store.Sessions.Single().AccessToken);
                // A restart that asks for the PIN shows the refreshed session was stored, not only
                // used.
                Assert.Contains("== PinCodePage", app.Restart());
            }
        }

        [Fact]
        public void LogoutDropsSessionAndRestartShowsExplore()
        {
            using (var app = new AppRun())
            {
                app.Login("viewer", "Viewer#2024");
                LoginWithPin(app);
                Assert.Contains("== ExploreScreenPage", app.Run("menu", "tap Logout from app"));
                lock (app.Api.Store)
                    Assert.Empty(app.Api.Store.Sessions);
                Assert.Contains("== ExploreScreenPage", app.Restart());
            }
        }

        #endregion

        #region Rules

        [Fact]
        public void AppLinkOpensResetPageOnlyForOneResetTokenElseTheBrowser()
        {
            using (var app = new AppRun())
            {
                // Each URI breaks one condition for a reset link: the wrong path, the wrong query
                // key, or an extra parameter. Each one must be handed to the browser ("open: ")
                // while the app stays on Explore.
                foreach (var uri in new[] { "http://127.0.0.1/other?resetToken=a", "http://127.0.0.1/newPassword?token=a", "http://127.0.0.1/newPassword?resetToken=a&x=1" })
                {
                    var screen = app.Run("link " + uri);
                    Assert.Contains("open: " + uri, screen);
                    Assert.Contains("== ExploreScreenPage", screen);
                }
                // The path and the query key match here in a different letter case, so the test
                // expects that match to ignore case.
                Assert.Contains("== ResetPasswordPage", app.Run("link http://127.0.0.1/NEWPASSWORD?ResetToken=a"));
            }
        }

        [Fact]
        public async Task FailedRequestIsSentAgainOnce()
        {
            var calls = 0;
            // The first call throws HttpRequestException and the second returns calls, which is 2
            // by then, so an answer of 2 shows that the failure was followed by one more call
            // whose result came back.
            var answer = await Extensions.TaskExtensions.Polly(() => ++calls == 1 ? Task.FromException<int>(new HttpRequestException()) : Task.FromResult(calls), 1, 0);

            Assert.Equal(2, answer);
        }

        [Fact]
        public void PinCodeFirstOnlyAfterThirtySecondsOfSleep()
        {
            using (var app = new AppRun())
            {
                var properties = Application.Current.Properties;
                // A missing sleep date never asks for the PIN; 20 seconds of sleep does not
                // either, while 31 seconds does, so the limit lies between those two values.
                properties["SleepDate"] = null;
                Assert.False(App.ShouldShowPinCodeFirst());
                properties["SleepDate"] = DateTime.UtcNow.AddSeconds(-20);
                Assert.False(App.ShouldShowPinCodeFirst());
                properties["SleepDate"] = DateTime.UtcNow.AddSeconds(-31);
                Assert.True(App.ShouldShowPinCodeFirst());
            }
        }

        /// <summary>
        /// false: the refresh token is expired, so the refresh is refused. true: a negative
        /// AccessTokenLifetime makes the refreshed token already expired, so the retried request
        /// gets a second 401. Both cases must show the unauthorized toast and log out.
        /// </summary>
        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void RefusedRefreshOrSecond401LogsOutToLogin(bool refreshWorks)
        {
            using (var app = new AppRun())
            {
                app.Login();
                LoginWithPin(app);
                lock (app.Api.Store)
                {
                    var session = app.Api.Store.Sessions.Single();
                    session.AccessExpires = DateTime.UtcNow.AddMinutes(-1);
                    if (refreshWorks)
                        app.Api.Store.AccessTokenLifetime = TimeSpan.FromMinutes(-1);
                    else
                        session.RefreshExpires = DateTime.UtcNow.AddMinutes(-1);
                }

                var screen = app.Run("pull");
                Assert.Contains("toast: " + StringResources.ErrorMessage_Unauthorized, screen);
                AssertLoggedOut(app.Screen.Text);
                Assert.Contains("== ExploreScreenPage", app.Restart());
            }
        }

        #endregion

        /// <summary>Creates the PIN 1234 on CreatePinCodePage.</summary>
        private static string LoginWithPin(AppRun app)
        {
            return app.Run("tap 1", "tap 2", "tap 3", "tap 4", "tap LOG IN");
        }

        /// <summary>Two paths log a dead session out (refused refresh: LoginPage; token check: Explore); either may end on top.</summary>
        private static void AssertLoggedOut(string screen)
        {
            // Either page may be on top, depending on which logout path won, but the PIN page must
            // not be on top, and the stored AuthToken must be missing or empty (null is treated as
            // "").
            Assert.Matches("== (LoginPage|ExploreScreenPage)", screen);
            Assert.DoesNotContain("PinCodePage", screen);
            Assert.Empty(SecureStorage.GetAsync("AuthToken").GetAwaiter().GetResult() ?? string.Empty);
        }

        /// <summary>The screen once it shows the text: the app's retries wait 10 s between calls.</summary>
        private static string WaitFor(AppRun app, string text)
        {
            var screen = app.Screen.Text;
            // The screen is read up to 20 more times; if the text never appears, the last screen
            // is returned and the caller's assertion fails on it.
            for (var i = 0; i < 20 && !screen.Contains(text); i++)
                screen = app.Screen.Text;
            return screen;
        }
    }
}
