// Stand-in for the Android platform head: what MainActivity and the app's platform services do (Xamarin.Forms
// platform services, the main thread, dialogs, the fingerprint sensor, the push token and notifications, app
// links, sleep and resume, page appearing), with a text screen in place of the renderers. One class for the
// start command (Program) and the tests: Start, Run(command), Text, Stop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Acr.UserDialogs;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Plugin.Settings;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using ZalvoNia.Api;
using ZalvoNia.Constants;
using ZalvoNia.Helpers;
using ZalvoNia.Models;

namespace ZalvoNia.Host
{
    public partial class Screen
    {
        public const string Commands =
            "tap N|TEXT · type N|HINT TEXT · back · menu · pull · sleep · resume · link URI · push PAGE ROW [MESSAGE] · finger ok|fail · quit";

        #region Fields

        private static Screen _started;
        private readonly MainQueue _queue = new MainQueue();
        private readonly HostSensor _sensor;
        private readonly HostDialogs _dialogs;
        private readonly List<string> _events = new List<string>();
        private List<Page> _shown = new List<Page>();
        private ApiServer _api;
        private App _app;
        private bool _asleep;

        #endregion

        private Screen(AuthenticationType sensor)
        {
            _dialogs = new HostDialogs(Print);
            _sensor = new HostSensor(sensor);
        }

        #region Public API

        /// <summary>The data folder of the settings and secure storage (ZALVONIA_DATA_DIR).</summary>
        public string DataDir { get; private set; }

        /// <summary>Set by `quit` or when the app quits itself.</summary>
        public bool HasQuit { get; private set; }

        /// <summary>The screen once the app is idle: status lines, then the top-most thing with its numbered items.</summary>
        public string Text
        {
            get
            {
                WaitIdle();
                return _queue.Invoke(Render);
            }
        }

        /// <summary>
        /// Starts the app as the platform would, in a fresh or kept data folder (default: ZALVONIA_DATA_DIR, else
        /// &lt;local app data&gt;/ZalvoNia), with the API stand-in in-process unless ZALVONIA_API_HOST is set.
        /// The phone's sensor is a fingerprint reader, or a face sensor. Returns once the first screen is idle. The
        /// app is static: one at a time, the next after Stop.
        /// </summary>
        public static Screen Start(string dataDir = null, AuthenticationType sensor = AuthenticationType.Fingerprint)
        {
            var screen = new Screen(sensor);
            if (Interlocked.CompareExchange(ref _started, screen, null) != null)
                throw new InvalidOperationException("The app is static: Stop the running one first.");
            try
            {
                screen.Boot(dataDir);
            }
            catch
            {
                screen._queue.Stop();
                _started = null;
                throw;
            }
            return screen;
        }

        /// <summary>Runs one command on the main thread, waits until the app is idle and returns the new screen.</summary>
        public string Run(string command)
        {
            lock (_events)
                _events.Clear();
            _queue.Invoke(() => Execute(command?.Trim() ?? string.Empty));
            return Text;
        }

        /// <summary>Ends the app (its popups closed, its API stand-in stopped), so that another can start.</summary>
        public void Stop()
        {
            if (_started != this)
                return;
            HasQuit = true;
            _queue.Invoke(() =>
            {
                while (PopupNavigation.Instance.PopupStack.Count > 0)
                    PopupNavigation.Instance.PopAsync(false);
            });
            _queue.Stop();
            if (_api != null)
            {
                _api.StopAsync().GetAwaiter().GetResult();
                Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", null);
            }
            _started = null;
        }

        #endregion

        #region Start

        private void Boot(string dataDir)
        {
            DataDir = Path.GetFullPath(dataDir
                ?? Environment.GetEnvironmentVariable("ZALVONIA_DATA_DIR")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalvoNia"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("ZALVONIA_DATA_DIR", DataDir);

            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("ZALVONIA_API_HOST")))
            {
                _api = ApiServer.StartAsync().GetAwaiter().GetResult();
                Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", _api.Url);
            }

            HttpWatch.Start();
            _queue.Crashed = e =>
            {
                Console.Error.WriteLine(e);
                Print($"error: {e.GetType().Name}: {e.Message}");
            };
            _queue.Idle = SendAppearing;
            _queue.Invoke(() =>
            {
                Device.PlatformServices = new PlatformServices(_queue, Print, () => HasQuit = true);
                Device.Info = new HostDeviceInfo();
                Device.SetIdiom(TargetIdiom.Phone);
                DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
                UserDialogs.Instance = _dialogs;
                CrossFingerprint.Current = _sensor;
                RegisterPush();
                ResetProcessState();
                _app = new App();
                Application.Current = _app;
                _app.SendStart();
            });
            WaitIdle();
            _queue.Invoke(Render);
        }

        /// <summary>
        /// A start after a Stop in the same process begins as a new process would: the app's statics (API host,
        /// in-memory tokens, confirmation and notification flags) back at their first values.
        /// </summary>
        private static void ResetProcessState()
        {
            AppSettings.SetDefaultHost();
            App.IsAuthConfirmed = false;
            PushHandler.GotNotificationDuringPinCode = false;
            var storage = new Services.StorageService();
            storage.AuthToken = null;
            storage.RefreshToken = null;
            storage.CurrentNotification = null;
        }

        /// <summary>The push registration: the install id (random, kept in the data folder) is the push token.</summary>
        private void RegisterPush()
        {
            var file = Path.Combine(DataDir, "install-id");
            var installId = File.Exists(file) ? File.ReadAllText(file).Trim() : string.Empty;
            if (installId.Length == 0)
            {
                installId = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, installId);
            }
            CrossSettings.Current.AddOrUpdateValue(AppSettings.FirebaseTokenName, installId);
        }

        #endregion

        #region Main thread

        /// <summary>
        /// Waits until the app is idle: no loading indicator, no HTTP request under way nor a response not yet handed
        /// to the main queue, no running async void method beyond those that wait for the user (an open dialog or
        /// fingerprint prompt), and the main queue quiet for 100 ms while such a dialog or prompt is open, else 1 s;
        /// at most 30 s.
        /// </summary>
        private void WaitIdle()
        {
            var deadline = Environment.TickCount64 + 30000;
            while (!HasQuit && Environment.TickCount64 < deadline)
            {
                Thread.Sleep(10);
                var prompts = _dialogs.OpenCount + (_sensor.Request != null ? 1 : 0);
                var busy = _dialogs.Loading != null || HttpWatch.InFlight > 0 || HttpWatch.LastAnswer > _queue.LastPost
                           || _queue.Operations > prompts;
                if (!busy && _queue.IsQuietFor(prompts > 0 ? 100 : 1000))
                    return;
            }
        }

        /// <summary>
        /// What the renderers do once the main queue drains: the pages now shown (MainPage, the Detail, the
        /// NavigationPage's CurrentPage) get Appearing, the pages no longer shown get Disappearing.
        /// </summary>
        private void SendAppearing()
        {
            var shown = ShownPages();
            var before = _shown;
            _shown = shown;
            foreach (var page in Enumerable.Reverse(before).Where(page => !shown.Contains(page)))
                ((IPageController)page).SendDisappearing();
            foreach (var page in shown.Where(page => !before.Contains(page)))
                ((IPageController)page).SendAppearing();
        }

        /// <summary>MainPage, its Detail, the NavigationPage's CurrentPage: the last one is the current page.</summary>
        private List<Page> ShownPages()
        {
            var shown = new List<Page>();
            for (var page = _app?.MainPage; page != null;)
            {
                shown.Add(page);
                page = page is MasterDetailPage master ? master.Detail : (page as NavigationPage)?.CurrentPage;
            }
            return shown;
        }

        private void Print(string line)
        {
            lock (_events)
                _events.Add(line);
        }

        #endregion

        #region Commands

        private void Execute(string command)
        {
            var space = command.IndexOf(' ');
            var verb = (space < 0 ? command : command.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? string.Empty : command.Substring(space + 1).Trim();

            if (_asleep && verb is "tap" or "type" or "back" or "menu" or "pull" or "finger")
            {
                Print("the app is in the background: resume");
                return;
            }
            switch (verb)
            {
                case "":
                    break;
                case "tap":
                    Tap(rest);
                    break;
                case "type":
                    Type(rest);
                    break;
                case "back":
                    Back();
                    break;
                case "menu":
                    Menu();
                    break;
                case "pull":
                    Pull();
                    break;
                case "sleep":
                    Sleep();
                    break;
                case "resume":
                    Resume();
                    break;
                case "link":
                    Link(rest);
                    break;
                case "push":
                    Push(rest);
                    break;
                case "finger" when rest is "ok" or "fail":
                    if (!_sensor.Answer(rest == "ok"))
                        Print("finger: nothing asks for the sensor");
                    break;
                case "quit":
                    HasQuit = true;
                    break;
                default:
                    Print("commands: " + Commands);
                    break;
            }
        }

        private void Tap(string target)
        {
            var item = Find(target, _items);
            if (item == null)
                Print($"tap: no [{target}] on the screen");
            else if (!item.Enabled)
                Print($"tap: [{item.Label}] is disabled");
            else
                item.Tap?.Invoke();
        }

        /// <summary>`type N TEXT` or `type HINT TEXT` (the longest field label that starts the line).</summary>
        private void Type(string line)
        {
            var fields = _items.Where(item => item.Type != null).ToList();
            var space = line.IndexOf(' ');
            var first = space < 0 ? line : line.Substring(0, space);
            Item field;
            string text;
            if (int.TryParse(first, out var number))
            {
                field = number >= 1 && number <= _items.Count ? _items[number - 1] : null;
                text = space < 0 ? string.Empty : line.Substring(space + 1);
            }
            else
            {
                field = fields.Where(item => line.Equals(item.Name, StringComparison.OrdinalIgnoreCase)
                                             || line.StartsWith(item.Name + " ", StringComparison.OrdinalIgnoreCase))
                              .OrderByDescending(item => item.Name.Length)
                              .FirstOrDefault();
                text = field == null || line.Length <= field.Name.Length ? string.Empty : line.Substring(field.Name.Length + 1);
                if (field == null)
                {
                    // One word of the hint: `type Email x` for "Email Address (username)".
                    field = fields.FirstOrDefault(item => item.Name.StartsWith(first, StringComparison.OrdinalIgnoreCase))
                            ?? fields.FirstOrDefault(item => item.Name.Contains(first, StringComparison.OrdinalIgnoreCase));
                    text = space < 0 ? string.Empty : line.Substring(space + 1);
                }
            }

            if (field?.Type == null)
                Print($"type: no field [{first}] on the screen");
            else if (!field.Enabled)
                Print($"type: [{field.Name}] is disabled");
            else
                field.Type(text);
        }

        /// <summary>The back key: the top-most thing handles it, else the app goes to the background.</summary>
        private void Back()
        {
            var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
            if (_sensor.Request != null)
                _sensor.Answer(false);
            else if (_dialogs.Top is HostDialogs.Dialog dialog)
                _dialogs.Answer(dialog, dialog.Buttons.Length - 1);
            else if (popup != null)
            {
                if (!popup.SendBackButtonPressed())
                    PopupNavigation.Instance.PopAsync();
            }
            else if (_app.MainPage is MasterDetailPage master && master.IsPresented)
                master.IsPresented = false;
            else if (_app.MainPage?.SendBackButtonPressed() != true)
            {
                Print("back: the app goes to the background");
                Sleep();
            }
        }

        /// <summary>The side menu's swipe: it opens only where the app enables the gesture.</summary>
        private void Menu()
        {
            if (_sensor.Request != null || _dialogs.Top != null || PopupNavigation.Instance.PopupStack.Count > 0)
                Print("menu: the side menu is under what is on top");
            else if (!(_app.MainPage is MasterDetailPage master))
                Print("menu: there is no side menu");
            else if (!master.IsPresented && !master.IsGestureEnabled)
                Print("menu: the side menu is off on this page");
            else
                master.IsPresented = !master.IsPresented;
        }

        private void Pull()
        {
            if (_pullable == null)
                Print("pull: nothing to pull on this screen");
            else
                _pullable.StartRefresh();
        }

        private void Sleep()
        {
            if (_asleep)
                return;
            _asleep = true;
            _app.SendSleep();
        }

        private void Resume()
        {
            if (!_asleep)
                return;
            _asleep = false;
            _app.SendResume();
        }

        /// <summary>An app link opens the app (resumed if it was in the background) with the URI.</summary>
        private void Link(string uri)
        {
            if (!Uri.TryCreate(uri, UriKind.Absolute, out var parsed))
            {
                Print("link: not an absolute URI");
                return;
            }
            Resume();
            _app.SendOnAppLinkRequestReceived(parsed);
        }

        /// <summary>
        /// What the platform's notification handler does with a tapped notification (PAGE, ROW, message text): the app
        /// comes to the foreground (resumed if it was in the background) with it.
        /// </summary>
        private void Push(string line)
        {
            var parts = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
            {
                Print("push: push PAGE ROW [MESSAGE]");
                return;
            }
            Resume();
            _app.IsOnNotification = true;
            PushHandler.HandlePinCodeNotification();
            PushHandler.PushData = new NotificationModel(parts[0], parts[1], parts.Length > 2 ? parts[2] : null, null);
            PushHandler.PushAction?.Invoke(_app.IsOnResume);
        }

        #endregion
    }
}
