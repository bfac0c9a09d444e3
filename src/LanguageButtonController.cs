/*
 * Steps the selected language forward or backward through the list, wrapping around, and reloads
 * game texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LanguageButtonController : MonoBehaviour
{
	void Start ()
    {

	}

    public void AddLanguage(int add)
    {
        // C# % keeps the sign, so index 0 with add -1 gives -1, which then wraps to the last
        // language.
        int languageIndex = (LanguagePref.GetIndex(LanguagePref.country) + add) % LanguagePref.languageList.Length;
        if (languageIndex < 0)
        {
            languageIndex += LanguagePref.languageList.Length;
        }
        LanguagePref.country = LanguagePref.languageList[languageIndex];
        GameLanguage.UpdateLanguage();
    }
}
