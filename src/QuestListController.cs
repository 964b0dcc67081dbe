/*
 * Quest screen list. Each OnEnable clears the children and rebuilds: a level item, then either a
 * done message with an optional rewarded ad button, or one item per active quest with a skip
 * button. A boost pack purchase button can follow. Skip, purchase and ad handlers change quest or
 * game data and then call OnEnable again to redraw.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Advertisements;
using UnityEngine.Analytics;
using UnityEngine.UI;

public class QuestListController : MonoBehaviour {
	/// <summary>
	/// One placement id serves both the readiness check and Show.
	/// </summary>
	private const string AdPlacementId = "getOneMoreQuest";

	public QuestListItemController QuestListItemPrefab;
	public GameObject LevelListItemPrefab;
	public GameObject ShopItemInfoPrefab;
	public GameObject QuestItemAdsPrefab;
	public bool ShowBoostPack;
	public IAPButton BoostPackPrefab;
	public Color InactiveOrbColor = Color.gray;

	private void OnEnable () {
		// Destroy is deferred, so old items stay until the end of the frame while new ones are
		// added.
		Clear ();
		SpawnYourLevelItem ();

		if (QuestManager.Instance.ActiveQuests.Count == 0) {
			ShowInfo ("Good job, you've completed all the quests for today!");

			// The ad button appears only when the placement is ready and no ad was finished today.
			if (Advertisement.IsReady(AdPlacementId) && !IsAdWatchedToday()) {
				var questItemAds = Instantiate(QuestItemAdsPrefab, transform);
				questItemAds.GetComponentInChildren<Button>().onClick.AddListener(AdsButtonClicked);
			}
		}
		else {
			ShowInfo ("To rise your level, collect orbs by completing quests. Every day you get up to 3 new quests");
			for (int i = 0; i < QuestManager.Instance.ActiveQuests.Count; i++) {
				var quest = QuestManager.Instance.ActiveQuests [i];
				var questListItem = Instantiate (QuestListItemPrefab, transform);
				// QuestProgresses is read with the same index i as ActiveQuests.
				questListItem.Initialize (quest, QuestManager.Instance.QuestProgresses [i]);
				// A copy per pass: the for variable is a single shared variable, so lambdas
				// capturing i would all see the final count.
				var questNum = i;
				questListItem.GetComponentInChildren<Button> ().onClick.AddListener (() => {
					QuestManager.Instance.SkipQuest (questNum);
					OnEnable ();
				});
			}
		}

		// Shown only when enabled, not yet bought, and once codeless IAP has initialized.
		if (ShowBoostPack && !GameData.Instance.BoostPackBought && CodelessIAPStoreListener.initializationComplete) {
			var boostPack = Instantiate(BoostPackPrefab, transform);
			boostPack.onPurchaseComplete.AddListener(product => {
				OnBoostPackBought();
			});
			boostPack.onPurchaseFailed.AddListener(OnIAPFailed);
		}
	}

	static bool IsAdWatchedToday () {
		// Day 45 of year Y gives Y × 1000 + 45; DayOfYear stays below 1000, so two days never
		// share an index. Local time is used.
		int currentDayIndex = DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear;
		// The default 0 never matches a real day index, so no record means no ad watched.
		int adWatchedDayIndex = PlayerPrefs.GetInt ("AdWatchedDayIndex", 0);
		return currentDayIndex == adWatchedDayIndex;
	}

	void OnBoostPackBought () {
		GameData.Instance.Level += 10;
		GameData.Instance.BoostPackBought = true;
		MessagesManager.Instance.ShowMessage (Localizer.Get("Purchase successful, thank you!"));
		if (GooglePlayGamesManager.Instance != null) {
			GooglePlayGamesManager.Instance.PostScore(Leaderboard.HighestLevel, GameData.Instance.Level);
			GooglePlayGamesManager.Instance.UnlockAchievement(Achievement.Win);
		}
		// Refills the quest pool after the level jump.
		QuestManager.Instance.FillQuestPool ();
		var parameters = new System.Collections.Generic.Dictionary<string, object>();
		parameters.Add("cons", "boost");
		parameters.Add("level", GameData.Instance.Level);
		parameters.Add("coins", GameData.Instance.Coins);
		Analytics.CustomEvent("consBought", parameters);
		// Redraws so the boost pack item disappears now that it is bought.
		OnEnable ();
	}

	void OnIAPFailed (Product product, PurchaseFailureReason purchaseFailureReason) {
		// A cancelled purchase shows no message.
		if (purchaseFailureReason == PurchaseFailureReason.UserCancelled) {
			return;
		}

		// A duplicate transaction for the boost pack grants it as if just bought; other failures
		// show an error.
		if (purchaseFailureReason == PurchaseFailureReason.DuplicateTransaction && product.definition.id == BoostPackPrefab.productId) {
			OnBoostPackBought();
		}
		else {
			MessagesManager.Instance.ShowMessage (Localizer.Get("Error while purchasing, please try again later"));
		}
	}

	void AdsButtonClicked () {
		var options = new ShowOptions { resultCallback = AdsWatched };
		Advertisement.Show(AdPlacementId, options);
	}

	void AdsWatched(ShowResult result)
	{
		// Only a finished ad adds a quest and marks today; a skipped ad does nothing.
		if(result == ShowResult.Finished) {
			QuestManager.Instance.AddOneQuest();
			int currentDayIndex = DateTime.Now.Year * 1000 + DateTime.Now.DayOfYear;
			PlayerPrefs.SetInt ("AdWatchedDayIndex", currentDayIndex);
			OnEnable();
		} else if (result == ShowResult.Failed) {
			MessagesManager.Instance.ShowMessage (Localizer.Get("Error showing ad, check your connection"));
		}
	}

	void SpawnYourLevelItem () {
		var item = Instantiate (LevelListItemPrefab, transform);
		var levelText = string.Format (Localizer.Get ("Level {0}"), GameData.Instance.Level);
		var texts = item.GetComponentsInChildren<Text> ();
		// Relies on the prefab's Text order: level label first, orb count second.
		texts[0].text = levelText;
		texts[1].text = GameData.Instance.ExpirienceOrbs + "/" + GameData.Instance.OrbsRequiredForLevelUp ();
		var horizontalLayoutGroup = item.GetComponentInChildren<HorizontalLayoutGroup> ().transform;
		// Orb icons: required 5, earned 2, 8 icons leaves 0–1 lit, greys and freezes 2–4, and
		// removes 5–7.
		for (int i = 0; i < horizontalLayoutGroup.childCount; i++) {
			if (i >=  GameData.Instance.OrbsRequiredForLevelUp()) {
				Destroy(horizontalLayoutGroup.GetChild(i).gameObject);
			}
			else if (i >= GameData.Instance.ExpirienceOrbs) {
				horizontalLayoutGroup.GetChild(i).GetComponent<Image>().color = InactiveOrbColor;
				horizontalLayoutGroup.GetChild(i).GetComponent<Animator>().speed = 0;
			}
		}
	}

	void Clear () {
		foreach (Transform c in transform) {
			Destroy (c.gameObject);
		}
	}

	private void ShowInfo (string text) {
		var shopItemInfo = Instantiate (ShopItemInfoPrefab, transform);
		// The text is a key passed through the localizer.
		shopItemInfo.GetComponentInChildren<Text> ().text = Localizer.Get (text);
	}
}
