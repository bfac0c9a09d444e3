/*
 * Binds a UI Text on the same object, or failing that a TextMesh, to a localized text by ID so it
 * updates on every language change. It then removes this component, because the binding lives in
 * GameLanguage's callback list.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class UITextLanguageUpdate : MonoBehaviour
{
    public string textID;
    public string[] ImplementsText;
    void Awake()
    {
        var uitext = GetComponent<Text>();

        if (uitext != null)
        {
            GameLanguage.getText(textID, (string _text) =>
            {
                // The callback outlives this component and can run after the object is destroyed,
                // in which case Unity's null check returns early.
                if (uitext == null)
                {
                    return;
                }

                // Blank results, such as those for an unknown ID, leave the existing text in
                // place.
                if (_text.Trim().Length != 0)
                {
                    if (ImplementsText != null && ImplementsText.Length != 0)
                    {
                        // The text acts as a format string, so "Level {0}" with ImplementsText
                        // ["3"] becomes "Level 3".
                        uitext.text = string.Format(_text, ImplementsText);
                        return;
                    }
                    uitext.text = _text;
                }
            });
        }
        else
        {
            var textmesh = GetComponent<TextMesh>();
            if (textmesh != null)
            {
                GameLanguage.getText(textID, (string _text) =>
                {
                    if (textmesh == null)
                    {
                        return;
                    }

                    if (_text.Trim().Length != 0)
                    {
                        if (ImplementsText != null && ImplementsText.Length != 0)
                        {
                            textmesh.text = string.Format(_text, ImplementsText);
                            return;
                        }
                        textmesh.text = _text;
                    }
                });
            }
        }
        Destroy(this);
    }
}
