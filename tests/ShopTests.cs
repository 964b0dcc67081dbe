/*
 * Drives the menu shop and the in-run spell button: buying and selecting active and passive
 * spells, consumables priced in coins, store products that appear once the purchasing listener is
 * initialized, and what each spell does in a run. Spells come from ItemsAsset, through Active or
 * the PassiveSpells table, and are set on Data before Zone so the run starts with them.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    /// <summary>
    /// Reads an active spell from ItemsAsset so a test can set Data.ActiveSpell before loading a
    /// zone.
    /// </summary>
    static Spell Active(SpellType type)
    {
        return ItemsAsset.Instance.ActiveSpells[type];
    }

    [Fact]
    public void TheShopListsSpellsUnderLevelHeadersBuysSelectsAndSelectsNone()
    {
        Data.Coins = 1000;
        Menu();
        Find<MenuManager>().OpenShop();
        Engine.Step();
        var list = Find<ShopItemsList>();
        // Level headers group the spells, and four price buttons follow in list order.
        var headers = list.GetComponentsInChildren<Text>().Select(t => t.text).Where(t => t.StartsWith("This items require")).ToArray();
        Assert.Equal(new[] { "This items require level 1", "This items require level 3", "This items require level 5" }, headers);
        var items = list.GetComponentsInChildren<ShopItemSpellController>();
        Assert.Equal(new[] { "100", "150", "300", "400" }, items.Select(i => i.ButtonText.text));
        // The second spell's button is disabled, and even calling OnClick directly leaves the
        // coins at 1000.
        Assert.False(items[1].GetComponent<Button>().interactable);
        items[1].OnClick();
        Assert.Equal(1000, Data.Coins);

        // Buying the 100-coin spell leaves 900, marks it bought and selects it. Selecting No spell
        // clears the active spell and swaps the labels. Clicking the bought spell again costs
        // nothing.
        items[0].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(900, Data.Coins);
        Assert.True(Data.IsSpellBought(SpellType.Chunk));
        Assert.Equal(SpellType.Chunk, Data.ActiveSpell.SpellType);
        Assert.Equal("selected", items[0].ButtonText.text);
        var none = list.GetComponentInChildren<ShopItemNoSpellController>();
        Assert.Equal("select", none.ButtonText.text);
        none.GetComponent<Button>().onClick.Invoke();
        Assert.Null(Data.ActiveSpell);
        Assert.Equal("selected", none.ButtonText.text);
        Assert.Equal("select", items[0].ButtonText.text);
        items[0].OnClick();
        Assert.Equal(900, Data.Coins);

        // The passive tab reuses the same list, with perk descriptions and No perk.
        Find<MenuManager>().OpenPassiveSpellsShopTab();
        Engine.Step();
        Assert.Equal(new[] { "Coins fly to you", "Get coins for killed enemies" }, list.GetComponentsInChildren<ShopItemSpellController>().Select(i => i.DescriptionText.text));
        Assert.Equal("No perk", list.GetComponentInChildren<ShopItemNoSpellController>().DescriptionText.text);
    }

    [Fact]
    public void ConsumablesAreBoughtWithCoinsAndStoreItemsWaitForTheStore()
    {
        Data.Coins = 100;
        Data.AverageCoinPerGame = 120;
        Menu();
        var menu = Find<MenuManager>();
        menu.OpenShop();
        menu.OpenBonusesShopTab();
        Engine.Step();
        var list = Find<ShopItemsList>();
        var items = list.GetComponentsInChildren<ShopItemConsumableController>();
        Assert.Equal(new[] { "50", "40", "150" }, items.Select(i => i.PriceText.text));
        Assert.Equal("Surf first 75\u00A0meters of level", items[1].DescriptionText.text);
        // With 100 coins the 150-coin item is disabled.
        Assert.False(items[2].GetComponent<Button>().interactable);
        // Buying the 50-coin life leaves 50 and sets the badge to 1; the store buttons are absent
        // while the listener is uninitialized.
        items[0].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(1, Data.ExtraLifes);
        Assert.Equal(50, Data.Coins);
        Assert.Equal("1", items[0].BadgeText.text);
        Assert.Null(list.GetComponentInChildren<IAPButton>());
        // Every item follows the coins, not only the one bought.
        items[1].GetComponent<Button>().onClick.Invoke();
        Assert.Equal(10, Data.Coins);
        Assert.False(items[0].GetComponent<Button>().interactable);

        // Once the listener is initialized, reopening the tab shows two IAP buttons; coins_5000
        // raises 10 to 5010 and enables the 150-coin item.
        CodelessIAPStoreListener.initializationComplete = true;
        menu.OpenBonusesShopTab();
        Engine.Step();
        var store = list.GetComponentsInChildren<IAPButton>();
        Assert.Equal(new[] { "coins_5000", "boost_pack" }, store.Select(b => b.productId));
        store[0].onPurchaseComplete.Invoke(new Product("coins_5000"));
        Assert.Equal(5010, Data.Coins);
        Assert.True(list.GetComponentsInChildren<ShopItemConsumableController>()[2].GetComponent<Button>().interactable);
        // A boost_pack failure reported as a duplicate transaction leaves the level at 10.
        store[1].onPurchaseFailed.Invoke(new Product("boost_pack"), PurchaseFailureReason.DuplicateTransaction);
        Assert.Equal(10, Data.Level);
    }

    [Fact]
    public void TheSpellButtonFiresAOneShotSpellWithItsCooldownAndHoldsAContinuousOne()
    {
        // The Chunk spell places a Plain chunk at unit scale while choices show and logs
        // spellUsed; a second click right after places nothing, and the cooldown image is between
        // half and full.
        Data.ActiveSpell = Active(SpellType.Chunk);
        Zone();
        for (int i = 0; i < 5; i++)
            PlaceNext("Plain");
        var button = Find<ActiveSpellButton>();
        Engine.Run(7.6f);
        RunUntil(() => ChoicesShown);
        int placed = Manager.SpawnedChunks.Count;
        button.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(placed + 1, Manager.SpawnedChunks.Count);
        Assert.Equal("Plain(Clone)", Manager.SpawnedChunks.Last().name);
        Assert.Equal(Vector3.one, Manager.SpawnedChunks.Last().transform.localScale);
        Assert.Equal("spellUsed", Engine.Events.Last(e => !e.name.StartsWith("chunk")).name);
        Engine.Step();
        RunUntil(() => ChoicesShown);
        button.OnClick();
        Assert.Equal(placed + 1, Manager.SpawnedChunks.Count);
        Assert.InRange(button.CooldownImage.fillAmount, 0.5f, 1);

        // Speed works while held: 1.8 on pointer down and 1 on release. A hold ends on its own
        // after more than 1.2 s and no more than 1.5 s.
        Data.ActiveSpell = Active(SpellType.Speed);
        var trigger = button.GetComponent<EventTrigger>();
        trigger.OnPointerDown(null);
        Assert.Equal(1.8f, Hero.SpeedMultiplier);
        trigger.OnPointerUp(null);
        Assert.Equal(1, Hero.SpeedMultiplier);
        trigger.OnPointerDown(null);
        Engine.Run(1.2f);
        Assert.Equal(1.8f, Hero.SpeedMultiplier);
        Engine.Run(0.3f);
        Assert.Equal(1, Hero.SpeedMultiplier);
    }

    [Fact]
    public void LightningNeedsAnEnemyOnScreenAndADoubleJumpNeedsTheAir()
    {
        Data.ActiveSpell = Active(SpellType.Lightning);
        Zone();
        Quests(QuestType.KillWithLighting);
        for (int i = 0; i < 8; i++)
            PlaceNext("Plain");
        var button = Find<ActiveSpellButton>();
        Engine.Run(7.6f);
        // With no enemy on screen, the lightning click is refused and no spellUsed is logged.
        button.OnClick();
        Assert.DoesNotContain(Engine.Events, e => e.name == "spellUsed");

        var spawner = Find<EnemySpawner>();
        spawner.SpawnEnemy(spawner.EnemiesPrefabs[0]);
        Engine.Step();
        // With an enemy spawned, lightning kills it within 0.5 s and counts for the quest; its
        // effect is gone 2 s later.
        button.OnClick();
        Assert.NotNull(Object.FindObjectOfType<LightingController>());
        Engine.Run(0.5f);
        Assert.True(spawner.SpawnedEnemies[0] == null);
        Assert.Equal(1, Progress(QuestType.KillWithLighting));
        Engine.Run(2);
        Assert.Null(Object.FindObjectOfType<LightingController>());

        // DoubleJump needs the hero in the air: after a jump, the button gives a y speed above 20,
        // and a further Jump(true) returns false.
        Data.ActiveSpell = Active(SpellType.DoubleJump);
        Engine.Run(0.6f);
        Hero.Jump(false);
        Engine.Run(0.3f);
        button.OnClick();
        Assert.True(Hero.GetComponent<Rigidbody2D>().velocity.y > 20);
        Assert.False(Hero.Jump(true));
    }

    [Fact]
    public void ThePerkCircleRunsTheMagnetUntilDisabledAndEnemyMoneyPaysForKills()
    {
        Data.PassiveSpell = ItemsAsset.Instance.PassiveSpells[SpellType.Magnet];
        Zone();
        Quests(QuestType.MagnetCoins);
        // The magnet pulls a coin placed at (3, 4) within half a second, and it counts for
        // MagnetCoins.
        var coin = Ahead("Coins", 3, 4);
        Engine.Run(0.5f);
        Assert.True(coin == null);
        Assert.Equal(1, Data.Coins);
        Assert.Equal(1, Progress(QuestType.MagnetCoins));

        // Disabling the perk for one game removes the circle, and the next coin stays where it was
        // placed.
        Find<PassiveSpellCircle>().DisableSpellForOneGame();
        Engine.Step();
        Assert.Null(Find<PassiveSpellCircle>());
        coin = Ahead("Coins", 3, 4);
        Engine.Run(0.5f);
        Assert.False(coin == null);

        Data.PassiveSpell = ItemsAsset.Instance.PassiveSpells[SpellType.EnemyMoney];
        var spawner = Find<EnemySpawner>();
        spawner.SpawnEnemy(spawner.EnemiesPrefabs[0]);
        // With EnemyMoney a killed enemy pays 5, so 1 coin becomes 6.
        spawner.SpawnedEnemies[0].Die();
        Assert.Equal(6, Data.Coins);
    }
}
