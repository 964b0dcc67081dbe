/*
 * Checks quests and levels against GameData, QuestManager and PlayerPrefs. Completed quests pay
 * orbs, and enough orbs raise the level with a coin reward. The day's quests are saved and
 * restored across relaunches, conditions limit which quests are given, and the quest list offers
 * skips, an ad and the boost pack. Most tests open the menu, set state directly on the singletons
 * and call the manager's methods. They then read saved values, reported Play Games scores and the
 * messages shown one per Engine step.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class QuestTests : GameTest
{
    /// <summary>
    /// First throws if ItemsAsset holds no quest of the given type.
    /// </summary>
    static Quest Quest(QuestType type)
    {
        return ItemsAsset.Instance.Quests.First(q => q.Type == type);
    }

    [Fact]
    public void ACompletedQuestGivesOrbsAndAMessageAndEnoughOrbsALevelWithCoins()
    {
        Menu();
        Load("menu");
        var quests = QuestManager.Instance;
        // The menu starts with two quests of different types.
        Assert.Equal(2, quests.ActiveQuests.Select(q => q.Type).Distinct().Count());
        Quests(QuestType.KillMonster, QuestType.CollectCoins);
        // Progress is saved at once under the key for the first quest slot. One more kill reaches
        // ten and completes the quest, which leaves only the coin quest and gives one orb but not
        // yet a level.
        quests.IncreaseProgress(QuestType.KillMonster, 9);
        Assert.Equal(9, PlayerPrefs.GetInt("Quest0Prog"));
        quests.IncreaseProgress(QuestType.KillMonster);
        Assert.Equal(QuestType.CollectCoins, quests.ActiveQuests.Single().Type);
        Assert.Equal(1, Data.ExpirienceOrbs);
        Assert.Equal(0, Data.Level);
        // The sound lives on with the manager through the menu's second load.
        Assert.True(quests.QuestCompleted != null && quests.QuestCompleted.isPlaying);

        // Fifty coins complete the second quest, and its orb reaches the 2 needed at level 0. So
        // the orbs reset to 0, the level becomes 1 with its 150 coins, and Play Games gets 1 as
        // the highest level.
        quests.IncreaseProgress(QuestType.CollectCoins, 50);
        Assert.Equal(1, Data.Level);
        Assert.Equal(0, Data.ExpirienceOrbs);
        Assert.Equal(150, Data.Coins);
        Assert.Equal(1, PlayGamesPlatform.Instance.Scores["HighestLevel"]);
        // Select is lazy, so each step runs while Assert.Equal reads the texts. The two quest
        // messages must come before the level and reward messages.
        var shown = Enumerable.Range(0, 4).Select(i =>
        {
            Engine.Step();
            return MessagesManager.Instance.MessageText.text;
        });
        Assert.Equal(new[] { "You've completed \"Kill 10 enemies\" quest!", "You've completed \"Collect 50 coins\" quest!",
            "You've reached level 1!", "Level reward: 150 coins" }, shown);

        // Without a games manager a level is still reached and told.
        GooglePlayGamesManager.Instance = null;
        // Setting the orbs to exactly the amount needed is enough for IncreaseLevelIfNeeded to
        // raise the level.
        Data.ExpirienceOrbs = Data.OrbsRequiredForLevelUp();
        quests.IncreaseLevelIfNeeded();
        Assert.Equal(2, Data.Level);
        Engine.Step();
        Assert.Equal("You've reached level 2!", MessagesManager.Instance.MessageText.text);
    }

    [Fact]
    public void OrbsNeededAndLevelRewardsGrowWithTheLevelUpToTheirCaps()
    {
        // Each level is set inside the lazy Select just before its own read, during Assert.Equal.
        // The orbs needed grow from 2 at level 0 to 6 at level 12 and stay at 6 from there.
        var needed = new[] { 0, 5, 6, 12, 20 }.Select(level =>
        {
            Data.Level = level;
            return Data.OrbsRequiredForLevelUp();
        });
        Assert.Equal(new[] { 2, 3, 4, 6, 6 }, needed);
        // Rewards stay at 150 up to level 3, are 225 at level 4, and stay at 450 from level 10 on.
        var rewards = new[] { 1, 3, 4, 10, 20 }.Select(level =>
        {
            Data.Level = level;
            return Data.CoinsForAchieveingLevel();
        });
        Assert.Equal(new[] { 150, 150, 225, 450, 450 }, rewards);
    }

    [Fact]
    public void TodaysQuestsAreKeptAcrossLaunchesAndANewDayFillsThePool()
    {
        Menu();
        // Skipping quest 0 leaves only quest 1. After the manager is destroyed and the menu
        // reloaded, that same quest object must come back alone.
        var kept = QuestManager.Instance.ActiveQuests[1];
        QuestManager.Instance.SkipQuest(0);
        Object.Destroy(QuestManager.Instance.gameObject);
        Load("menu");
        Assert.Same(kept, QuestManager.Instance.ActiveQuests.Single());

        // DayIndex 0 marks the saved quests as belonging to an earlier day, so the reload tops the
        // list back up to two with the kept quest first.
        PlayerPrefs.SetInt("DayIndex", 0);
        Object.Destroy(QuestManager.Instance.gameObject);
        Load("menu");
        Assert.Equal(2, QuestManager.Instance.ActiveQuests.Count);
        Assert.Same(kept, QuestManager.Instance.ActiveQuests[0]);
    }

    [Fact]
    public void ConditionsDecideWhichQuestsMayBeGiven()
    {
        var magnet = Quest(QuestType.MagnetCoins).Condition;
        var best = Quest(QuestType.TravelMeters).Condition;
        var level = Quest(QuestType.KillGhost).Condition;
        var zone = Quest(QuestType.FinishDesert).Condition;
        // On fresh data none of the four conditions holds. A bought magnet, a distance of 150,
        // level 2 and last opened zone 3 must make each of them hold.
        Assert.False(magnet.IsFulfilled() || best.IsFulfilled() || level.IsFulfilled() || zone.IsFulfilled());
        Data.SetSpellBought(SpellType.Magnet);
        Data.Distance = 150;
        Data.Level = 2;
        Data.LastOpenedZone = 3;
        Assert.True(magnet.IsFulfilled() && best.IsFulfilled() && level.IsFulfilled() && zone.IsFulfilled());

        // After a restart, 40 rounds of skipping and adding must keep every quest either without a
        // condition or with one that holds, always of two distinct types.
        Engine.Reset();
        Menu();
        for (int i = 0; i < 40; i++)
        {
            QuestManager.Instance.SkipQuest(0);
            QuestManager.Instance.AddOneQuest();
            Assert.All(QuestManager.Instance.ActiveQuests, q => Assert.True(q.Condition == null || q.Condition.IsFulfilled()));
            Assert.Equal(2, QuestManager.Instance.ActiveQuests.Select(q => q.Type).Distinct().Count());
        }
    }

    [Fact]
    public void TheQuestListShowsLevelOrbsAndQuestsAndSkipsThemThenOffersAnAd()
    {
        Menu();
        // One orb at level 0 must show as 1/2, since 2 orbs are needed at that level.
        Data.ExpirienceOrbs = 1;
        Find<MenuManager>().OpenQuests();
        Engine.Step();
        var list = Find<QuestListController>();
        var level = list.transform.GetChild(0).GetComponentsInChildren<Text>();
        Assert.Equal(new[] { "Level 0", "1/2" }, level.Take(2).Select(t => t.text));
        Assert.Equal(2, list.GetComponentInChildren<HorizontalLayoutGroup>().transform.childCount);
        var items = list.GetComponentsInChildren<QuestListItemController>();
        Assert.Equal(2, items.Length);
        var quest = QuestManager.Instance.ActiveQuests[0];
        Assert.Equal(quest.LocalizedDescription, items[0].Description.text);
        Assert.Equal("0/" + quest.RequiredProgress, items[0].Progress.text);
        // The reward row must hold as many children as the quest's Reward value.
        Assert.Equal(quest.Reward, items[0].Reward.childCount);

        // The first item's button skips that quest. Ads are marked ready before the remaining
        // quest is skipped, after which the list is empty and shows the all-done text.
        items[0].GetComponentInChildren<Button>().onClick.Invoke();
        Engine.Step();
        Engine.AdsReady = true;
        list.GetComponentInChildren<QuestListItemController>().GetComponentInChildren<Button>().onClick.Invoke();
        Engine.Step();
        Assert.Empty(QuestManager.Instance.ActiveQuests);
        Assert.Contains(list.GetComponentsInChildren<Text>(), t => t.text == "Good job, you've completed all the quests for today!");

        // A finished ad through Watch must add one quest and remove the Watch button.
        Engine.AdResult = UnityEngine.Advertisements.ShowResult.Finished;
        Child<Button>(list, "Watch").onClick.Invoke();
        Engine.Step();
        Assert.Single(QuestManager.Instance.ActiveQuests);
        Assert.Single(list.GetComponentsInChildren<QuestListItemController>());
        Assert.Null(Child<Button>(list, "Watch"));
    }

    [Fact]
    public void TheBoostPackIsOfferedOnceTheStoreIsReadyAndGivesTenLevels()
    {
        Menu();
        Find<MenuManager>().OpenQuests();
        var list = Find<QuestListController>();
        // No boost button shows before the store reports its initialization as complete. Closing
        // and reopening the quests rebuilds the list with the button.
        Assert.Null(list.GetComponentInChildren<IAPButton>());
        CodelessIAPStoreListener.initializationComplete = true;
        Find<MenuManager>().Close();
        Find<MenuManager>().OpenQuests();
        var pack = list.GetComponentInChildren<IAPButton>();
        // A cancelled purchase changes nothing. A completed one gives 10 levels, marks the pack
        // bought, adds a third quest, removes the button and shows the thanks message.
        pack.onPurchaseFailed.Invoke(new Product("boost_pack"), PurchaseFailureReason.UserCancelled);
        Assert.Equal(0, Data.Level);

        pack.onPurchaseComplete.Invoke(new Product("boost_pack"));
        Engine.Step();
        Assert.Equal(10, Data.Level);
        Assert.True(Data.BoostPackBought);
        Assert.Equal(3, QuestManager.Instance.ActiveQuests.Count);
        Assert.Null(list.GetComponentInChildren<IAPButton>());
        Assert.Equal("Purchase successful, thank you!", MessagesManager.Instance.MessageText.text);

        // The third quest is saved too, so a relaunch that day keeps it.
        var saved = QuestManager.Instance.ActiveQuests.ToArray();
        Object.Destroy(QuestManager.Instance.gameObject);
        Load("menu");
        // Assert.Equal compares the saved array with the reloaded list item by item, in order.
        Assert.Equal(saved, QuestManager.Instance.ActiveQuests);
    }
}
