using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace CalriRio
{
    /// <summary>
    /// Lists and dictionaries kept in PlayerPrefs, each as one JSON string under its key, such as
    /// [1,2] or {"1":5}; a missing key gives an empty one.
    /// </summary>
    public static class PlayerPrefsX
    {
        public static List<int> GetIntList(string key)
        {
            return Get<List<int>>(key);
        }

        public static List<bool> GetBoolList(string key)
        {
            return Get<List<bool>>(key);
        }

        public static List<string> GetStringList(string key)
        {
            return Get<List<string>>(key);
        }

        public static Dictionary<int, int> GetIntDictionary(string key)
        {
            return Get<Dictionary<int, int>>(key);
        }

        static T Get<T>(string key) where T : new()
        {
            if (!PlayerPrefs.HasKey(key))
                return new T();
            return JsonSerializer.Deserialize<T>(PlayerPrefs.GetString(key)) ?? new T();
        }
    }
}
