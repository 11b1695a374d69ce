// Stand-in for Plugin.Settings (Xam.Plugins.Settings, not served here): CrossSettings.Current keeps the values
// in settings.json in the data folder: ZALVONIA_DATA_DIR when set, else <local app data>/ZalvoNia. The file is
// read on every access, so a changed ZALVONIA_DATA_DIR (a fresh folder per test) takes effect at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
    /// <summary>
    /// Each member here takes only a key and a value, while the library's ISettings also takes an
    /// optional fileName argument and offers Remove, Clear and Contains, so code that uses those
    /// does not compile against this stub.
    /// </summary>
    public interface ISettings
    {
        bool AddOrUpdateValue(string key, string value);
        bool AddOrUpdateValue(string key, int value);
        bool AddOrUpdateValue(string key, float value);
        bool AddOrUpdateValue(string key, double value);
        bool AddOrUpdateValue(string key, decimal value);
        bool AddOrUpdateValue(string key, long value);
        bool AddOrUpdateValue(string key, bool value);
        bool AddOrUpdateValue(string key, DateTime value);
        bool AddOrUpdateValue(string key, Guid value);

        string GetValueOrDefault(string key, string defaultValue);
        int GetValueOrDefault(string key, int defaultValue);
        float GetValueOrDefault(string key, float defaultValue);
        double GetValueOrDefault(string key, double defaultValue);
        decimal GetValueOrDefault(string key, decimal defaultValue);
        long GetValueOrDefault(string key, long defaultValue);
        bool GetValueOrDefault(string key, bool defaultValue);
        DateTime GetValueOrDefault(string key, DateTime defaultValue);
        Guid GetValueOrDefault(string key, Guid defaultValue);
    }
}

namespace Plugin.Settings
{
    public static class CrossSettings
    {
        public static ISettings Current { get; } = new FileSettings();

        /// <summary>The folder that holds settings.json: ZALVONIA_DATA_DIR, else local app data/ZalvoNia.</summary>
        internal static string DataFolder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("ZALVONIA_DATA_DIR");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalvoNia")
                    : folder;
            }
        }
    }

    // Each value is kept as invariant text; a value is read back by the overload of its type
    // (text that does not parse as the asked type gives the default).
    internal class FileSettings : ISettings
    {
        #region Fields

        private static readonly object _lock = new object();

        #endregion

        #region Add or update

        public bool AddOrUpdateValue(string key, string value) => Set(key, value);
        public bool AddOrUpdateValue(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, double value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, decimal value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, long value) => Set(key, value.ToString(CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, bool value) => Set(key, value ? "true" : "false");
        public bool AddOrUpdateValue(string key, DateTime value) => Set(key, value.ToString("o", CultureInfo.InvariantCulture));
        public bool AddOrUpdateValue(string key, Guid value) => Set(key, value.ToString());

        #endregion

        #region Get

        public string GetValueOrDefault(string key, string defaultValue) => Get(key) ?? defaultValue;

        public int GetValueOrDefault(string key, int defaultValue) =>
            int.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public float GetValueOrDefault(string key, float defaultValue) =>
            float.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public double GetValueOrDefault(string key, double defaultValue) =>
            double.TryParse(Get(key), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public decimal GetValueOrDefault(string key, decimal defaultValue) =>
            decimal.TryParse(Get(key), NumberStyles.Number, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public long GetValueOrDefault(string key, long defaultValue) =>
            long.TryParse(Get(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        public bool GetValueOrDefault(string key, bool defaultValue) =>
            bool.TryParse(Get(key), out var v) ? v : defaultValue;

        public DateTime GetValueOrDefault(string key, DateTime defaultValue) =>
            DateTime.TryParse(Get(key), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var v) ? v : defaultValue;

        public Guid GetValueOrDefault(string key, Guid defaultValue) =>
            Guid.TryParse(Get(key), out var v) ? v : defaultValue;

        #endregion

        #region File

        private static string FilePath => Path.Combine(CrossSettings.DataFolder, "settings.json");

        private static string Get(string key)
        {
            lock (_lock)
            {
                return Read().TryGetValue(key, out var value) ? value : null;
            }
        }

        // A null value removes the key.
        private static bool Set(string key, string value)
        {
            lock (_lock)
            {
                var values = Read();

                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;

                Directory.CreateDirectory(CrossSettings.DataFolder);
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                return true;
            }
        }

        private static Dictionary<string, string> Read()
        {
            var path = FilePath;

            if (!File.Exists(path))
                return new Dictionary<string, string>();

            return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>();
        }

        #endregion
    }
}
