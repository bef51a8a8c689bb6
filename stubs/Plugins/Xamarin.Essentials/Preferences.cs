// Stand-in for Xamarin.Essentials (not served here): Preferences kept in a file in the app-data folder.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static string PathOfFile => Path.Combine(FileSystem.AppDataDirectory, "preferences.json");

        public static bool ContainsKey(string key) => Load().ContainsKey(key);

        public static string Get(string key, string defaultValue) => Load().TryGetValue(key, out var v) ? v : defaultValue;

        public static bool Get(string key, bool defaultValue) => bool.TryParse(Get(key, (string)null), out var v) ? v : defaultValue;

        public static int Get(string key, int defaultValue) =>
            int.TryParse(Get(key, (string)null), NumberStyles.Integer, CultureInfo.InvariantCulture, out var v) ? v : defaultValue;

        /// <summary>
        /// Unlike Essentials, which uses the platform's preference store, each Set rewrites the
        /// whole JSON file and keeps bools and ints as text.
        /// </summary>
        public static void Set(string key, string value)
        {
            var all = Load();
            if (value == null) all.Remove(key); else all[key] = value;
            File.WriteAllText(PathOfFile, JsonSerializer.Serialize(all));
        }

        public static void Set(string key, bool value) => Set(key, value.ToString());

        public static void Set(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static Dictionary<string, string> Load() =>
            File.Exists(PathOfFile) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(PathOfFile)) : new Dictionary<string, string>();
    }
}
