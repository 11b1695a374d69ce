using System;
using System.IO;
using System.Linq;
using Plugin.Fingerprint.Abstractions;
using Xunit;
using ZalvoNia.Api;
using ZalvoNia.Host;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalvoNia.Tests
{
    /// <summary>
    /// One run of the app as a user starts it: the API stand-in on a free loopback port, then the host's start
    /// with a fresh data folder, driven through the host's screen.
    /// </summary>
    public sealed class AppRun : IDisposable
    {
        public ApiServer Api { get; }

        public Screen Screen { get; private set; }

        public string DataDir { get; }

        private readonly AuthenticationType _sensor;

        public AppRun(AuthenticationType sensor = AuthenticationType.Fingerprint)
        {
            _sensor = sensor;
            Api = ApiServer.StartAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", Api.Url);
            DataDir = Path.Combine(Path.GetTempPath(), "zalvonia-test-" + Guid.NewGuid().ToString("N"));
            Screen = Screen.Start(DataDir, _sensor);
        }

        /// <summary>Runs the commands one after another and returns the last screen.</summary>
        public string Run(params string[] commands)
        {
            return commands.Aggregate(string.Empty, (_, command) => Screen.Run(command));
        }

        /// <summary>Stops the app and starts it again on the same data folder and API, as a user reopens it.</summary>
        public string Restart()
        {
            Screen.Stop();
            Screen = Screen.Start(DataDir, _sensor);
            return Screen.Text;
        }

        /// <summary>From Explore: log in as a seeded user (the screen then shows the PIN page).</summary>
        public string Login(string username = "analyst", string password = "Analyst#2024")
        {
            return Run("tap LOG IN", "type Email " + username, "type Password " + password, "tap LOGIN");
        }

        public void Dispose()
        {
            Screen.Stop();
            Api.StopAsync().GetAwaiter().GetResult();
            Environment.SetEnvironmentVariable("ZALVONIA_API_HOST", null);
            Directory.Delete(DataDir, true);
        }
    }
}
