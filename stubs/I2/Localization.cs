// Stands in for the I2 Localization plug-in, with one language source: the table
// Resources/I2Languages.csv (a Key column, then a column per language). The current language is kept
// in PlayerPrefs; it starts as the kept one, else the system's when the table has it, else the first;
// a term translates into it.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        static List<string> _languages;
        static Dictionary<string, string[]> _terms;
        static string _current;
        const string PREF_LANGUAGE = "I2 Language";

        static void Load()
        {
            if (_languages != null)
                return;
            _languages = new List<string>();
            _terms = new Dictionary<string, string[]>();
            string[] rows = Resources.Load<TextAsset>("I2Languages").text.Replace("\r", string.Empty).Split('\n');
            string[] header = rows[0].Split(',');
            for (int i = 1; i < header.Length; i++)
                _languages.Add(header[i]);
            for (int r = 1; r < rows.Length; r++)
            {
                string[] columns = rows[r].Split(',');
                if (columns.Length > 1)
                    _terms[columns[0]] = columns;
            }
        }

        public static string CurrentLanguage
        {
            get
            {
                Load();
                if (_current == null)
                {
                    string kept = PlayerPrefs.GetString(PREF_LANGUAGE);
                    string system = GetSupportedLanguage(Application.systemLanguage.ToString());
                    _current = _languages.Contains(kept) ? kept : string.IsNullOrEmpty(system) ? _languages[0] : system;
                }
                return _current;
            }
            set
            {
                _current = value;
                PlayerPrefs.SetString(PREF_LANGUAGE, value);
                Debug.Log("LocalizationManager: language " + value);
            }
        }

        public static List<string> GetAllLanguages()
        {
            Load();
            return new List<string>(_languages);
        }

        public static bool HasLanguage(string language)
        {
            return GetAllLanguages().Contains(language);
        }

        /// <summary>The table's name for the language, or empty when it is not in the table.</summary>
        public static string GetSupportedLanguage(string language)
        {
            return HasLanguage(language) ? language : string.Empty;
        }

        /// <summary>The term in the current language, or null without a translation.</summary>
        public static string GetTermTranslation(string term)
        {
            Load();
            string[] row;
            int column = _languages.IndexOf(CurrentLanguage) + 1;
            if (column > 0 && _terms.TryGetValue(term, out row) && column < row.Length && row[column].Length > 0)
                return row[column];
            return null;
        }
    }

    public class LanguageSource : MonoBehaviour
    {
        public List<string> GetLanguages()
        {
            return LocalizationManager.GetAllLanguages();
        }
    }

    public class Localize : MonoBehaviour
    {
        /// <summary>The translation being applied, which an OnModifyLocalization callback may change.</summary>
        public static string MainTranslation;
    }
}
