// Engine stand-in for UnityEngine.PlayerPrefs: keys kept in playerprefs.json in Application.persistentDataPath,
// written on every change so that a restart of the program finds them.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values = new Dictionary<string, string>();

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.json"); } }

        internal static void Load()
        {
            _values = File.Exists(FilePath)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(_values));
        }

        /// <summary>
        /// Writes the file at every change; Unity defers writing until Save or quit.
        /// </summary>
        static void Set(string key, string value) { _values[key] = value; Save(); }

        public static void SetInt(string key, int value) { Set(key, value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, value); }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // Also parses values SetString stored; Unity gives the default for them.
            return _values.TryGetValue(key, out string v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static bool HasKey(string key) { return _values.ContainsKey(key); }

        public static void DeleteKey(string key) { if (_values.Remove(key)) Save(); }
    }
}
