/*
 * Checks the menu scene and what it carries into play: music tracks and the one-time intro, panels
 * and the Escape key, the rate dialog, settings, the language switch, Play Games reports, the
 * message queue and the frame recorder. Tests act through public methods and button onClick
 * events, then step the Engine so the game's updates run. They read the results from scene
 * objects, GameData, the audio mixer and the Engine's record of quits and opened links.
 */
using System.IO;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class MenuTests : GameTest
{
    [Fact]
    public void LaunchPlaysOneTrackAfterAnotherAndTheIntroOnlyOnce()
    {
        // Loads the menu without calling Menu(), which would set IntroPlayed, so the next step is
        // expected to switch to the intro scene.
        Load("menu");
        var music = Find<MusicManager>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Engine.Step();
        Assert.Equal("intro", SceneManager.GetActiveScene().name);

        // A step with a duration advances by the whole clip length at once. The track has stopped
        // by then, and one step later a new track starts less than a second in.
        Engine.Step(music.clip.length);
        Assert.False(music.isPlaying);
        Engine.Step();
        Assert.True(music.isPlaying);
        Assert.True(music.time < 1);

        // The second menu load must stay in the menu, so the first visit is expected to have
        // marked the intro as played.
        Load("menu");
        Engine.Step();
        Assert.Equal("menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void MenuPlaysOpensPanelsAndEscapeClosesThemOrAsksToQuit()
    {
        Menu();
        var menu = Find<MenuManager>();
        menu.OpenShop();
        Assert.True(menu.ShopPanel.activeSelf);
        Assert.False(menu.ActiveSpellsShopTab.interactable);
        // The first Escape closes the open shop. The second, with no panel open, shows the exit
        // dialog, where No keeps the game running and Yes, after another Escape, quits.
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        Assert.False(menu.ShopPanel.activeSelf);

        Engine.Key(KeyCode.Escape);
        Engine.Step();
        var messages = MessagesManager.Instance;
        Assert.True(messages.Dialog.activeSelf);
        Assert.Equal("Exit game?", messages.DialogText.text);
        messages.DialogNo.GetComponent<Button>().onClick.Invoke();
        Assert.False(Engine.HasQuit);
        Engine.Key(KeyCode.Escape);
        Engine.Step();
        messages.DialogYes.GetComponent<Button>().onClick.Invoke();
        Assert.True(Engine.HasQuit);
        // Single also checks that no other link was opened before the Rate button's store link.
        Object.FindObjectsOfType<Button>().Single(b => b.name == "Rate").onClick.Invoke();
        Assert.StartsWith("market://details?id=", Engine.OpenedUrls.Single());

        menu.ReplayIntro();
        Engine.Step();
        Assert.Equal("intro", SceneManager.GetActiveScene().name);
        Load("menu");
        Find<MenuManager>().PlayButton();
        Engine.Step();
        Assert.Equal("woods", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheRateDialogShowsOnceAfterLevelFourAndOneHundredSeconds()
    {
        Menu();
        var menu = Find<MenuManager>();
        // Closing a panel is expected to show the rate dialog only at level 4 once 100 seconds
        // have passed. Level 4 too early gives no dialog, level 3 after 100 s gives none, and
        // level 4 after 100 s shows it.
        Data.Level = 4;
        menu.Close();
        Assert.Null(Find<RateAppDialog>());

        // Advances 100 seconds of play in one step.
        Engine.Step(100);
        Data.Level = 3;
        menu.Close();
        Assert.Null(Find<RateAppDialog>());
        Data.Level = 4;
        menu.Close();
        var dialog = Find<RateAppDialog>();
        Assert.Equal("Do you like the game? Please rate it!", dialog.GetComponentInChildren<Text>().text);
        Child<Button>(dialog, "Rate").onClick.Invoke();
        Assert.StartsWith("market://details?id=", Engine.OpenedUrls.Single());
        Child<Button>(dialog, "Close").onClick.Invoke();
        Engine.Step();
        Assert.Null(Find<RateAppDialog>());
        // After Rate and Close have been used, a later Close must not show the dialog again.
        menu.Close();
        Assert.Null(Find<RateAppDialog>());
    }

    [Fact]
    public void SettingsSetTheMixerTheAnimationSkipAndTheHandForTheNextRun()
    {
        Menu();
        Find<MenuManager>().OpenSettings();
        Engine.Step();
        var settings = Find<SettingsPanelController>();
        Assert.False(settings.SignInGoogleButton.activeSelf);

        settings.MusicToggle.isOn = false;
        settings.SoundToggle.isOn = false;
        settings.Mixer.audioMixer.GetFloat("musicVolume", out var music);
        settings.Mixer.audioMixer.GetFloat("effectsVolume", out var effects);
        // With both toggles off, both mixer volumes read -80. Turning music back on later must
        // give 0.
        Assert.Equal(-80, music);
        Assert.Equal(-80, effects);
        settings.SkipPlaceAnimationToggle.isOn = true;

        // Elements[2] is taken as the pause button. Choosing the left hand turns the right toggle
        // off and mirrors the button's anchored x, so 50 becomes -50. Its anchorMin.x is expected
        // at 0.5, written as 1 - 0.5.
        var pause = settings.Hud.Elements[2];
        var rightX = pause.anchoredPosition.x;
        settings.LeftHandToggle.isOn = true;
        Assert.False(settings.RightHandToggle.isOn);
        Assert.Equal(-rightX, pause.anchoredPosition.x);
        Assert.Equal(1 - 0.5f, pause.anchorMin.x);

        // The skip and hand choices must hold in the woods. Chunks are placed without animation,
        // and the zone's pause button starts mirrored until SetHand(false) puts it back.
        Load("woods");
        Engine.Step();
        Assert.True(Manager.PlaceAnimationDisabled);
        var zonePause = Find<HandSideSelector>().Elements[2];
        Assert.Equal(-rightX, zonePause.anchoredPosition.x);
        Find<HandSideSelector>().SetHand(false);
        Assert.Equal(rightX, zonePause.anchoredPosition.x);

        // Back in the menu, the toggle still reaches the music that lived on.
        Load("menu");
        Find<MenuManager>().OpenSettings();
        Engine.Step();
        Find<SettingsPanelController>().MusicToggle.isOn = true;
        MusicManager.Instance.Mixer.audioMixer.GetFloat("musicVolume", out music);
        Assert.Equal(0, music);
    }

    [Fact]
    public void TheFlagSwitchesEveryTextToRussianAndBack()
    {
        PlayerPrefs.SetInt("BestDistance", 137);
        Menu();
        var menu = Find<MenuManager>();
        menu.OpenSettings();
        Engine.Step();
        // The Music label exists only while settings are open, so it is found before Close and
        // checked after the switch while out of sight.
        var music = Object.FindObjectsOfType<Text>().First(t => t.text == "Music");
        menu.Close();
        var play = Object.FindObjectsOfType<Text>().First(t => t.text == "Play");
        var language = Find<LanguageButtonController>();
        Assert.Equal("English", language.Language.text);

        // ChangeLanguage flips between English and Russian, so a second call restores English.
        language.ChangeLanguage();
        Assert.Equal("Играть", play.text);
        Assert.Equal("Russian", language.Language.text);
        // Texts out of sight and the best distance follow too.
        Assert.Equal("Музыка", music.text);
        Assert.Equal("137 м", Find<BestDistanceText>().GetComponent<Text>().text);

        language.ChangeLanguage();
        Assert.Equal("Play", play.text);
    }

    [Fact]
    public void PlayGamesGetsScoresAndAchievementsAndOldSavesGetTheirsOnceSignedIn()
    {
        // A saved LastOpenedZone of 2 is set before the menu opens. After sign-in, the cave unlock
        // must be reported at 100 and the desert unlock not at all.
        PlayerPrefs.SetInt("LastOpenedZone", 2);
        Menu();
        Engine.Step();
        var games = PlayGamesPlatform.Instance;
        Assert.True(games.IsAuthenticated());
        Assert.Equal(100, games.Progress["UnlockCave"]);
        Assert.False(games.Progress.ContainsKey("UnlockDesert"));

        Find<MenuManager>().PlayButton();
        Engine.Step();
        Engine.Step();
        // A 300 m run ended through the game over panel must report 300 as best distance and
        // complete the 250 m achievement but not the 500 m one. It must also give the travel
        // achievement 30 steps.
        Data.Distance = 300;
        GameStateController.Instance.PanelGameOver.Menu();
        Assert.Equal(300, games.Scores["BestDistance"]);
        Assert.Equal(100, games.Progress["Meters250"]);
        Assert.False(games.Progress.ContainsKey("Meters500"));
        Assert.Equal(30, games.Steps["Travel25000Meters"]);
    }

    [Fact]
    public void MessagesShowOneByOneWithoutRepeatsAndAtMostFourWait()
    {
        Menu();
        var messages = MessagesManager.Instance;
        // Five different texts are queued, with "a" sent twice. The repeat is dropped and "e"
        // never shows, so at most four wait, and "d" stays on screen once the queue is empty.
        foreach (var text in new[] { "a", "a", "b", "c", "d", "e" })
            messages.ShowMessage(text);
        // Select is lazy, so each Engine.Step runs only while Assert.Equal walks the sequence, and
        // the text is read right after each step.
        var shown = Enumerable.Range(0, 6).Select(i =>
        {
            Engine.Step();
            return messages.MessageText.text;
        });
        Assert.Equal(new[] { "a", "b", "c", "d", "d", "d" }, shown);
    }

    [Fact]
    public void TheRecorderWritesItsFramesAsPngFiles()
    {
        // The capture folder is deleted first so only this run's frames are listed. 0.2 s in the
        // menu is expected to write exactly three numbered files.
        var folder = Path.Combine(Application.dataPath, "capture");
        if (Directory.Exists(folder))
            Directory.Delete(folder, true);
        Menu();
        Engine.Run(0.2f);
        var files = Directory.GetFiles(folder).Select(Path.GetFileName).OrderBy(f => f);
        Assert.Equal(new[] { "1.png", "2.png", "3.png" }, files);
        // Only the first four bytes are compared, so the image content itself is not checked.
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, File.ReadAllBytes(Path.Combine(folder, "1.png")).Take(4));
    }
}
