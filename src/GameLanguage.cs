/*
 * Loads a per-language text resource named after the current language setting, parses it into
 * name/text pairs and serves lookups by name. Texts are parsed lazily on first access. Switching
 * language reparses the file and then runs every callback registered through the callback overload
 * of getText, so bound labels refresh themselves.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class GameLanguage
{
    [Serializable]
    public class GameText
    {
        [SerializeField]
        public string font;
        [SerializeField]
        public string name;
        [SerializeField]
        public string text;

        public GameText(string font, string name, string text)
        {
            this.font = font;
            this.name = name;
            this.text = text;
        }
    }

    private static GameTexts _gameTexts;
    public static GameTexts gameTexts
    {
        get
        {
            if (_gameTexts == null)
            {
                _gameTexts = new GameTexts(loadLanguageFile());
            }
            return _gameTexts;
        }
    }

    private static string languageFolder = "Language/";
    public class GameTexts
    {
        [SerializeField]
        public GameText[] values;
        public string defaultFont;

        public GameTexts(string str)
        {
            List<GameText> texts = new List<GameText>();
            // Each line is "name|text". Lines with fewer than two parts, or with an empty name or
            // text, are skipped, parts after the second are ignored, and a literal backslash-n in
            // the text becomes a real line break.
            var lines = str.Split(new char[] { '\n' });
            foreach (var line in lines)
            {
                if (line.Length <= 0) continue;
                var subStr = line.Split(new char[] { '|' });
                if (subStr.Length < 2)
                {
                    continue;
                }
                var name = subStr[0];
                var text = subStr[1];
                if (name.Length > 0 && text.Length > 0)
                {
                    text = text.Replace("\\n", "\n");
                    texts.Add(new GameText(null, name, text));
                }
            }
            values = texts.ToArray();
        }

        public string getText(string name)
        {
            if (name.Equals("") || name.Length == 0)
            {
                return "";
            }

            // Matching is case-insensitive and the first match wins; an unknown name logs an error
            // and returns an empty string.
            foreach (GameText gameText in values)
            {
                if (gameText.name.ToLower().Equals(name.ToLower()))
                {
                    return gameText.text;
                }
            }

            Debug.LogError("Error text at nameID=" + name);
            return "";
        }

        public string getFont(string name)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i].name.ToLower().Equals(name.ToLower()))
                {
                    return values[i].font;
                }
            }

            Debug.LogError("Error FONT at nameID=" + name);
            return "";
        }
    }

    public static string getText(string nameID)
    {
        return gameTexts.getText(nameID);
    }

    /// <summary>
    /// Sets the value once immediately and keeps the delegate registered for the rest of the
    /// program, so each later UpdateLanguage call sets it again. Exceptions thrown by it are
    /// swallowed.
    /// </summary>
    public static void getText(string nameID, Action<string> setValue)
    {
        setValue(gameTexts.getText(nameID));
        onLanguageUpdate += () =>
        {
            try
            {
                setValue(gameTexts.getText(nameID));
            }
            catch (Exception)
            {

            }
        };
    }

    public static Action onLanguageUpdate = () => { };
    public static void UpdateLanguage()
    {
        // The new texts must be in place before the callbacks run, because each callback looks up
        // its text again.
        _gameTexts = new GameTexts(loadLanguageFile());
        onLanguageUpdate();
    }

    static string loadLanguageFile()
    {
        // Loads Resources/Language/<language name> as a TextAsset; a missing file yields an empty
        // string, which parses to no texts.
        TextAsset languageFile = (TextAsset)Resources.Load(languageFolder + LanguagePref.country, typeof(TextAsset));
        if (languageFile != null)
        {
            return languageFile.text;
        }
        return "";
    }
}
