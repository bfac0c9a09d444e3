using UnityEngine;
using UnityEngine.UI;

public class LanguageButtonController : MonoBehaviour
{
	void Start ()
    {

	}

    public void AddLanguage(int add)
    {
        // Wraps in both directions. With two languages, index 0 plus -1 gives -1 % 2 = -1, which
        // is corrected to 1.
        int selectTextIndex = (LanguagePref.GetIndex(LanguagePref.country) + add) % LanguagePref.languageList.Length;
        if (selectTextIndex < 0)
        {
            selectTextIndex += LanguagePref.languageList.Length;
        }
        LanguagePref.country = LanguagePref.languageList[selectTextIndex];
        GameLanguage.UpdateLanguage();
    }
}
