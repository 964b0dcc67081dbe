/*
 * Plays the running game through the GameTest helpers, one behaviour per test: distance and best
 * score, picking and placing chunks by tapping, hero hints, deaths, revives, pausing, balloon
 * flights between zones, consumables used at game start, and the intro. Each test starts with
 * Zone, Menu or Load. It then drives time with Engine.Run, Engine.Step or RunUntil, and reads the
 * outcome from Data, Manager, Hero, State and the recorded Engine.Events. PlaceNext, Ahead and Tap
 * put content in front of the hero or take a choice, so a test that needs a known layout builds it
 * before it runs time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class RunTests : GameTest
{
    [Fact]
    public void TheHeroRunsAndTheDistanceItsTextAndTheBestGrow()
    {
        Zone();
        Engine.Run(3);
        // Distance is the hero's x divided by 4, truncated, so a value from 5 to 7 after 3 s means
        // x lies between 20 and just under 32.
        int distance = Data.Distance;
        Assert.InRange(distance, 5, 7);
        Assert.Equal((int)(Hero.transform.position.x / 4), distance);
        Assert.Equal(distance + " m", Find<DistanceText>().GetComponent<Text>().text);
        // The best distance is in PlayerPrefs while the run is still going, not only after game
        // over.
        Assert.Equal(distance, PlayerPrefs.GetInt("BestDistance"));
    }

    [Fact]
    public void ATapPlacesTheChoiceUnderItAnimatedAndChunksOffScreenAreRemoved()
    {
        Zone();
        RunUntil(() => ChoicesShown);
        // A middle tap takes the center frame's chunk, or the left frame's when a wide left choice
        // covers the center, as the wide-choice test shows.
        var chosen = Manager.CenterFrame.GetComponentInChildren<Chunk>() ?? Manager.LeftFrame.GetComponentInChildren<Chunk>();
        Tap(0.5f);
        Assert.Same(chosen, Manager.SpawnedChunks.Single());
        Assert.Null(chosen.transform.parent);
        // Placing freezes time while the chunk animates in; 0.3 s of engine time later the scale
        // is back to 1 and the chunk sits at x 35.
        Assert.Equal(0, Time.timeScale);
        Engine.Run(0.3f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(35, chosen.transform.position.x);
        // Only event names starting with chunkP are searched, so chunkShown events raised by the
        // next choices don't hide the placement.
        Assert.Equal("chunkPlaced", Engine.Events.Last(e => e.name.StartsWith("chunkP")).name);

        // Six more chunks leave the first one behind the hero until it is destroyed, which also
        // drops it from SpawnedChunks.
        for (int i = 0; i < 6; i++)
            PlaceNext("Plain");
        RunUntil(() => chosen == null);
        Assert.DoesNotContain(chosen, Manager.SpawnedChunks);
    }

    [Fact]
    public void WideChoicesSpanTwoFramesAndATapOnTheFrameTheyCoverTakesThem()
    {
        Zone();
        // Narrows the choice pool to the Wide and Plain prefabs, looked up by name.
        Manager.AvailibleChunks = new[] { "Wide", "Plain" }.Select(n => Manager.AvailibleChunks.First(c => c.name == n)).ToArray();
        for (int round = 0; round < 10; round++)
        {
            RunUntil(() => ChoicesShown);
            var left = Manager.LeftFrame.GetComponentInChildren<Chunk>();
            var center = Manager.CenterFrame.GetComponentInChildren<Chunk>();
            // A wide choice on the left also covers the center frame, so the left joiner shows,
            // the center is empty and a tap at 0.5 takes it; the test ends on the first such
            // round.
            if (left.Width == 2)
            {
                Assert.True(Manager.LeftJoiner.gameObject.activeSelf);
                Assert.Null(center);
                Tap(0.5f);
                Assert.Same(left, Manager.SpawnedChunks.Last());
                return;
            }
            // A wide center choice spans into the right frame, so the right joiner shows exactly
            // when the center chunk is wide, and a tap at 0.9 then takes it instead of the right
            // one.
            Assert.Equal(center.Width == 2, Manager.RightJoiner.gameObject.activeSelf);
            var right = Manager.RightFrame.GetComponentInChildren<Chunk>();
            Tap(0.9f);
            Assert.Same(center.Width == 2 ? center : right, Manager.SpawnedChunks.Last());
            Engine.Run(0.5f);
        }
        Assert.Fail("no wide choice on the left");
    }

    [Fact]
    public void TapsAboveTheChoicesPlaceNothingAndTheSettingPlacesAtOnce()
    {
        Zone();
        RunUntil(() => ChoicesShown);
        // A touch at 60% of the screen height, above the choice frames, places nothing.
        Engine.Touch(new Vector2(Screen.width / 2, Screen.height * 0.6f));
        Engine.Step();
        Assert.Empty(Manager.SpawnedChunks);
        // With the animation off, placing neither stops time nor delays the chunk: it is at x 35
        // on the same frame.
        Manager.PlaceAnimationDisabled = true;
        Tap(0.1f);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(35, Manager.SpawnedChunks.Single().transform.position.x);
    }

    [Fact]
    public void TheEndChunkTurnsUpOnlyPastTheLevelsDistance()
    {
        Zone();
        // Only the first prefab stays in the pool, so every left tap places the same chunk.
        Manager.AvailibleChunks = new[] { Manager.AvailibleChunks[0] };
        for (int round = 0; round < 12; round++)
        {
            RunUntil(() => ChoicesShown);
            Tap(0.1f);
        }
        // Twelve placements carry the run past 25 m without an End chunk being shown.
        Assert.True(Data.Distance > 25);
        Assert.DoesNotContain(Engine.Events, e => e.name == "chunkShown" && (string)e.data["chunk"] == "End");
        // 300 m in all with 100 m from past levels puts the run 200 m into this level; up to 40
        // more rounds are allowed for End to be offered.
        Data.Distance = 300;
        Data.DistanceFromPastLevels = 100;
        for (int round = 0; round < 40 && !Engine.Events.Any(e => e.name == "chunkShown" && (string)e.data["chunk"] == "End"); round++)
        {
            RunUntil(() => ChoicesShown);
            Tap(0.1f);
        }
        Assert.Contains(Engine.Events, e => e.name == "chunkShown" && (string)e.data["chunk"] == "End");
    }

    /// <summary>
    /// Puts a HeroHint of the given width and height 4 ahead of the hero, centered at dx plus half
    /// the width so the near edge sits dx ahead: Hint(-3, 2) is centered at -2 and spans -3 to -1.
    /// </summary>
    HeroHint Hint(float dx, float width = 1)
    {
        return Ahead("Hero Hints", dx + width / 2, 0, width, 4).AddComponent<HeroHint>();
    }

    [Fact]
    public void HintsMakeTheHeroJumpAndTurn()
    {
        Zone();
        Hint(3).Jump = true;
        // A jump hint 3 ahead plays the jump sound, lifts the hero above y 6 and lands him below
        // 3.1, each within the time limit given to RunUntil.
        RunUntil(() => Hero.JumpSound.isPlaying, 1);
        RunUntil(() => Hero.transform.position.y > 6, 1);
        RunUntil(() => Hero.transform.position.y < 3.1f, 2);

        // Flip reverses the facing, seen as localScale.x going to -1; the TurnRight hint behind
        // him, which he meets walking back, sets it to 1 again.
        Hint(2).Reverse = HeroHint.ReverseType.Flip;
        RunUntil(() => Hero.transform.localScale.x == -1, 1);
        Hint(-3, 2).Reverse = HeroHint.ReverseType.TurnRight;
        RunUntil(() => Hero.transform.localScale.x == 1, 3);

        // The Turn chunk sends the hero back, and its conditional hint turns him again onto the
        // platform, which carries him past the first hint and on.
        Zone();
        PlaceNext("Turn");
        PlaceNext("Plain");
        // The turned hero meets the conditional hint at x 48 to 49; passing x 56 afterwards shows
        // he ran on, and the state stays Playing.
        RunUntil(() => Hero.transform.localScale.x == -1, 7);
        Assert.InRange(Hero.transform.position.x, 48, 49);
        RunUntil(() => Hero.transform.localScale.x == 1, 2);
        RunUntil(() => Hero.transform.position.x > 56, 3);
        Assert.Equal(GameStateController.GameState.Playing, State);
    }

    [Fact]
    public void SpeedHintsMultiplyConditionsAndCurvesDecideWhenHintsWork()
    {
        Zone();
        Engine.Run(1);
        // The 20-wide slow hint halves the hero's speed, asserted as 4 in x velocity.
        var slow = Hint(1, 20);
        slow.SpeedMultiplier = 0.5f;
        // A TurnedLeft hint acts only on a hero facing left; he faces right, so the flip is
        // skipped and the scale stays 1.
        var turnedLeft = Hint(1.5f, 20);
        turnedLeft.Condition = HeroHint.ConditionType.TurnedLeft;
        turnedLeft.Reverse = HeroHint.ReverseType.Flip;
        var expired = Hint(1.5f);
        expired.ActivateByCurve = true;
        expired.Jump = true;
        // A curve whose single key is 0 reads 0 at every time, so this curve-driven jump never
        // fires: the hint is gone, and y stays near 3.
        expired.ActivationCurve = new AnimationCurve(new Keyframe(0, 0));
        Engine.Run(1);
        Assert.Equal(4, Hero.GetComponent<Rigidbody2D>().velocity.x, 0);
        Assert.Equal(1, Hero.transform.localScale.x);
        Assert.True(expired == null);
        Assert.Equal(3, Hero.transform.position.y, 1);
    }

    [Fact]
    public void TheHeroCrouchesUnderAnObstacleAndDiesFallingOffTheEnd()
    {
        Zone();
        PlaceNext("Plain");
        var ceiling = PlaceNext("Low Ceiling");
        // Past x 51 the hero is under the low ceiling: the animator is crouching, the box collider
        // is off and his speed drops to between 2.5 and 4.5.
        RunUntil(() => Hero.transform.position.x > 51);
        Assert.True(Hero.GetComponentInChildren<Animator>().GetBool("crouching"));
        Assert.False(Hero.GetComponent<BoxCollider2D>().enabled);
        Assert.InRange(Hero.GetComponent<Rigidbody2D>().velocity.x, 2.5f, 4.5f);

        // The timed hint repeats every 3 s, so met 6.5 s in it is on again and the hero jumps.
        RunUntil(() => Hero.transform.position.y > 6, 2);
        // The run ends with the hero past x 55 and below y 1.4, fallen off the last chunk.
        RunUntil(() => State == GameStateController.GameState.GameOver);
        Assert.True(Hero.transform.position.x > 55);
        Assert.True(Hero.transform.position.y < 1.4f);
    }

    [Fact]
    public void ACoinAddsOneShowsPlusOneAndCountsForTheQuest()
    {
        // Starting from 9 coins, the count grows from one digit to two, which must widen the text
        // box.
        Data.Coins = 9;
        Zone();
        Quests(QuestType.CollectCoins, QuestType.CollectCoinsWithDoubler);
        var box = (RectTransform)Find<CoinsText>().GetComponentInParent<TextContainerResizer>().transform;
        var width = box.sizeDelta.x;
        var coin = Ahead("Coins", 2);
        Engine.Run(0.5f);
        Assert.True(coin == null);
        Assert.Equal(10, Data.Coins);
        Assert.NotNull(Find<CoinPlusOneAnimation>());
        Assert.Equal("10", Find<CoinsText>().GetComponent<Text>().text);
        Assert.True(box.sizeDelta.x > width);
        // Without an active doubler only the plain coin quest advances.
        Assert.Equal(1, Progress(QuestType.CollectCoins));
        Assert.Equal(0, Progress(QuestType.CollectCoinsWithDoubler));
    }

    [Fact]
    public void AKillerEndsTheRunAndTheGameOverPanelSlidesInWithTheNewBest()
    {
        Zone();
        Engine.Run(1);
        Ahead("Killers", 2);
        RunUntil(() => State == GameStateController.GameState.GameOver, 1);
        Assert.True(Hero.GetComponentInChildren<Animator>().GetBool("dead"));
        var panel = GameStateController.Instance.PanelGameOver;
        var rect = (RectTransform)panel.transform;
        Assert.True(panel.gameObject.activeSelf);
        // The game over panel starts below -400 and slides up to 0 within 1.1 s; the badge shows
        // because this run beat the stored best.
        Assert.True(rect.anchoredPosition.y < -400);
        Assert.True(panel.NewHighscoreBadge.activeSelf);
        Engine.Run(1.1f);
        Assert.Equal(0, rect.anchoredPosition.y);

        var old = GameStateController.Instance;
        // Again reloads the woods scene, which destroys the old controller, and a gameOver event
        // has been recorded for the ended run.
        panel.Again();
        Engine.Step();
        Assert.Equal("woods", SceneManager.GetActiveScene().name);
        Assert.True(old == null);
        Assert.Contains(Engine.Events, e => e.name == "gameOver");
    }

    [Fact]
    public void TheNewBestBadgeStaysHiddenBelowTheBest()
    {
        // With a best of 50 m, a death 2 units ahead stays below it, so the badge stays hidden.
        PlayerPrefs.SetInt("BestDistance", 50);
        Zone();
        Ahead("Killers", 2);
        RunUntil(() => State == GameStateController.GameState.GameOver, 1);
        Assert.False(GameStateController.Instance.PanelGameOver.NewHighscoreBadge.activeSelf);
    }

    /// <summary>
    /// Runs half a second, puts a killer 1.5 ahead, then waits up to a second for game over.
    /// </summary>
    void Die()
    {
        Engine.Run(0.5f);
        Ahead("Killers", 1.5f);
        RunUntil(() => State == GameStateController.GameState.GameOver, 1);
    }

    [Fact]
    public void AnExtraLifeBringsTheHeroBackRisingAndInvincible()
    {
        Data.ExtraLifes = 1;
        Zone();
        Quests(QuestType.Revive);
        Die();
        // The height at death, used to check the 3-unit rise during the revive.
        float y = Hero.transform.position.y;
        var extraLife = Object.FindObjectOfType<ExtraLifeButtonController>();
        Assert.Equal("1", extraLife.BadgeText.text);
        // The click spends the life at once, hides the panel and counts toward the Revive quest.
        extraLife.GetComponent<Button>().onClick.Invoke();
        Assert.Equal(0, Data.ExtraLifes);
        Assert.False(GameStateController.Instance.PanelGameOver.gameObject.activeSelf);
        Assert.Equal(1, Progress(QuestType.Revive));

        // For the first second the state stays GameOver while the hero rises about 3; by 2.1 s
        // later play resumes, with invincibility still running.
        Engine.Run(1);
        Assert.Equal(GameStateController.GameState.GameOver, State);
        Assert.Equal(y + 3, Hero.transform.position.y, 0);
        Engine.Run(1.1f);
        Assert.Equal(GameStateController.GameState.Playing, State);
        Assert.True(Hero.InvincibleTimer > 0);
        // KillHero plus a killer at the hero's own position still end the run within half a
        // second.
        GameStateController.Instance.KillHero();
        Ahead("Killers", 0);
        Engine.Run(0.5f);
        Assert.Equal(GameStateController.GameState.GameOver, State);
    }

    [Fact]
    public void AWatchedAdRevivesOnceAGameAndAFailedOneSaysSo()
    {
        Zone();
        Die();
        var extraLife = Object.FindObjectOfType<ExtraLifeButtonController>();
        // While ads aren't initialized the ad icon is hidden and a click leaves the game over.
        Assert.False(extraLife.AdsIcon.gameObject.activeSelf);
        extraLife.Clicked();
        Assert.Equal(GameStateController.GameState.GameOver, State);

        Engine.AdsInitialized = true;
        // With ads ready but the default result, the click shows the error message; with Finished
        // it revives within about 2 s and logs revivedForAds.
        extraLife.Clicked();
        Engine.Step();
        Assert.Equal("Error showing ad, check your connection", MessagesManager.Instance.MessageText.text);
        Engine.AdResult = UnityEngine.Advertisements.ShowResult.Finished;
        extraLife.Clicked();
        Engine.Run(2.1f);
        Assert.Equal(GameStateController.GameState.Playing, State);
        Assert.Equal("revivedForAds", Engine.Events.Last().name);

        Engine.Run(3);
        // A second death in the same game can't be revived by another ad, and a message says so.
        Die();
        extraLife.Clicked();
        Engine.Step();
        Assert.Equal("You have already watched ad this game", MessagesManager.Instance.MessageText.text);
        Assert.Equal(GameStateController.GameState.GameOver, State);
    }

    [Fact]
    public void EscapeThePauseButtonOrLostFocusPauseAndResumeGoesBack()
    {
        Zone();
        var pausePanel = GameStateController.Instance.PanelPause;
        // Escape pauses: time scale goes to 0, the panel shows, and the hero stays put through a
        // second of engine time.
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        Assert.Equal(GameStateController.GameState.Paused, State);
        Assert.Equal(0, Time.timeScale);
        Assert.True(pausePanel.activeSelf);
        var x = Hero.transform.position.x;
        Engine.Run(1);
        Assert.Equal(x, Hero.transform.position.x);
        pausePanel.GetComponent<PausePanelController>().ResumeButton.onClick.Invoke();
        Assert.Equal(GameStateController.GameState.Playing, State);
        Assert.False(pausePanel.activeSelf);

        // Losing focus pauses, and regaining it leaves the game paused until Resume.
        Engine.Focus(false);
        Assert.Equal(GameStateController.GameState.Paused, State);
        Engine.Focus(true);
        Assert.Equal(GameStateController.GameState.Paused, State);
        pausePanel.GetComponent<PausePanelController>().Resume();
        // The pause button is found as a child of the HandSideSelector.
        Child<Button>(Find<HandSideSelector>(), "Pause Button").onClick.Invoke();
        Assert.Equal(GameStateController.GameState.Paused, State);

        // Menu loads the menu scene, restores time scale 1 and destroys the controller.
        pausePanel.GetComponent<PausePanelController>().Menu();
        Engine.Step();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        Assert.True(GameStateController.Instance == null);
    }

    [Fact]
    public void PauseRemembersSurfingAndIsIgnoredOnceTheGameIsOver()
    {
        Zone();
        var state = GameStateController.Instance;
        state.StartSurfing();
        // Resume returns to the state held before Pause, so a paused surf resumes as Surfing.
        state.Pause();
        state.Resume();
        Assert.Equal(GameStateController.GameState.Surfing, State);
        state.StopSurfing();
        Die();
        // Once the game is over, neither Pause nor Resume changes the state.
        state.Pause();
        Assert.Equal(GameStateController.GameState.GameOver, State);
        state.Resume();
        Assert.Equal(GameStateController.GameState.GameOver, State);
    }

    [Fact]
    public void TheBalloonPaysFiftyCoinsFliesToTheNextZonesAndTheDistanceCarriesOn()
    {
        Zone();
        Quests(QuestType.PlayGames, QuestType.TravelMeters);
        // This game's starting values, checked after each flight to show the run goes on.
        int startCoins = GameStateController.Instance.CoinsAtGameStart, startDistance = Data.Distance;
        foreach (var zone in new[] { "cave", "desert" })
        {
            Manager.PlaceAnimationDisabled = true;
            // Placing an End chunk directly, with the animation off, brings on the balloon.
            Manager.PlaceChunk(Object.Instantiate(Manager.EndChunk));
            RunUntil(() => State == GameStateController.GameState.FlyingAway);
            int distance = Data.Distance, coins = Data.Coins;
            // Within 3.1 s the balloon pays 50 coins, loads the next zone, stores its build index
            // as the last opened zone, and stores the distance reached so far as
            // DistanceFromPastLevels.
            Engine.Run(3.1f);
            Assert.Equal(coins + 50, Data.Coins);
            Assert.Equal(zone, SceneManager.GetActiveScene().name);
            Assert.Equal(SceneManager.GetActiveScene().buildIndex, Data.LastOpenedZone);
            Assert.Equal(distance, Data.DistanceFromPastLevels);
            Engine.Run(2);
            // Distance now adds this zone's x divided by 4 to the stored value: 100 m stored and x
            // 20 give 105.
            Assert.Equal(distance + (int)(Hero.transform.position.x / 4), Data.Distance);
            // The run goes on: no new game is counted, and the coins and meters of this game stand.
            Assert.Equal(startCoins, GameStateController.Instance.CoinsAtGameStart);
            Assert.Equal(0, Progress(QuestType.PlayGames));
            Assert.Equal(Data.Distance - startDistance, Progress(QuestType.TravelMeters));
        }
    }

    [Fact]
    public void OnceAllZonesAreOpenTheBalloonFliesToAnotherOne()
    {
        // With zone 3 already open, each of four flights from woods lands in another scene and
        // leaves LastOpenedZone at 3.
        Data.LastOpenedZone = 3;
        for (int i = 0; i < 4; i++)
        {
            Zone();
            Manager.PlaceAnimationDisabled = true;
            Manager.PlaceChunk(Object.Instantiate(Manager.EndChunk));
            RunUntil(() => State == GameStateController.GameState.FlyingAway);
            Engine.Run(3.1f);
            Assert.NotEqual("woods", SceneManager.GetActiveScene().name);
            Assert.Equal(3, Data.LastOpenedZone);
        }
    }

    [Fact]
    public void ADoublerIsUsedAtTheStartAndASurfCarriesTheHeroOverTheFirstMeters()
    {
        // Zone spends the doubler at once and shows the x2 badge; the surf starts on the first
        // step and spends its item.
        Data.CoinDoublers = 1;
        Data.Surfings = 1;
        Zone();
        Assert.Equal(0, Data.CoinDoublers);
        Assert.True(GameStateController.Instance.CoinDoublerActive);
        Assert.True(Find<CoinsText>().CoinsX2Badge.activeSelf);
        Engine.Step();
        Assert.Equal(GameStateController.GameState.Surfing, State);
        Assert.Equal(0, Data.Surfings);

        // A coin picked up while surfing counts as 2 under the doubler.
        Ahead("Coins", 3);
        RunUntil(() => State == GameStateController.GameState.Playing, 30);
        Assert.Equal(2, Data.Coins);
        // The surf ends at exactly 75 m and lays only Plain chunks; choices appear within 3 s
        // after it.
        Assert.Equal(75, Data.Distance);
        Assert.All(Manager.SpawnedChunks, c => Assert.Equal("Plain(Clone)", c.name));
        Assert.True(Manager.SpawnedChunks.Count >= 3);
        Assert.False(ChoicesShown);
        RunUntil(() => ChoicesShown, 3);
    }

    [Fact]
    public void TheAverageCountsADoubledGameAsHalf()
    {
        // The doubled game's 80 coins count as 40. The expected value weighs the prior average of
        // 30 nine to one: (30 × 9 + 40) / 10 = 31.
        Data.CoinDoublers = 1;
        Zone();
        Data.Coins += 80;
        GameStateController.Instance.EndGame();
        Assert.Equal((30 * 9 + 40) / 10f, Data.AverageCoinPerGame);
        // The second game has no doubler, so its 80 count in full: (31 × 9 + 80) / 10 = 35.9.
        Zone();
        Data.Coins += 80;
        GameStateController.Instance.EndGame();
        Assert.Equal((31f * 9 + 80) / 10f, Data.AverageCoinPerGame, 3);
    }

    [Fact]
    public void TheIntroGivesNoQuestsLaysNoChoicesSpawnsNoEnemiesAndSendsNoGameOver()
    {
        // Loading the menu here leads to the intro scene after one step.
        Load("menu");
        Quests(QuestType.PlayGames, QuestType.TravelMeters);
        Engine.Step();
        Assert.Equal("intro", SceneManager.GetActiveScene().name);
        var spawner = Find<EnemySpawner>();
        // For up to 360 steps no choices may show; the intro must reach GameOver on its own, with
        // no enemies spawned and no quest progress.
        for (int i = 0; i < 6 * 60 && State != GameStateController.GameState.GameOver; i++)
        {
            Engine.Step();
            Assert.False(ChoicesShown);
        }
        Assert.Equal(GameStateController.GameState.GameOver, State);
        Assert.Empty(spawner.SpawnedEnemies);
        Assert.Equal(new[] { 0, 0 }, QuestManager.Instance.QuestProgresses);

        // Again after the intro starts a counted game for PlayGames, and no gameOver event is sent
        // for the intro.
        GameStateController.Instance.PanelGameOver.Again();
        Engine.Step();
        Engine.Step();
        Assert.Equal(1, Progress(QuestType.PlayGames));
        Assert.DoesNotContain(Engine.Events, e => e.name == "gameOver");
    }
}
