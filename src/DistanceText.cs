/*
 * Shows the current distance through the localized "{0} m" format and redraws it on each
 * OnDistanceChanged event. It resizes the parent container only when that container's Target is
 * this text. The format string is fetched again on every change.
 */
using UnityEngine;
using UnityEngine.UI;

public class DistanceText : MonoBehaviour
{
    Text textComponent;
    TextContainerResizer parentResizer;

    void Start()
    {
        textComponent = GetComponent<Text>();
        parentResizer = GetComponentInParent<TextContainerResizer>();
        if(parentResizer != null && parentResizer.Target != textComponent)
        {
            parentResizer = null;
        }

        OnDistanceChanged(GameData.Instance.Distance);
        GameData.Instance.OnDistanceChanged += OnDistanceChanged;
    }

    void OnDistanceChanged(int distance)
    {
        textComponent.text = string.Format(Localizer.Get("{0} m"), distance);
        if(parentResizer != null)
        {
            parentResizer.Resize();
        }
    }

    void OnDestroy()
    {
        GameData.Instance.OnDistanceChanged -= OnDistanceChanged;
    }
}
