/*
 * Holds the supported language names and the selected language, which is saved as a string
 * preference under "language".
 */
using System.Linq;
using UnityEngine;

public static class LanguagePref
{
    public static string[] languageList = new string[]
    {
        "english",
        "vietnamese"
    };

    private static GameStringPreference _country;
    public static string country
    {
        get
        {
            if (_country == null)
            {
                _country = new GameStringPreference("language", null);
                // On first run with no saved choice, the device's system language name is matched
                // case-insensitively against the list, falling back to the first entry.
                if (!PlayerPrefs.HasKey("language"))
                {
                    if (languageList.ToList().Exists(lang => lang.Equals(Application.systemLanguage.ToString(), System.StringComparison.InvariantCultureIgnoreCase)))
                    {
                        _country.value = languageList.ToList().Find(lang => lang.Equals(Application.systemLanguage.ToString(), System.StringComparison.InvariantCultureIgnoreCase));
                    }
                    else
                    {
                        _country.value = languageList[0];
                    }
                }
            }
            return _country.value;
        }
        set
        {
            // Names not in the list are ignored, leaving the stored language unchanged.
            if (languageList.ToList().Exists(lang => lang.Equals(value, System.StringComparison.InvariantCultureIgnoreCase)))
            {
                _country.value = value;
            }
        }
    }

    public static int GetIndex(string name)
    {
        // Returns the case-insensitive position of a name, or 0 when it is not found, because
        // FindIndex's -1 is raised to 0.
        return Mathf.Max(languageList.ToList().FindIndex(lang => lang.Equals(name, System.StringComparison.InvariantCultureIgnoreCase)), 0);
    }
}
