using UnityEngine;
using UnityEngine.UI;

public class TextLocalizer : MonoBehaviour
{
    private Text textComponent;
    string key;

    void Start()
    {
        textComponent = GetComponent<Text>();
        key = textComponent.text;
        Localize ();
    }

    public void Localize ()
    {
        textComponent.text = Localizer.Get(key);
    }
}
