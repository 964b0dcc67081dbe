using UnityEngine;
using UnityEngine.UI;

public class LanguageButtonController : MonoBehaviour
{
    public Sprite[] Flags;

    public string[] Languages;

    public Image Flag;

    public Text Language;

    private void Start()
    {
        // A language not in the list (a device language the game lacks) shows the first one.
        int index = Mathf.Max(GetCurrentLangIndex(), 0);

        Flag.sprite = Flags[index];
        Language.text = Languages[index];
    }

    private int GetCurrentLangIndex()
    {
        // Returns -1 when the current language is not in the list; Start then shows the first one,
        // and ChangeLanguage wraps -1 to 0.
        int index = -1;
        for (var i = 0; i < Languages.Length; i++)
        {
            if (Languages[i] == Localizer.Language)
            {
                index = i;
                break;
            }
        }
        return index;
    }

    public void ChangeLanguage()
    {
        int index = GetCurrentLangIndex();

        index = (index + 1) % Languages.Length;
        Localizer.Language = Languages[index];
        Flag.sprite = Flags[index];
        Language.text = Languages[index];

        // Refreshes every loaded TextLocalizer so visible text switches at once.
        foreach (var localizer in FindObjectsOfType<TextLocalizer>())
        {
            localizer.Localize();
        }
    }
}
