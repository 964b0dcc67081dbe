/*
 * One shop row for a countable item. It shows the owned count as a badge and the price, and keeps
 * the buy button enabled only while the player's coins cover the price. Initialize must run before
 * Start, because Start calls the count delegate. Buy spends the coins, runs the item's own
 * purchase callback and refreshes the row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class ShopItemConsumableController : MonoBehaviour 
{
	public Text PriceText;
	public Text DescriptionText;
	public Image Icon;

	public Image BadgeImage;
	public Text BadgeText;

	Button buttonComponent;

	public Color InactiveColor;
	Color activeColor;

	Func<int> getCount;
	Action onBought;
	int price;
	
	public void Initialize (Func<int> getCount, Action onBought, int price, string description, Sprite icon)
	{
		this.getCount = getCount;
		this.onBought = onBought;
		this.price = price;
		this.Icon.sprite = icon;
		this.DescriptionText.text = description;
	}

	void Start () 
	{
		buttonComponent = GetComponent<Button>();
		activeColor = BadgeImage.color;
		UpdateBadge(getCount ());
		// The button follows the coins, so an item that costs more than the player has stays off.
		GameData.Instance.OnCoinsChanged += OnCoinsChanged;
	}

	void OnCoinsChanged (int coins)
	{
		buttonComponent.interactable = coins >= price;
	}

	void OnDestroy ()
	{
		// Unsubscribes, so the shared GameData stops calling a destroyed row.
		GameData.Instance.OnCoinsChanged -= OnCoinsChanged;
	}

	void UpdateBadge (int consumableCount)
	{
		// A zero count gets InactiveColor. The active colour is the badge colour captured in
		// Start.
		if (consumableCount > 0)
		{
			BadgeImage.color = activeColor;
			BadgeText.text = consumableCount.ToString ();
		}
		else
		{
			BadgeImage.color = InactiveColor;
			BadgeText.text = "0";
		}
		PriceText.text = price.ToString ();
		buttonComponent.interactable = GameData.Instance.Coins >= price;
	}

	public void Buy ()
	{
		GameData.Instance.Coins -= price;
		onBought();
		UpdateBadge (getCount ());
	}
}
