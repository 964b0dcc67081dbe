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
        int index = GetCurrentLangIndex();

        Flag.sprite = Flags[index];
        Language.text = Languages[index];
    }

    private int GetCurrentLangIndex()
    {
        // Returns -1 when the current language is not in the list; Start would then index out of
        // range, while ChangeLanguage wraps -1 to 0.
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
