/*
 * Translates keys into the current language from a tab-separated table in Resources. One language
 * column is cached in a static dictionary. The cache is filled lazily on the first Get and emptied
 * whenever Language is set. Setting Language also stores it in PlayerPrefs and raises
 * OnLanguageChanged, so listeners can fetch fresh text. GetOrderNumber adds an ordinal suffix for
 * the two languages it knows.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Localizer
{
    public static event Action OnLanguageChanged;

    static Dictionary<string, string> Keys = new Dictionary<string, string>();

    public static string Language
    {
        get
        {
            // When nothing is stored, the system language's enum name is used, and it must match a
            // header cell in the table.
            return PlayerPrefs.GetString("Language", Application.systemLanguage.ToString());
        }
        set
        {
            PlayerPrefs.SetString("Language", value);
            // Emptying the cache makes the next Get reload from the new language's column.
            Keys.Clear();
            if (OnLanguageChanged != null)
            {
                OnLanguageChanged();
            }
            
        }
    }

    public static string Get (string key)
    {
        if (Keys.Count == 0)
        {
            Load();
        }
        string result;
        // Keys are stored lower-cased, so lookup ignores case. A missing key returns itself, so
        // untranslated text shows as written.
        if (Keys.TryGetValue(key.ToLowerInvariant (), out result))
        {
            return result;
        }
        else
        {
            Debug.LogWarning ("Invalid localization key: " + key.ToLowerInvariant ());
            return key;
        }
    }

    public static string Get(string key, params object [] parameters)
    {
        string pattern = Get(key);
        // When the key is missing, the key itself serves as the format pattern.
        return string.Format(pattern, parameters);
    }
    
    static void Load ()
    {
        var file = (TextAsset) Resources.Load ("Localization", typeof(TextAsset));
        if (file == null)
        {
            return;
        }
        var lines = file.text.Split(new []{'\n'}, StringSplitOptions.RemoveEmptyEntries);
            
        // -1 means the header row has not been read yet. The first non-empty line is that header
        // and holds the language names.
        int valueColumn = -1;
        foreach (var line in lines)
        {
            var columns = line.Split(new []{'\t'});
            if (valueColumn == -1)
            {
                for (int i = 0; i < columns.Length; i++)
                {
                    if (columns[i].Trim ('\r') == Language)
                    {
                        valueColumn = i;
                    }
                }
                // When no column matches, the first header cell becomes the stored language and
                // column 0 is used.
                if (valueColumn == -1)
                {
                    Language = columns[0].Trim('\r');
                    valueColumn = 0;
                }
                continue;
            }
            
            // Each later line maps its first cell to the chosen column, and a repeated key makes
            // Add throw. Trimming '\r' lets CRLF files work.
            Keys.Add (columns[0].Trim ('\r').ToLowerInvariant (), columns[valueColumn].Trim ('\r'));
        }
    }


    public static string GetOrderNumber (int number)
    {
        string descriptor = String.Empty;
        switch (Language)
        {
            case "English":
                descriptor = GetEnglishSuffix(number);
                break;
            case "Russian":
                descriptor = GetRussianSuffix(number);
                break;

        }
        // Languages other than the two listed get the bare number.
        return number + descriptor;
    }

    private static string GetEnglishSuffix (int number)
    {
        // A tens digit of 1 always takes "th": 11 gives "11th" and 112 gives "112th", but 21 gives
        // "21st".
        if ((number/10) % 10 == 1) return "th";
        switch (number % 10)
        {
            case 1:
                return "st";
            case 2:
                return "nd";
            case 3:
                return "rd";
            default:
                return "th";
        }
    }

    private static string GetRussianSuffix(int number)
    {
        // A number ending in 3 whose tens digit is not 1 gets "ем", and every other number gets
        // "ом": 3 gives "3ем", 13 gives "13ом".
        if ((number / 10) % 10 == 1) return "ом";
        switch (number % 10)
        {
            case 3:
                return "ем";
            default:
                return "ом";
        }
    }
}
