/*
 * Cycles LocalizationManager through all languages every three seconds, starting three seconds
 * after Start.
 */
using UnityEngine;

namespace I2.Loc
{
    public class ToggleLanguage : MonoBehaviour
    {
        void Start()
        {
            Invoke("test", 3);
        }

        void test()
        {
            var languages = LocalizationManager.GetAllLanguages();
            int CurLanguageIdx = languages.IndexOf(LocalizationManager.CurrentLanguage);
            // An unknown current language restarts at the first; otherwise the index wraps, e.g.
            // the last of 3 goes to 0.
            if (CurLanguageIdx < 0)
                CurLanguageIdx = 0;
            else
                CurLanguageIdx = (CurLanguageIdx + 1) % languages.Count;
            LocalizationManager.CurrentLanguage = languages[CurLanguageIdx];

            Invoke("test", 3);
        }
    }
}
