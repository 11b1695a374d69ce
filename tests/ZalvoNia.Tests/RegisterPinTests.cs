/*
 * Drives the app through scripted AppRun sessions of taps, typing, restarts and sleep/resume, and
 * asserts on the rendered screen text to check registration, PIN creation, PIN unlock, forgot-PIN
 * and resume flows. Keys turns a digit string into keypad taps followed by a submit tap.
 * LoginWithPin chains the default login with creating PIN 1345 for tests that need an existing
 * PIN. StoredPin reads the saved PIN from CrossSettings under the user name plus ":UserPin", so
 * persistence is checked apart from the UI.
 */
using System;
using System.Linq;
using Plugin.Fingerprint.Abstractions;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;
using ZalvoNia.Api;

namespace ZalvoNia.Tests
{
    public class RegisterPinTests
    {
        /// <summary>
        /// Expected on the unlock screen both for a wrong PIN (1111) and for a too-short one (976),
        /// unlike the creation screen's "Pin number incomplete".
        /// </summary>
        private const string NotVerified = "Your Pin number is not correct";

        /// <summary>Taps on the keypad (item N is digit N), then the page's submit button.</summary>
        private static string[] Keys(string keys, string submit = "tap LOG IN")
        {
            // Each character becomes one step and '<' becomes a delete tap, so "12<3" gives tap 1,
            // tap 2, tap delete, tap 3, then the submit step.
            return keys.Select(key => key == '<' ? "tap delete" : "tap " + key).Append(submit).ToArray();
        }

        /// <summary>Logs the analyst in and creates the PIN 1345 (the screen then shows ISREPage).</summary>
        private static string LoginWithPin(AppRun app)
        {
            app.Login();
            return app.Run(Keys("1345"));
        }

        /// <summary>
        /// Returns string.Empty when no PIN is saved, which the forgot-PIN test relies on after the
        /// PIN is cleared.
        /// </summary>
        private static string StoredPin(string user) => CrossSettings.Current.GetValueOrDefault(user + ":UserPin", string.Empty);

        #region Jobs

        [Fact]
        public void RegisterCreatesAccountThatLogsIn()
        {
            using (var app = new AppRun())
            {
                // The form is filled in two steps split by NEXT, and consent is ticked before the
                // final REGISTER.
                app.Run("tap REGISTER", "type First Ann", "type Last Lee", "type City Split", "tap NEXT",
                        "type Email ann@x.io", "type Password Annlee#2024", "type Confirm Annlee#2024", "tap I consent");
                Assert.Contains("== RegisterPinCodePage", app.Run("tap REGISTER"));
                // Four digits plus CREATE sets the PIN; with the default sensor the app then asks
                // for a fingerprint.
                Assert.Contains("== fingerprint", app.Run(Keys("1234", "tap CREATE")));
                Assert.Contains("Your preference has been saved", app.Run("finger ok", "tap CREATE"));
                Assert.Contains("== ExploreScreenPage", app.Run("tap OK"));
                // The store is read while holding a lock on itself, as the other store read in
                // this class does.
                lock (app.Api.Store)
                {
                    var user = app.Api.Store.FindUser("ann@x.io");
                    Assert.Equal("Lee", ApiStore.Text(user["LastName"]));
                    Assert.Equal("Split", ApiStore.Text(user["City"]));
                }

                // Logging in with the new account goes straight to the fingerprint prompt instead
                // of PIN creation.
                Assert.Contains("== fingerprint", app.Login("ann@x.io", "Annlee#2024"));
                Assert.Contains("== ISREPage", app.Run("finger ok"));
            }
        }

        [Fact]
        public void RegisterWithFaceSensorThenUnlockByFace()
        {
            // With a face sensor, the page after PIN creation is RegisterFaceIdPage instead of the
            // fingerprint prompt.
            using (var app = new AppRun(AuthenticationType.Face))
            {
                app.Run("tap REGISTER", "type First Ann", "type Last Lee", "tap NEXT",
                        "type Email ann@x.io", "type Password Annlee#2024", "type Confirm Annlee#2024", "tap I consent", "tap REGISTER");
                Assert.Contains("== RegisterFaceIdPage", app.Run(Keys("1234", "tap CREATE")));
                Assert.Contains("Your preference has been saved", app.Run("tap ALLOW FACE ID"));
                Assert.Contains("== ExploreScreenPage", app.Run("tap OK"));

                Assert.Contains("== face", app.Login("ann@x.io", "Annlee#2024"));
                Assert.Contains("== face", app.Restart());
                // "finger ok" also answers the face prompt.
                Assert.Contains("== ISREPage", app.Run("finger ok"));
            }
        }

        [Fact]
        public void CreatePinAfterFirstLoginOpensIsre()
        {
            using (var app = new AppRun())
            {
                // A first login with no saved PIN lands on PIN creation; the default login user is
                // "analyst".
                Assert.Contains("== CreatePinCodePage", app.Login());
                Assert.Contains("== ISREPage", app.Run(Keys("1345")));
                Assert.Equal("1345", StoredPin("analyst"));
            }
        }

        [Fact]
        public void UnlockWithPinAfterRestart()
        {
            using (var app = new AppRun())
            {
                LoginWithPin(app);
                Assert.Contains("== PinCodePage", app.Restart());
                // A wrong PIN leaves the message on screen, and the next attempt still opens
                // ISREPage.
                Assert.Contains(NotVerified, app.Run(Keys("1111")));
                Assert.Contains("== ISREPage", app.Run(Keys("1345")));
            }
        }

        [Fact]
        public void ForgotPinClearsPinAndLogsOut()
        {
            using (var app = new AppRun())
            {
                LoginWithPin(app);
                app.Restart();
                Assert.Contains("Forgot PIN?", app.Run("tap Forgot PIN"));
                // Confirming with Yes logs out as well as clearing the PIN, so a later restart
                // shows ExploreScreenPage.
                Assert.Contains("== LoginPage", app.Run("tap Yes"));
                Assert.Equal(string.Empty, StoredPin("analyst"));
                Assert.Contains("== ExploreScreenPage", app.Restart());
            }
        }

        [Fact]
        public void ResumeAfterThirtySecondsAsksPinAndReturns()
        {
            using (var app = new AppRun())
            {
                LoginWithPin(app);
                app.Run("menu", "tap Alerts", "sleep");
                // Backdating SleepDate by 31 seconds makes the resume count as a long absence
                // without real waiting.
                Application.Current.Properties["SleepDate"] = DateTime.UtcNow.AddSeconds(-31);
                Assert.Contains("== PinCodePage", app.Run("resume"));
                // The correct PIN returns to the page open before sleep, not to ISREPage.
                Assert.Contains("== AlertsMainPage", app.Run(Keys("1345")));
            }
        }

        #endregion

        #region Rules

        [Fact]
        public void KeypadTakesFourDigitsDeletesAndRefusesShortPin()
        {
            using (var app = new AppRun())
            {
                app.Login();
                Assert.Contains("Pin number incomplete", app.Run(Keys("123")));
                // Tap sequence 9, 8, delete, 7, 6, 5 fills four digits as 9765, and the trailing 4
                // is dropped.
                Assert.Contains("== ISREPage", app.Run(Keys("98<7654")));
                Assert.Equal("9765", StoredPin("analyst"));

                app.Restart();
                Assert.Contains(NotVerified, app.Run(Keys("976")));
                // 9, 7, 6, 4, then delete removes the 4 and 5 completes 9765.
                Assert.Contains("== ISREPage", app.Run(Keys("9764<5")));
            }
        }

        [Fact]
        public void RegisterFormsRefuseWithTheirMessages()
        {
            using (var app = new AppRun())
            {
                app.Run("tap REGISTER");
                Assert.Contains("'FirstName' must not be empty.", app.Run("tap NEXT"));
                Assert.Contains("'LastName' must not be empty.", app.Run("type First Ann", "tap NEXT"));
                // Every field is valid, but consent is not ticked.
                app.Run("type Last Lee", "tap NEXT", "type Email ann@x.io", "type Password Annlee#2024", "type Confirm Annlee#2024", "tap REGISTER");
                // Without consent REGISTER stays on the form and no account is created.
                Assert.Contains("== RegisterScreenPage", app.Screen.Text);
                lock (app.Api.Store)
                    Assert.Null(app.Api.Store.FindUser("ann@x.io"));

                app.Run("tap I consent");
                Assert.Contains("'Username' is not a valid email address.", app.Run("type Email ann@", "tap REGISTER"));
                // After consenting, the email and password checks report their own messages.
                Assert.Contains("Missmatching Passwords", app.Run("type Email ann@x.io", "type Password Annlee#2024", "type Confirm Annlee#2025", "tap REGISTER"));
            }
        }

        #endregion
    }
}
