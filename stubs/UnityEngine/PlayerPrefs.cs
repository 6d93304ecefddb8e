// Stands in for the Unity engine: PlayerPrefs in memory. The host loads them from a file and saves
// them back (Load, Save), so progress stays between runs.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in this dictionary until the host calls Save with a path. Unity's
        /// PlayerPrefs has no Load or Save(path), and it writes its store to disk by itself when
        /// the application quits.
        /// </summary>
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            return _values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            _values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return _values.TryGetValue(key, out object v) && v is float f ? f : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            _values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return _values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            _values[key] = value;
        }

        public static bool HasKey(string key)
        {
            return _values.ContainsKey(key);
        }

        public static void DeleteKey(string key)
        {
            _values.Remove(key);
        }

        public static void DeleteAll()
        {
            _values.Clear();
        }

        /// <summary>Each pref as "key = value", sorted by key. For the host's prefs command.</summary>
        public static IEnumerable<string> Dump()
        {
            var keys = new List<string>(_values.Keys);
            keys.Sort(System.StringComparer.Ordinal);
            foreach (string key in keys)
                yield return key + " = " + System.Convert.ToString(_values[key], CultureInfo.InvariantCulture);
        }

        public static void Load(string path)
        {
            if (!File.Exists(path) || new FileInfo(path).Length == 0)
                return;
            var saved = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(path));
            foreach (KeyValuePair<string, string[]> entry in saved)
            {
                string text = entry.Value[1];
                if (entry.Value[0] == "int")
                    _values[entry.Key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (entry.Value[0] == "float")
                    _values[entry.Key] = float.Parse(text, CultureInfo.InvariantCulture);
                else
                    _values[entry.Key] = text;
            }
        }

        public static void Save(string path)
        {
            var saved = new SortedDictionary<string, string[]>(System.StringComparer.Ordinal);
            foreach (KeyValuePair<string, object> entry in _values)
            {
                string type = entry.Value is int ? "int" : entry.Value is float ? "float" : "string";
                saved[entry.Key] = new[] { type, System.Convert.ToString(entry.Value, CultureInfo.InvariantCulture) };
            }
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonSerializer.Serialize(saved));
        }
    }
}
