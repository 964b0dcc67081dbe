using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits the width of this box to its text.
/// </summary>
public class TextContainerResizer : MonoBehaviour
{
    public Text Target;
    public float Padding = 40f;

    public void Resize()
    {
        var rectTransform = (RectTransform)transform;
        rectTransform.sizeDelta = new Vector2(Target.preferredWidth + Padding, rectTransform.sizeDelta.y);
    }
}
