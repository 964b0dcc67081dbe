/*
 * Treats a Text's starting content as a localization key and replaces it with the translation,
 * then repeats that on every language change.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
    private Text textComponent;
    string key;

    void Start()
    {
        textComponent = GetComponent<Text>();
        // Read once, before Localize overwrites the text.
        key = textComponent.text;
        Localize ();
        // Follows a language switch even while its panel is closed.
        Localizer.OnLanguageChanged += Localize;
    }

    void OnDestroy()
    {
        Localizer.OnLanguageChanged -= Localize;
    }

    public void Localize ()
    {
        textComponent.text = Localizer.Get(key);
    }
}
