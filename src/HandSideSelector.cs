using UnityEngine;

/// <summary>
/// The HUD is laid out for the right hand; for the left hand its listed elements are mirrored.
/// </summary>
public class HandSideSelector : MonoBehaviour
{
    public RectTransform[] Elements;

    private bool leftHand;

    private void Start()
    {
        SetHand(PlayerPrefs.GetInt("LeftHandMode", 0) > 0);
    }

    public void SetHand(bool leftHand)
    {
        if (this.leftHand == leftHand)
        {
            return;
        }
        this.leftHand = leftHand;

        foreach (var element in Elements)
        {
            element.anchorMin = new Vector2(1 - element.anchorMin.x, element.anchorMin.y);
            element.anchorMax = new Vector2(1 - element.anchorMax.x, element.anchorMax.y);
            element.anchoredPosition = new Vector2(-element.anchoredPosition.x, element.anchoredPosition.y);
        }
    }
}
