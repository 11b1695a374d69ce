// Stand-in for Xamarin.Essentials (served, but its netstandard build only throws off a phone): SecureStorage
// keeps its values in securestorage.json in the data folder (ZALVONIA_DATA_DIR when set, else
// <local app data>/ZalvoNia), read on every call; AppInfo gives the running program's version.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class SecureStorage
    {
        #region Fields

        private static readonly object _lock = new object();

        #endregion

        // Both return completed tasks: the app waits on them (.Result, .Wait()) on the UI thread.
        public static Task<string> GetAsync(string key)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));

            lock (_lock)
            {
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
            }
        }

        public static Task SetAsync(string key, string value)
        {
            if (key == null)
                throw new ArgumentNullException(nameof(key));
            if (value == null)
                throw new ArgumentNullException(nameof(value));

            lock (_lock)
            {
                var values = Read();
                values[key] = value;
                Directory.CreateDirectory(DataFolder);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
            }

            return Task.CompletedTask;
        }

        #region File

        private static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("ZALVONIA_DATA_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalvoNia")
                    : folder;
            }
        }

        private static string FilePath => Path.Combine(DataFolder, "securestorage.json");

        private static Dictionary<string, string> Read()
        {
            if (!File.Exists(FilePath))
                return new Dictionary<string, string>();

            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
        }

        #endregion
    }

    public static class AppInfo
    {
        private static Version Version => (Assembly.GetEntryAssembly() ?? typeof(AppInfo).Assembly).GetName().Version ?? new Version(1, 0, 0, 0);

        /// <summary>The version shown to users: major.minor.build of the entry program.</summary>
        public static string VersionString => Version.ToString(3);

        /// <summary>The build number: the revision of the entry program's version.</summary>
        public static string BuildString => Math.Max(Version.Revision, 0).ToString();
    }
}
