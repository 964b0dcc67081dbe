/*
 * Shows GameData's coin count and refreshes it on each OnCoinsChanged event. It resizes the parent
 * container only when that container's Target is this text. The x2 badge reflects the coin doubler
 * state once, at Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class CoinsText : MonoBehaviour
{
    public GameObject CoinsX2Badge;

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

        OnCoinsChanged(GameData.Instance.Coins);
        GameData.Instance.OnCoinsChanged += OnCoinsChanged;

        if(CoinsX2Badge != null)
        {
            CoinsX2Badge.SetActive(GameStateController.Instance.CoinDoublerActive);
        }
    }

    void OnCoinsChanged(int coins)
    {
        textComponent.text = coins.ToString();
        if (parentResizer != null)
        {
            parentResizer.Resize();
        }
    }

    void OnDestroy()
    {
        GameData.Instance.OnCoinsChanged -= OnCoinsChanged;
    }
}
