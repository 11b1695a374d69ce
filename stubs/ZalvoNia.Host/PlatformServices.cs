// Stand-in for the Android platform head: the Xamarin.Forms platform services (Device.PlatformServices,
// Device.Info, the ticker behind animations, the system resources Application asks for).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace ZalvoNia.Host
{
    public class PlatformServices : IPlatformServices
    {
        #region Fields

        private static readonly HttpClient _http = new HttpClient();
        private readonly MainQueue _queue;
        private readonly Action<string> _print;
        private readonly Action _quit;
        private readonly HashSet<Timer> _timers = new HashSet<Timer>();

        #endregion

        public PlatformServices(MainQueue queue, Action<string> print, Action quit)
        {
            _queue = queue;
            _print = print;
            _quit = quit;
        }

        #region IPlatformServices

        public bool IsInvokeRequired => !_queue.IsMainThread;

        public string RuntimePlatform => Device.Android;

        /// <summary>
        /// Always Light here, while Xamarin.Forms on Android follows the system's night mode.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public void BeginInvokeOnMainThread(Action action) => _queue.Enqueue(action);

        public Ticker CreateTicker() => new QueueTicker(_queue);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input)
            => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            // Fixed sizes: the element type and useOldSizes are ignored, though Xamarin.Forms on
            // Android reads useOldSizes.
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Medium: return 17;
                case NamedSize.Large: return 22;
                case NamedSize.Title: return 24;
                case NamedSize.Caption: return 12;
                case NamedSize.Header: return 96;
                default: return 14;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            => _http.GetStreamAsync(uri, cancellationToken);

        /// <summary>
        /// Throws here, while on Android this gives the app's isolated storage, which the image
        /// cache uses.
        /// </summary>
        public IIsolatedStorageFile GetUserStoreForApplication()
            => throw new NotSupportedException("This head keeps no image cache.");

        /// <summary>
        /// Only printed here, while on Android the URI is opened with a view intent.
        /// </summary>
        public void OpenUriAction(Uri uri) => _print("open: " + uri);

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => _queue.Enqueue(() =>
            {
                if (callback())
                    timer.Change(interval, Timeout.InfiniteTimeSpan);
                else
                {
                    lock (_timers)
                        _timers.Remove(timer);
                    timer.Dispose();
                }
            }), null, Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
            // Held until it stops: an unreferenced Timer may be collected before it fires.
            lock (_timers)
                _timers.Add(timer);
            timer.Change(interval, Timeout.InfiniteTimeSpan);
        }

        public void QuitApplication() => _quit();

        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            // Nothing is drawn: every native view asks for one text line of the offered width.
            var width = double.IsInfinity(widthConstraint) ? 100 : widthConstraint;
            return new SizeRequest(new Size(width, 20));
        }

        #endregion
    }

    /// <summary>The animation ticker: a 16 ms frame clock whose frames run on the main queue.</summary>
    public class QueueTicker : Ticker
    {
        private readonly MainQueue _queue;
        private Timer _timer;

        public QueueTicker(MainQueue queue)
        {
            _queue = queue;
        }

        protected override void EnableTimer()
        {
            // A fixed 16 ms timer, while the Android ticker follows the display's frames.
            _timer = new Timer(_ => _queue.Enqueue(() => SendSignals()), null, 16, 16);
        }

        protected override void DisableTimer()
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    /// <summary>A phone screen of 360 x 640 dp.</summary>
    public class HostDeviceInfo : DeviceInfo
    {
        public override Size PixelScreenSize => new Size(1080, 1920);

        public override Size ScaledScreenSize => new Size(360, 640);

        public override double ScalingFactor => 3;
    }

    /// <summary>The system styles Application reads at start; the app uses none of them.</summary>
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
