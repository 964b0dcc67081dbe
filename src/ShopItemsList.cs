/*
 * Builds the shop list under this transform for one tab at a time: active spells, passive perks,
 * or consumables plus in-app purchases. Each Show method clears the old rows, adds a localized
 * info row, then instantiates prefabs in display order. Consumable rows get delegates that read
 * and raise GameData counts and log an analytics event. In-app buttons appear only after the
 * codeless store has initialized. A bought boost pack adds ten levels and rebuilds the tab without
 * its button.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;

public class ShopItemsList : MonoBehaviour 
{
	public ShopItemSpellController ShopItemPrefab;
	public ShopItemNoSpellController ShopItemNoSpellPrefab;
	public ShopItemConsumableController ShopItemConsumablePrefab;
	public GameObject ShopItemInfoPrefab;
	public GameObject ShopItemLevelPrefab;
	public IAPButton ShopItemInAppPrefab;
	public IAPButton BoostPackPrefab;

	public Sprite[] ConsumableSprites;

	void Clear ()
	{
		foreach (Transform child in transform)
		{
			// Destroy is deferred to the end of the frame, so new rows are appended after the old
			// ones until then.
			Destroy(child.gameObject);
		}
	}

	public void ShowActiveSpells ()
	{
		Clear();
		ShowInfo("You can use selected spell in game any time, by tapping button at corner of screen");
		var noSpellItem = Instantiate(ShopItemNoSpellPrefab, transform);
		// true selects the active-spell slot.
		noSpellItem.SetSpellType(true);
		LoadSpellsFrom(ItemsAsset.Instance.ActiveSpells.Values);
	}

	public void ShowPassiveSpells ()
	{
		Clear ();
		ShowInfo("Selected perk is always working during the game");
		var noSpellItem = Instantiate(ShopItemNoSpellPrefab, transform);
		noSpellItem.SetSpellType(false);
		LoadSpellsFrom(ItemsAsset.Instance.PassiveSpells.Values);
	}

	public void ShowConsumables ()
	{
		Clear ();
		ShowInfo ("This items can help you reach higher score, or faster earn some gold coins");
		
        var extraLifeShopItem = Instantiate(ShopItemConsumablePrefab, transform);
	    extraLifeShopItem.Initialize (() => GameData.Instance.ExtraLifes, () =>
	    {
	        GameData.Instance.ExtraLifes += 1;
	        SendConsBoughtEvent("life");
	    }, 50, Localizer.Get ("Extra life"), ConsumableSprites[0]);

        
        var surfShopItem = Instantiate(ShopItemConsumablePrefab, transform);
	    surfShopItem.Initialize (() => GameData.Instance.Surfings, () =>
	    {
	        GameData.Instance.Surfings += 1;
	        SendConsBoughtEvent("surf");
	    }, 40, Localizer.Get ("Surf first {0}\u00A0meters of level", SurfController.SurfDistance), ConsumableSprites[1]);

        // Rounds the average up to a multiple of 50: an average of 120 gives ceil(2.4) = 3, which
        // is 150.
        int doublerPrice = Mathf.CeilToInt(GameData.Instance.AverageCoinPerGame / 50f) * 50;
        var doublerShopItem = Instantiate(ShopItemConsumablePrefab, transform);
        doublerShopItem.Initialize (() => GameData.Instance.CoinDoublers, () =>
        {
            GameData.Instance.CoinDoublers += 1;
            SendConsBoughtEvent("doubler");
        }, doublerPrice, Localizer.Get("Double coins for one play"), ConsumableSprites[2]);

        // Without a ready store, the tab shows only the coin-priced items.
        if (!CodelessIAPStoreListener.initializationComplete)
        {
            return;
        }

        var iapButton = Instantiate(ShopItemInAppPrefab, transform);
        iapButton.onPurchaseComplete.AddListener(
            (product) =>
            {
                // The coin pack grants 5000 coins.
                GameData.Instance.Coins += 5000;
                SendConsBoughtEvent("iap");
                MessagesManager.Instance.ShowMessage(Localizer.Get("Purchase successful, thank you!"));
            });
        iapButton.onPurchaseFailed.AddListener(OnIapFailed);

	    // The boost pack is offered only until it has been bought.
	    if (!GameData.Instance.BoostPackBought)
	    {
	        var boostPackButton = Instantiate(BoostPackPrefab, transform);
	        boostPackButton.onPurchaseComplete.AddListener((product) =>
	        {
	            OnBoostPackBought();
            });
	        boostPackButton.onPurchaseFailed.AddListener(OnIapFailed);
	    }
	    
	}

    void OnBoostPackBought ()
    {
        GameData.Instance.Level += 10;
        GameData.Instance.BoostPackBought = true;
        SendConsBoughtEvent("boost");
        MessagesManager.Instance.ShowMessage(Localizer.Get("Purchase successful, thank you!"));
        if (GooglePlayGamesManager.Instance != null)
        {
            GooglePlayGamesManager.Instance.PostScore (Leaderboard.HighestLevel, GameData.Instance.Level);
            GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Win);
        }
        // Rebuilds the tab so the boost pack button disappears.
        ShowConsumables();
    }
    
    void OnIapFailed (Product product, PurchaseFailureReason purchaseFailureReason)
    {
        // A cancelled purchase shows no message.
        if (purchaseFailureReason == PurchaseFailureReason.UserCancelled) return;
        // A duplicate transaction for the boost pack is treated as a purchase that already went
        // through, and the pack is granted.
        if (purchaseFailureReason == PurchaseFailureReason.DuplicateTransaction &&
            product.definition.id == BoostPackPrefab.productId)
        {
            OnBoostPackBought();
            return;
        }
        MessagesManager.Instance.ShowMessage(Localizer.Get("Error while purchasing, please try again later"));
    }

    static void SendConsBoughtEvent (string name)
    {
        var data = new System.Collections.Generic.Dictionary<string, object>();
        data.Add("cons", name);
        data.Add("level", GameData.Instance.Level);
        data.Add("coins", GameData.Instance.Coins);
        UnityEngine.Analytics.Analytics.CustomEvent("consBought", data);


    }

    void LoadSpellsFrom (System.Collections.Generic.IEnumerable <Spell> spells)
	{
        // A header row goes before the first spell of each higher minimum level, but only while
        // that level is above the player's level. The headers group spells correctly only when
        // they arrive sorted by MinimumLevel.
        int lastMinLvl = -1;
		foreach (var spell in spells)
        {
            if (spell.MinimumLevel > lastMinLvl)
            {
                if (spell.MinimumLevel > GameData.Instance.Level)
                {
                    var textObject = Instantiate(ShopItemLevelPrefab, transform);
                    string text = string.Format (Localizer.Get ("This items require level {0}"), spell.MinimumLevel);
                    textObject.GetComponentInChildren<Text>().text = text;
                }

                lastMinLvl = spell.MinimumLevel;

            }
            var item = Instantiate(ShopItemPrefab, transform);
			item.SetSpell(spell);
		}
	}

	void ShowInfo (string text)
	{
		var item = Instantiate(ShopItemInfoPrefab, transform);
		// The text passed in is a localization key.
		item.GetComponentInChildren<Text>().text = Localizer.Get(text);
	}
}
