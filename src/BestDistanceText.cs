/*
 * Shows the best distance through the localized "{0} m" format, redraws it on every language
 * change, and resizes the parent container only when that container's Target is this text.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestDistanceText : MonoBehaviour
{
    void Start()
    {
        Show();
        Localizer.OnLanguageChanged += Show;
    }

    void OnDestroy()
    {
        Localizer.OnLanguageChanged -= Show;
    }

    void Show()
    {
        var text = GetComponent<Text>();
        text.text = string.Format(Localizer.Get("{0} m"), GameData.Instance.BestDistance);

        var resizer = GetComponentInParent<TextContainerResizer>();
        if (resizer != null && resizer.Target != text)
        {
            resizer = null;
        }

        if (resizer != null)
        {
            resizer.Resize();
        }
    }
}
