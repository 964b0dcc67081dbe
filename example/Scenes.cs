/*
 * Builds every scene in code rather than loading it. AddAll registers one builder per scene with
 * the engine. Each builder, Menu or Zone, starts with Begin, creates objects through Obj, Prefab
 * and the small helpers, and finishes with End. Obj creates scene objects inactive and records
 * them, so no component wakes while the scene is still being wired; End then activates all of them
 * except those marked Hidden. Objects under a prefab root skip that record and keep their own
 * state. Begin resets the shared lists, sprite and clip for each scene, while the mixer lives
 * across scenes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Builds the scenes the game loads from its own classes, wired as the editor would wire them. Like
/// a loaded scene, every object wakes only once the whole scene is built.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Every scene object Obj made outside a prefab, in creation order, so a parent always comes
    /// before its children when End activates them.
    /// </summary>
    static readonly List<GameObject> built = new List<GameObject>();
    /// <summary>
    /// Objects that End leaves inactive. Their children in built are still switched on themselves,
    /// so they wake as soon as the hidden parent is shown.
    /// </summary>
    static readonly HashSet<GameObject> hidden = new HashSet<GameObject>();
    /// <summary>
    /// Roots made by Prefab. Obj checks each new object's root against this set.
    /// </summary>
    static readonly HashSet<GameObject> prefabs = new HashSet<GameObject>();
    /// <summary>
    /// Placeholder sprite for every renderer and image. Begin creates a new one for each scene.
    /// </summary>
    static Sprite blank;
    /// <summary>
    /// Placeholder clip for every sound source: 4410 mono samples at 44100 Hz, a tenth of a second.
    /// </summary>
    static AudioClip blip;
    // One asset for every load, as the music that lives on keeps the mixer of the first.
    static AudioMixerGroup mixer;

    /// <summary>
    /// The build order the code loads by: 0 menu, 1 woods, 2 cave, 3 desert, then the intro.
    /// </summary>
    public static void AddAll()
    {
        mixer = new AudioMixerGroup { audioMixer = new AudioMixer() };
        Engine.AddScene("menu", Menu);
        // Each zone gets its own lambda, but all three build the same layout; only the registered
        // name differs.
        foreach (var zone in new[] { "woods", "cave", "desert" })
            Engine.AddScene(zone, () => Zone(false));
        // The intro reuses the zone builder with introMode set. That flag is passed on to the
        // quest manager, the game manager and the enemy spawner.
        Engine.AddScene("intro", () => Zone(true));
    }

    static void Begin()
    {
        // Begin must run first in every builder. The sets still hold the previous scene's objects,
        // and End would otherwise act on them again.
        built.Clear();
        hidden.Clear();
        prefabs.Clear();
        blank = UnityEngine.Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 100, 100), Vector2.one / 2);
        blip = AudioClip.Create("blip", 4410, 1, 44100, false);
    }

    static void End()
    {
        foreach (var go in built)
            if (!hidden.Contains(go))
                go.SetActive(true);
    }

    static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, string layer = null)
    {
        var go = new GameObject(name);
        // An object whose root, however deep, is a prefab stays active and out of built, so End
        // never touches prefab contents.
        if (parent == null || !prefabs.Contains(parent.root.gameObject))
        {
            go.SetActive(false);
            built.Add(go);
        }
        if (parent != null)
            go.transform.SetParent(parent, false);
        // Coordinates are always local to the parent; for example, a chunk floor at (5, -14) moves
        // with its chunk.
        go.transform.localPosition = new Vector3(x, y);
        if (layer != null)
            go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static GameObject Prefab(string name, string layer = null)
    {
        var go = new GameObject(name);
        Engine.Prefab(go);
        // Recorded before returning, so every child the caller then creates under it through Obj
        // is left out of built.
        prefabs.Add(go);
        if (layer != null)
            go.layer = LayerMask.NameToLayer(layer);
        return go;
    }

    static GameObject Hidden(GameObject go)
    {
        // This only marks the object. It stays in built, so its own children are still activated
        // by End.
        hidden.Add(go);
        return go;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger = false, float offsetX = 0, float offsetY = 0)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        // The offset moves the collider away from the object's centre; the brick wall uses -2 to
        // sense ahead of itself.
        box.offset = new Vector2(offsetX, offsetY);
        box.isTrigger = trigger;
        return box;
    }

    static Rigidbody2D Body(GameObject go, RigidbodyType2D type, float gravityScale = 1)
    {
        var body = go.AddComponent<Rigidbody2D>();
        body.bodyType = type;
        // Scale 4 is used for the hero and enemies and 0 for the bricks; kinematic bodies are not
        // affected by it.
        body.gravityScale = gravityScale;
        return body;
    }

    static SpriteRenderer Sprite(GameObject go)
    {
        var sprite = go.AddComponent<SpriteRenderer>();
        sprite.sprite = blank;
        return sprite;
    }

    static AudioSource Sound(Transform parent, string name)
    {
        // Each sound gets its own named child, so one parent can hold several sources that callers
        // reach through separate fields.
        var source = Obj(name, parent).AddComponent<AudioSource>();
        source.clip = blip;
        return source;
    }

    static RectTransform UI(string name, Transform parent, float x = 0, float y = 0, float width = 200, float height = 80)
    {
        // A UI element is an ordinary Obj object with a RectTransform; x and y are its anchored
        // position, and the size defaults to 200 by 80.
        var rect = Obj(name, parent).AddComponent<RectTransform>();
        rect.anchoredPosition = new Vector2(x, y);
        rect.sizeDelta = new Vector2(width, height);
        return rect;
    }

    static Text Label(Transform parent, string text, bool localized = true)
    {
        var label = UI("Text", parent).gameObject.AddComponent<Text>();
        label.text = text;
        // Labels whose text is filled in at run time pass localized false, so only fixed texts get
        // a TextLocalizer.
        if (localized)
            label.gameObject.AddComponent<TextLocalizer>();
        return label;
    }

    static Image Picture(Transform parent, string name)
    {
        var image = UI(name, parent).gameObject.AddComponent<Image>();
        image.sprite = blank;
        return image;
    }

    static Button Click(Transform parent, string name, string label, UnityAction onClick, float x = 0, float y = 0)
    {
        var rect = UI(name, parent, x, y);
        rect.gameObject.AddComponent<Image>().sprite = blank;
        var button = rect.gameObject.AddComponent<Button>();
        // A null onClick adds no listener and a null label adds no text child. Callers such as
        // Extra Life bind their own listener afterwards.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        if (label != null)
            Label(rect, label);
        return button;
    }

    static Toggle Switch(Transform parent, string label, UnityAction<bool> onChange, bool isOn, ToggleGroup group = null)
    {
        var toggle = UI(label, parent).gameObject.AddComponent<Toggle>();
        // isOn is set before the listener is added, so the initial value does not invoke the
        // settings handler.
        toggle.isOn = isOn;
        toggle.group = group;
        toggle.onValueChanged.AddListener(onChange);
        Label(toggle.transform, label);
        return toggle;
    }

    static Animator Animated(GameObject go)
    {
        return go.AddComponent<Animator>();
    }

    static RectTransform Canvas(string name)
    {
        // Full-screen root with no parent, sized Screen.width by Screen.height.
        var canvas = UI(name, null, 0, 0, Screen.width, Screen.height);
        canvas.gameObject.AddComponent<Canvas>();
        return canvas;
    }

    static MessagesManager Messages(Transform canvas)
    {
        var manager = UI("Messages", canvas).gameObject.AddComponent<MessagesManager>();
        var message = UI("Message", manager.transform);
        manager.MessageAnimator = Animated(message.gameObject);
        manager.MessageText = Label(message, "", false);
        // The dialog starts hidden while the single message line stays visible; Yes and No close
        // it with true and false.
        var dialog = Hidden(UI("Dialog", manager.transform).gameObject);
        manager.Dialog = dialog;
        manager.DialogTitle = Label(dialog.transform, "", false);
        manager.DialogText = Label(dialog.transform, "", false);
        manager.DialogYes = Click(dialog.transform, "Yes", null, () => manager.CloseDialog(true)).gameObject.AddComponent<Text>();
        manager.DialogNo = Click(dialog.transform, "No", null, () => manager.CloseDialog(false)).gameObject.AddComponent<Text>();
        return manager;
    }

    static void EventSystem()
    {
        // One per scene, so clicks and taps reach the buttons and event triggers.
        Obj("EventSystem").AddComponent<EventSystem>();
    }

    static GameObject InfoPrefab(string name)
    {
        // Shared shape of the info and header prefabs: a rect holding one empty, unlocalized
        // label.
        var info = Prefab(name);
        info.AddComponent<RectTransform>();
        Label(info.transform, "", false);
        return info;
    }

    static IAPButton Store(string productId)
    {
        // The prefab is named after its product id, for example boost_pack.
        var button = Prefab(productId).AddComponent<IAPButton>();
        button.productId = productId;
        return button;
    }

    public static void Menu()
    {
        Begin();
        var canvas = Canvas("Canvas");
        // The MenuManager exists before any button, so its methods can be bound as click
        // listeners.
        var menu = Obj("Menu").AddComponent<MenuManager>();
        var messages = Messages(canvas);

        // Play sits above a row of three at y 0 (x -300, 0, 300); the next row is at y -200 and
        // Rate at y -400.
        Click(canvas, "Play", "Play", menu.PlayButton, 0, 200);
        Click(canvas, "Quests", "Quests", menu.OpenQuests, -300);
        Click(canvas, "Shop", "Shop", menu.OpenShop);
        Click(canvas, "Settings", "Settings", menu.OpenSettings, 300);
        Click(canvas, "Achievements", null, menu.OpenAchievements, -300, -200);
        Click(canvas, "Leaderboards", null, menu.OpenLeaderboards, 0, -200);
        Click(canvas, "Replay intro", "Replay intro", menu.ReplayIntro, 300, -200);
        Click(canvas, "Rate", "Rate", menu.RateApp, 0, -400);
        menu.X2Badge = UI("X2 Badge", canvas, 700, 450).gameObject;

        var coinsBox = UI("Coins", canvas, -700, 450);
        var coinsText = Label(coinsBox, "", false);
        coinsText.gameObject.AddComponent<CoinsText>();
        // The resizer sits on the box and is given the text child it fits the box to.
        coinsBox.gameObject.AddComponent<TextContainerResizer>().Target = coinsText;

        // Best Distance is itself a button with no caption of its own, so its label is added
        // separately and feeds the resizer.
        var bestBox = Click(canvas, "Best Distance", null, menu.OpenDistanceLeaderboard, 0, 450).transform;
        var bestText = Label(bestBox, "", false);
        bestText.gameObject.AddComponent<BestDistanceText>();
        bestBox.gameObject.AddComponent<TextContainerResizer>().Target = bestText;

        var language = Obj("Language").AddComponent<LanguageButtonController>();
        // Two names and two flags, kept in step index by index.
        language.Languages = new[] { "English", "Russian" };
        language.Flags = new[] { blank, blank };
        // Flag is the Image of the flag button, and the language name is a label on that same
        // button.
        language.Flag = Click(canvas, "Flag", null, language.ChangeLanguage, 800, -450).GetComponent<Image>();
        language.Language = Label(language.Flag.transform, "", false);

        // Each panel is Hidden, so it wakes only when opened, and each has a Close button bound to
        // menu.Close.
        var quests = Hidden(UI("Quests Panel", canvas).gameObject);
        menu.QuestsPanel = quests;
        Click(quests.transform, "Close", null, menu.Close);
        QuestList(UI("Quest List", quests.transform).gameObject.AddComponent<QuestListController>());

        var shop = Hidden(UI("Shop Panel", canvas).gameObject);
        menu.ShopPanel = shop;
        Click(shop.transform, "Close", null, menu.Close);
        menu.ActiveSpellsShopTab = Click(shop.transform, "Spells Tab", "Spells", menu.OpenActiveSpellsShopTab);
        menu.PassiveSpellsShopTab = Click(shop.transform, "Perks Tab", "Perks", menu.OpenPassiveSpellsShopTab);
        menu.BonusesShopTab = Click(shop.transform, "Bonuses Tab", "Bonuses", menu.OpenBonusesShopTab);
        menu.ShopItemsList = ShopList(UI("Shop List", shop.transform).gameObject.AddComponent<ShopItemsList>());

        var settings = Hidden(UI("Settings Panel", canvas).gameObject).AddComponent<SettingsPanelController>();
        menu.SettingsPanel = settings.gameObject;
        settings.Mixer = mixer;
        Click(settings.transform, "Close", null, menu.Close);
        // Initial states: music and sound on, skip place animation off.
        settings.MusicToggle = Switch(settings.transform, "Music", settings.ToggleMusic, true);
        settings.SoundToggle = Switch(settings.transform, "Sound", settings.ToggleSound, true);
        settings.SkipPlaceAnimationToggle = Switch(settings.transform, "Skip place animation", settings.ToggleSkipPlaceAnimation, false);
        // Right and left hand share a ToggleGroup, with right on at the start, so at most one of
        // the pair is on.
        var hands = UI("Hands", settings.transform).gameObject.AddComponent<ToggleGroup>();
        settings.RightHandToggle = Switch(hands.transform, "Right hand", settings.ToggleRightHand, true, hands);
        settings.LeftHandToggle = Switch(hands.transform, "Left hand", settings.ToggleLeftHand, false, hands);
        settings.SignInGoogleButton = Click(settings.transform, "Sign in", "Sign in", settings.SignInGoogle).gameObject;
        // A 960 by 540 preview of the game HUD with no hero, manager, spawner or pause action.
        // Because preview is true, it has no press triggers and no Disable button.
        settings.Hud = Hud(UI("Preview HUD", settings.transform, 0, 0, 960, 540), true, null, null, null, null);

        var music = Obj("Music").AddComponent<MusicManager>();
        music.gameObject.AddComponent<AudioSource>();
        music.Mixer = mixer;
        // 44100 * 60 and 44100 * 90 stereo samples, that is 60 and 90 seconds at 44.1 kHz.
        music.Tracks = new[] { AudioClip.Create("Track 1", 44100 * 60, 2, 44100, false), AudioClip.Create("Track 2", 44100 * 90, 2, 44100, false) };

        Obj("Intro Starter").AddComponent<IntroStarter>();
        var questManager = Obj("Quest Manager").AddComponent<QuestManager>();
        questManager.QuestCompleted = Sound(questManager.transform, "Quest Completed");
        Obj("Play Games").AddComponent<GooglePlayGamesManager>();
        Obj("Old Version Achievements").AddComponent<OldVersionAchievementGiver>();
        // Tagged MainCamera so Camera.main finds it; the capture camera stays untagged.
        Obj("Main Camera", null, 0, 0).AddComponent<Camera>().tag = "MainCamera";
        var recorder = Obj("Capture Camera").AddComponent<Recorder>();
        recorder.gameObject.AddComponent<Camera>();
        recorder.FramesCount = 3;

        // A toy on the menu floor that hops when the screen is tapped.
        Box(Obj("Menu Floor", null, 0, -1), 20, 2);
        var toy = Obj("Toy", null, 0, 1);
        Body(toy, RigidbodyType2D.Dynamic);
        Box(toy, 1, 1);
        Sprite(toy);
        toy.AddComponent<JumpOnTap>();

        // Built as a prefab and also registered with the engine under its own name as a resource.
        var rate = Prefab("Rate App Dialog").AddComponent<RateAppDialog>();
        rate.gameObject.AddComponent<RectTransform>();
        Label(rate.transform, "Do you like the game? Please rate it!");
        Click(rate.transform, "Rate", "Rate", rate.RateApp, -150, -100);
        Click(rate.transform, "Close", "Not now", rate.Close, 150, -100);
        Engine.Resource("Rate App Dialog", rate.gameObject);

        // EventSystem followed by End closes every builder. End must come last so that nothing
        // wakes while half wired.
        EventSystem();
        End();
    }

    static void QuestList(QuestListController list)
    {
        // The item prefab holds an icon, a description, a progress label, a reward strip and a
        // Skip button with no listener.
        var item = Prefab("Quest Item").AddComponent<QuestListItemController>();
        item.gameObject.AddComponent<RectTransform>();
        item.Icon = Picture(item.transform, "Icon");
        item.Description = Label(item.transform, "", false);
        item.Progress = Label(item.transform, "", false);
        item.Reward = UI("Reward", item.transform);
        for (int i = 0; i < 3; i++)
            Picture(item.Reward, "Orb");
        Click(item.transform, "Skip", null, null);
        list.QuestListItemPrefab = item;

        // Level rows have no controller component: just two empty labels and six animated orbs in
        // a horizontal layout.
        var level = Prefab("Level Item");
        level.AddComponent<RectTransform>();
        Label(level.transform, "", false);
        Label(level.transform, "", false);
        var orbs = UI("Orbs", level.transform).gameObject.AddComponent<HorizontalLayoutGroup>();
        for (int i = 0; i < 6; i++)
            Animated(Picture(orbs.transform, "Orb").gameObject);
        list.LevelListItemPrefab = level;

        list.ShopItemInfoPrefab = InfoPrefab("Info");
        var ads = Prefab("Quest For Ad");
        ads.AddComponent<RectTransform>();
        Click(ads.transform, "Watch", null, null);
        list.QuestItemAdsPrefab = ads;
        list.ShowBoostPack = true;
        // This is a separate boost_pack prefab from the one ShopList makes; each list owns its
        // own.
        list.BoostPackPrefab = Store("boost_pack");
    }

    static ShopItemsList ShopList(ShopItemsList list)
    {
        var spell = Prefab("Spell Item").AddComponent<ShopItemSpellController>();
        spell.gameObject.AddComponent<RectTransform>();
        // Spell and no-spell items react to a click on the whole item, while consumables buy on
        // click.
        spell.gameObject.AddComponent<Button>().onClick.AddListener(spell.OnClick);
        spell.Icon = Picture(spell.transform, "Icon");
        spell.DescriptionText = Label(spell.transform, "", false);
        spell.ButtonText = Label(spell.transform, "", false);
        list.ShopItemPrefab = spell;

        var noSpell = Prefab("No Spell Item").AddComponent<ShopItemNoSpellController>();
        noSpell.gameObject.AddComponent<RectTransform>();
        noSpell.gameObject.AddComponent<Button>().onClick.AddListener(noSpell.OnClick);
        noSpell.DescriptionText = Label(noSpell.transform, "", false);
        noSpell.ButtonText = Label(noSpell.transform, "", false);
        list.ShopItemNoSpellPrefab = noSpell;

        var consumable = Prefab("Consumable Item").AddComponent<ShopItemConsumableController>();
        consumable.gameObject.AddComponent<RectTransform>();
        consumable.gameObject.AddComponent<Button>().onClick.AddListener(consumable.Buy);
        consumable.Icon = Picture(consumable.transform, "Icon");
        consumable.DescriptionText = Label(consumable.transform, "", false);
        consumable.PriceText = Label(consumable.transform, "", false);
        consumable.BadgeImage = Picture(consumable.transform, "Badge");
        consumable.BadgeText = Label(consumable.BadgeImage.transform, "", false);
        consumable.InactiveColor = Color.gray;
        list.ShopItemConsumablePrefab = consumable;

        list.ShopItemInfoPrefab = InfoPrefab("Info");
        list.ShopItemLevelPrefab = InfoPrefab("Level Header");
        list.ShopItemInAppPrefab = Store("coins_5000");
        list.BoostPackPrefab = Store("boost_pack");
        // Three consumable sprites, all of them the placeholder.
        list.ConsumableSprites = new[] { blank, blank, blank };
        return list;
    }

    /// <summary>
    /// The spell button, the perk circle and the pause button, laid out for the right hand.
    /// </summary>
    static HandSideSelector Hud(RectTransform hud, bool preview, HeroControls hero, GameManager manager, EnemySpawner spawner, UnityAction pause)
    {
        // The anchored positions put all three elements on the right: spell at (800, -400), perk
        // circle at (600, -400) and pause at (850, 450). HandSideSelector receives them as its
        // elements.
        var spellButton = UI("Spell Button", hud, 800, -400, 160, 160);
        var spell = spellButton.gameObject.AddComponent<ActiveSpellButton>();
        spell.PreviewMode = preview;
        spell.Hero = hero;
        spell.Manager = manager;
        spell.Spawner = spawner;
        spell.SpellTypeImage = Picture(spellButton, "Icon");
        spell.CooldownImage = Picture(spellButton, "Cooldown");
        spellButton.gameObject.AddComponent<Button>().onClick.AddListener(spell.OnClick);
        // The live HUD also reports press and release through an EventTrigger, in addition to the
        // click.
        if (!preview)
        {
            var trigger = spellButton.gameObject.AddComponent<EventTrigger>();
            var down = new EventTrigger.Entry { eventID = EventTriggerType.PointerDown };
            down.callback.AddListener(e => spell.OnPress());
            var up = new EventTrigger.Entry { eventID = EventTriggerType.PointerUp };
            up.callback.AddListener(e => spell.OnRelease());
            trigger.triggers.AddRange(new[] { down, up });
        }

        var circleRect = UI("Perk Circle", hud, 600, -400, 240, 120);
        var circle = circleRect.gameObject.AddComponent<PassiveSpellCircle>();
        circle.PreviewMode = preview;
        circle.Hero = hero;
        circle.Manager = manager;
        circle.Spawner = spawner;
        circle.SpellTypeImage = Picture(circleRect, "Icon");
        circle.CooldownImage = Picture(circleRect, "Cooldown");
        if (!preview)
            Click(circleRect, "Disable", null, circle.DisableSpellForOneGame);

        // Click returns the Button, whose transform is the RectTransform made by UI, so the cast
        // holds.
        var pauseButton = (RectTransform)Click(hud, "Pause Button", null, pause, 850, 450).transform;
        var selector = hud.gameObject.AddComponent<HandSideSelector>();
        selector.Elements = new[] { spellButton, circleRect, pauseButton };
        return selector;
    }

    public static void Zone(bool introMode)
    {
        Begin();
        var questManager = Obj("Quest Manager").AddComponent<QuestManager>();
        questManager.IntroMode = introMode;
        questManager.QuestCompleted = Sound(questManager.transform, "Quest Completed");

        // The hero is built first because the state controller, camera rig, game manager and surf
        // all take it.
        var hero = Hero();
        var state = Obj("Game State").AddComponent<GameStateController>();
        state.Hero = hero;
        // The state controller shares the hero's artifact object rather than owning one of its
        // own.
        state.ArtifactInHand = hero.ArtifactInHand;
        state.ArtifactOnWall = Obj("Artifact On Wall", null, 3, 6);
        Sprite(state.ArtifactOnWall);
        state.ReviveSound = Sound(state.transform, "Revive Sound");

        // The rig starts at the hero's x and at height 15. The camera, parallax layers, choices
        // and both spawners are its children, so they all move with it.
        var rig = Obj("Camera Rig", null, hero.transform.position.x, 15);
        rig.AddComponent<HeroFollower>().Player = hero.transform;
        var camera = Obj("Main Camera", rig.transform);
        camera.tag = "MainCamera";
        // Orthographic size 15 gives a view 30 units tall around the rig.
        camera.AddComponent<Camera>().orthographicSize = 15;
        Parallax(rig.transform);

        var manager = Obj("Game Manager").AddComponent<GameManager>();
        manager.IntroMode = introMode;
        manager.Hero = hero;
        manager.PlaceChunkSound = Sound(manager.transform, "Place Chunk Sound");
        // The choices are not simulated until placed, so they touch nothing on screen.
        var choices = Obj("Choices", rig.transform);
        Body(choices, RigidbodyType2D.Kinematic).simulated = false;
        // Frames and joiners are listed in screen order from left to right. The driver checks
        // LeftFrame for a Chunk child to tell when the choices are showing.
        manager.LeftFrame = Obj("Left Frame", choices.transform).transform;
        manager.LeftJoiner = Obj("Left Joiner", choices.transform).transform;
        manager.CenterFrame = Obj("Center Frame", choices.transform).transform;
        manager.RightJoiner = Obj("Right Joiner", choices.transform).transform;
        manager.RightFrame = Obj("Right Frame", choices.transform).transform;
        foreach (var frame in new[] { manager.LeftFrame, manager.CenterFrame, manager.RightFrame })
            frame.localScale = new Vector3(0.35f, 0.35f, 1);
        // One rune per joiner and one back square per frame, in the same left-to-right order.
        manager.Runes = new[] { Sprite(Obj("Rune", manager.LeftJoiner)), Sprite(Obj("Rune", manager.RightJoiner)) };
        manager.BackSquares = new[] { Sprite(Obj("Back", manager.LeftFrame)), Sprite(Obj("Back", manager.CenterFrame)), Sprite(Obj("Back", manager.RightFrame)) };
        manager.RuneVariants = new[] { blank, blank };
        manager.AvailibleChunks = Chunks();
        // The end chunk is kept apart from the pool of chunks offered as choices.
        manager.EndChunk = EndChunk();

        // Placed 24 units left of and 9 below the rig, and carried along with it.
        var spawner = Obj("Enemy Spawner", rig.transform, -24, -9).AddComponent<EnemySpawner>();
        spawner.IntroMode = introMode;
        var tentacle = Obj("Tentacle", spawner.transform);
        Animated(tentacle);
        tentacle.AddComponent<TentacleEnemyDetacher>().Hand = Obj("Hand", tentacle.transform, 1, 0).transform;
        spawner.EnemiesPrefabs = new[] { Monster(), Ninja(), Ghost() };
        state.EnemySpawner = spawner;

        var surf = Obj("Surf").AddComponent<SurfController>();
        surf.Hero = hero;

        // The ground at (2.5, 1) is 65 by 2, so it spans x -30 to 35 with its top at y 2. The
        // hero's box, centred at y 3 with height 2, starts resting on it.
        var ground = Obj("Start Ground", null, 2.5f, 1, "Obstacles");
        Box(ground, 65, 2);
        Sprite(ground);

        var hud = Canvas("HUD");
        var distanceBox = UI("Distance", hud, -700, 450);
        var distanceText = Label(distanceBox, "", false);
        distanceText.gameObject.AddComponent<DistanceText>();
        distanceBox.gameObject.AddComponent<TextContainerResizer>().Target = distanceText;
        var coinsBox = UI("Coins", hud, -700, 350);
        var coinsText = Label(coinsBox, "", false);
        // Besides its text, the coins counter drives a separate X2 badge placed beside it.
        coinsText.gameObject.AddComponent<CoinsText>().CoinsX2Badge = UI("X2 Badge", hud, -550, 350).gameObject;
        coinsBox.gameObject.AddComponent<TextContainerResizer>().Target = coinsText;
        // The live HUD, with state.Pause as its pause action.
        Hud(hud, false, hero, manager, spawner, state.Pause);

        var bees = Obj("Bee Spawner", rig.transform, 0, -15).AddComponent<BeeSpawner>();
        // The spawn points sit 28 units to either side of the spawner, which is 15 below the rig.
        bees.LeftSpawnPoint = Obj("Left Spawn Point", bees.transform, -28, 0).transform;
        bees.RightSpawnPoint = Obj("Right Spawn Point", bees.transform, 28, 0).transform;
        bees.BeeSound = Sound(bees.transform, "Bee Sound");
        // A 100-wide strip, as tall as the screen, for warning icons. The icon prefab has nothing
        // but a RectTransform.
        bees.BeeWarningPanel = UI("Bee Warnings", hud, 0, 0, 100, Screen.height);
        bees.BeeWarningIcon = Prefab("Bee Warning").AddComponent<RectTransform>();
        bees.BeePrefab = Bee();
        state.BeeSpawner = bees;

        // Both panels stay hidden until used, and the state controller holds references to each.
        var pause = Hidden(UI("Pause Panel", hud).gameObject).AddComponent<PausePanelController>();
        state.PanelPause = pause.gameObject;
        pause.ResumeButton = Click(pause.transform, "Resume", "Resume", pause.Resume);
        Animated(pause.ResumeButton.gameObject);
        Click(pause.transform, "Menu", "Menu", pause.Menu);

        var gameOver = Hidden(UI("Game Over Panel", hud).gameObject).AddComponent<PanelGameOverController>();
        state.PanelGameOver = gameOver;
        gameOver.NewHighscoreBadge = UI("New Record", gameOver.transform).gameObject;
        Label(gameOver.transform, "Game over");
        Click(gameOver.transform, "Menu", "Menu", gameOver.Menu);
        Click(gameOver.transform, "Again", "Again", gameOver.Again);
        Click(gameOver.transform, "Achievements", null, gameOver.ShowAchievements);
        Click(gameOver.transform, "Leaderboard", null, gameOver.ShowLeaderboard);
        // Click gets no listener here, because the controller is added after the button exists and
        // is only then bound.
        var extraLife = Click(gameOver.transform, "Extra Life", null, null).gameObject.AddComponent<ExtraLifeButtonController>();
        extraLife.GetComponent<Button>().onClick.AddListener(extraLife.Clicked);
        Animated(extraLife.gameObject);
        extraLife.BadgeImage = Picture(extraLife.transform, "Badge");
        extraLife.BadgeText = Label(extraLife.BadgeImage.transform, "", false);
        extraLife.AdsIcon = Picture(extraLife.transform, "Ads Icon");
        extraLife.InactiveColor = Color.gray;
        extraLife.ActiveColor = Color.white;
        // The heart-break animator lives on a hidden object of its own.
        state.HearBreakAnimator = Animated(Hidden(UI("Heart Break", hud).gameObject));

        // The messages manager is not stored; it is built under the HUD the same way as on the
        // menu.
        Messages(hud);
        EventSystem();
        End();
    }

    static HeroControls Hero()
    {
        // Hero at (5, 3) with layer and tag Player, gravity scale 4 and a 1 by 2 box, so its feet
        // are at local y -1.
        var go = Obj("Hero", null, 5, 3, "Player");
        go.tag = "Player";
        Body(go, RigidbodyType2D.Dynamic, 4);
        Box(go, 1, 2);
        var hero = go.AddComponent<HeroControls>();
        var look = Obj("Look", go.transform);
        Animated(look);
        Sprite(look);
        look.AddComponent<AudioSource>().clip = blip;
        look.AddComponent<HeroStepSound>();
        // Lower-half box, centred at -0.5 with size 1, covering local y -1 to 0.
        Box(Obj("Crouch Collider", go.transform, 0, -0.5f, "Player"), 1, 1);
        // The ground check at -1.05 lies 0.05 below the feet, and the crouch check at 1.2 lies 0.2
        // above the head.
        hero.GroundCheck = Obj("Ground Check", go.transform, 0, -1.05f).transform;
        hero.CrouchCheck = Obj("Crouch Check", go.transform, 0, 1.2f).transform;
        var feet = Obj("Feet", go.transform, 0, -0.9f, "Killers");
        // A trigger from local y -1.05 to -0.75 under the hero, on the Killers layer.
        Box(feet, 0.8f, 0.3f, true);
        feet.AddComponent<Killer>().Type = KillerType.PlayerJumpingOnTop;
        hero.ArtifactInHand = Obj("Artifact", go.transform, 0.5f, 0.2f);
        Sprite(hero.ArtifactInHand);
        hero.CoinCollectSound = Sound(go.transform, "Coin Sound");
        hero.JumpSound = Sound(go.transform, "Jump Sound");
        hero.DieSound = Sound(go.transform, "Die Sound");

        // Plus-one effect prefab that DestroyAfter removes after 1, with its look as an animated
        // sprite child.
        var plusOne = Prefab("Coin Plus One");
        plusOne.AddComponent<CoinPlusOneAnimation>();
        plusOne.AddComponent<DestroyAfter>().Time = 1;
        var plusOneLook = Obj("Look", plusOne.transform);
        Sprite(plusOneLook);
        Animated(plusOneLook);
        hero.CoinPlusOnePrefab = plusOne;

        // Falling artifact prefab on the Default layer with gravity scale 3; its collision sound
        // plays through its own AudioSource.
        var artifact = Prefab("Falling Artifact", "Default");
        Body(artifact, RigidbodyType2D.Dynamic, 3);
        Box(artifact, 0.5f, 0.5f);
        Sprite(artifact);
        // The AudioSource created here is the same one fetched on the next line to receive the
        // clip.
        artifact.AddComponent<CollisionSound>().Sound = artifact.AddComponent<AudioSource>();
        artifact.GetComponent<AudioSource>().clip = blip;
        hero.ArtifactWithRigidbodyPrefab = artifact;
        return hero;
    }

    static void Parallax(Transform rig)
    {
        var far = Obj("Far Background", rig, 0, 0);
        // Multipliers are 0.2 for the far layer and 0.5 for the trees.
        far.AddComponent<ParallaxScroller>().Multiplier = 0.2f;
        var wide = Obj("Hills", far.transform).AddComponent<SpriteRenderer>();
        wide.sprite = UnityEngine.Sprite.Create(new Texture2D(4, 4, TextureFormat.ARGB32, false), new Rect(0, 0, 6000, 1000), Vector2.one / 2);

        var trees = Obj("Trees", rig, 0, -5).AddComponent<ParallaxBuilder>();
        trees.Multiplier = 0.5f;
        // Five trees 16 apart, at x -40, -24, -8, 8 and 24.
        for (int i = 0; i < 5; i++)
            Sprite(Obj("Tree", trees.transform, -40 + 16 * i, 0));
    }

    static GameObject Chunk(string name, int width, out Chunk chunk)
    {
        var go = Prefab(name);
        chunk = go.AddComponent<Chunk>();
        chunk.Width = width;
        // Width counts tens of units. The floor is centred at 5 * width and is 10 * width wide, so
        // a width-2 chunk has floor from x 0 to 20, with its top at y -13.
        var floor = Obj("Floor", go.transform, 5 * width, -14, "Obstacles");
        Box(floor, 10 * width, 2);
        Sprite(floor);
        var look = Obj("Look", go.transform).AddComponent<AppearanceByZone>();
        // Three sprite children under the AppearanceByZone look.
        for (int i = 0; i < 3; i++)
            Sprite(Obj("Zone Look", look.transform));
        return go;
    }

    static GameObject Coin(Transform parent, float x, float y)
    {
        var coin = Obj("Coin", parent, x, y, "Coins");
        Box(coin, 1, 1, true);
        Sprite(coin);
        return coin;
    }

    static void Row(Transform parent, float x, float y, int count)
    {
        // Coins are 1.5 apart: x 2 with count 5 gives 2, 3.5, 5, 6.5 and 8.
        for (int i = 0; i < count; i++)
            Coin(parent, x + 1.5f * i, y);
    }

    static HeroHint Hint(Transform parent, float x, float y, float width)
    {
        var hint = Obj("Hint", parent, x, y, "Hero Hints");
        // A trigger 3 high on the Hero Hints layer; the caller sets what the hint does.
        Box(hint, width, 3, true);
        return hint.AddComponent<HeroHint>();
    }

    static void Killer(Transform parent, string name, KillerType type, float x, float y, float width, float height)
    {
        var killer = Obj(name, parent, x, y, "Killers");
        Box(killer, width, height, true);
        Sprite(killer);
        killer.AddComponent<Killer>().Type = type;
    }

    static Chunk[] Chunks()
    {
        var chunks = new List<Chunk>();
        Chunk chunk;

        Chunk("Plain", 1, out chunk);
        chunks.Add(chunk);

        var coins = Chunk("Coins", 1, out chunk).transform;
        var selector = coins.gameObject.AddComponent<RandomSelector>();
        // The RandomSelector picks one of two rows: low at y -11.5 or high at y -10, both above
        // the floor top at -13.
        var low = Obj("Low Coins", coins);
        Row(low.transform, 2, -11.5f, 5);
        var high = Obj("High Coins", coins);
        Row(high.transform, 2, -10, 5);
        selector.SelectFrom = new[] { new RandomSelector.SelectFromElement { Object = low }, new RandomSelector.SelectFromElement { Object = high } };
        // An extra coin at (9, -9), removed with chance 0.5.
        Coin(coins, 9, -9).AddComponent<DestroyerWithChance>().RemoveChance = 0.5f;
        var bush = Obj("Bush", coins, 5, -12.5f);
        Sprite(bush);
        bush.AddComponent<RandomSprite>().Sprites = new[] { blank, blank };
        var orb = Obj("Orb", coins, 8, -8);
        Sprite(orb);
        Animated(orb);
        orb.AddComponent<OrbLookRandomizer>();
        chunks.Add(chunk);

        var spikes = Chunk("Spikes", 1, out chunk).transform;
        // A jump hint from x 1.5 to 3.5, ahead of spikes spanning 4.25 to 5.75 that sit on the
        // floor top (centre -12.5, height 1).
        Hint(spikes, 2.5f, -11.5f, 2).Jump = true;
        Killer(spikes, "Spikes", KillerType.Spikes, 5, -12.5f, 1.5f, 1);
        Killer(spikes, "Hammer", KillerType.Hammer, 8.5f, -1, 1, 1);
        // Three coins at x 3.5, 5 and 6.5, height -8, above the spikes.
        Row(spikes, 3.5f, -8, 3);
        chunks.Add(chunk);

        var wide = Chunk("Wide", 2, out chunk).transform;
        // With width 2 the floor runs from 0 to 20. The platform spans x 6 to 14 at y -4, between
        // the lower ladder at x 6 and the upper one at 14.
        var platform = Obj("Platform", wide, 10, -4, "Obstacles");
        Box(platform, 8, 1);
        var ladders = wide.gameObject.AddComponent<LadderAdjuster>();
        ladders.LadderU = Obj("Upper Ladder", wide, 14, 0);
        ladders.LadderL = Obj("Lower Ladder", wide, 6, -9);
        Row(wide, 3, -11.5f, 8);
        var elevator = Obj("Elevator", wide, 17, -13).AddComponent<ElevatorController>();
        elevator.Platfrom = Obj("Platform", elevator.transform).transform;
        elevator.ShaftBody = Obj("Shaft", elevator.transform).transform;
        elevator.ShaftCenter = Obj("Shaft Center", elevator.transform).transform;
        // Keys 0, 1, 0 at times 0, 1 and 2, with Loop after the last key, repeat up and down every
        // 2 time units.
        elevator.Animation = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1), new Keyframe(2, 0)) { postWrapMode = WrapMode.Loop };
        chunks.Add(chunk);

        var saw = Chunk("Saw", 1, out chunk).transform;
        Hint(saw, 2.5f, -11.5f, 2).Jump = true;
        var blade = Obj("Saw", saw, 0, -12.5f);
        blade.AddComponent<SawAnimation>();
        Sprite(Obj("Blade", blade.transform));
        Sprite(Obj("Blade", blade.transform));
        // The moving saw sits 5 units right of the blade, and the teeth killer rides on it.
        blade.AddComponent<SawDoubleController>().Saw = Obj("Moving Saw", blade.transform, 5, 0).transform;
        Killer(blade.GetComponent<SawDoubleController>().Saw, "Teeth", KillerType.Saw, 0, 0, 1.2f, 1.2f);
        chunks.Add(chunk);

        var low2 = Chunk("Low Ceiling", 1, out chunk).transform;
        // The ceiling's underside is at -10.7, which is 2.3 above the floor top. The wide hint
        // beneath it sets speed 0.8.
        var ceiling = Obj("Ceiling", low2, 5, -10.2f, "Obstacles");
        Box(ceiling, 4, 1);
        Hint(low2, 5, -11.5f, 4).SpeedMultiplier = 0.8f;
        // A 1-wide jump hint past the ceiling, active only according to its looping curve.
        var timed = Hint(low2, 8.5f, -11.5f, 1);
        timed.ActivateByCurve = true;
        timed.ActivationCurve.postWrapMode = WrapMode.Loop;
        timed.Jump = true;
        chunks.Add(chunk);

        var doubleSpikes = Chunk("Double Spikes", 1, out chunk).transform;
        var adjuster = doubleSpikes.gameObject.AddComponent<DoubleSpikesAdjuster>();
        // The spike and the coins sit at local y 3.5 under their own group transforms, which are
        // the ones the adjuster holds.
        adjuster.Spikes = Obj("Spikes", doubleSpikes, 5, 0).transform;
        Killer(adjuster.Spikes, "Spike", KillerType.Spikes, 0, 3.5f, 1.5f, 1);
        adjuster.Coins = Obj("Coins", doubleSpikes, 3, 0).transform;
        Row(adjuster.Coins, 0, 3.5f, 3);
        var fountain = Obj("Fountain", doubleSpikes, 8, -11);
        // Fountain: a 2 by 6 trigger at (8, -11).
        Box(fountain, 2, 6, true);
        fountain.AddComponent<FountainController>();
        chunks.Add(chunk);

        var bricks = Chunk("Bricks", 1, out chunk).transform;
        var wall = Obj("Brick Wall", bricks, 6, -12).AddComponent<BrickExploder>();
        // With offset -2 the trigger is centred at x 4, two units before the wall.
        Box(wall.gameObject, 1, 2, true, -2);
        wall.ExplodeSound = Sound(wall.transform, "Explode Sound");
        var bodies = new List<Rigidbody2D>();
        var renderers = new List<SpriteRenderer>();
        for (int i = 0; i < 3; i++)
        {
            // Beside the wall in the chunk, around its centre, so that each is pushed its own way;
            // without gravity they hold their place until then.
            var brick = Obj("Brick", bricks, 5.5f + 0.5f * i, -11.5f + 0.5f * (i % 2));
            bodies.Add(Body(brick, RigidbodyType2D.Dynamic, 0));
            Box(brick, 0.4f, 0.4f);
            renderers.Add(Sprite(brick));
        }
        wall.Rigidbodies = bodies.ToArray();
        wall.Renderers = renderers.ToArray();
        chunks.Add(chunk);

        // The hero turns back at the far hint, then the near one turns him again and he jumps onto
        // the platform, which carries him over the first.
        var turn = Chunk("Turn", 2, out chunk).transform;
        // The platform spans x 6 to 20 with its top at y -10; the far hint at 14 stands on the
        // floor beneath it.
        var ledge = Obj("Platform", turn, 13, -10.25f, "Obstacles");
        Box(ledge, 14, 0.5f);
        Sprite(ledge);
        Hint(turn, 14, -12, 1).Reverse = HeroHint.ReverseType.TurnLeft;
        var back = Hint(turn, 2, -11.5f, 1);
        back.Condition = HeroHint.ConditionType.TurnedLeft;
        back.Reverse = HeroHint.ReverseType.TurnRight;
        back.Jump = true;
        chunks.Add(chunk);
        return chunks.ToArray();
    }

    static Chunk EndChunk()
    {
        Chunk chunk;
        // Built like any other chunk, but returned only as the manager's EndChunk and never added
        // to AvailibleChunks.
        var end = Chunk("End", 1, out chunk).transform;
        var balloon = Obj("Balloon", end, 5, -11).AddComponent<LevelEndController>();
        Animated(balloon.gameObject);
        // Balloon trigger 2 by 3 at (5, -11), with the basket one unit above its centre.
        Box(balloon.gameObject, 2, 3, true);
        balloon.HeroAttachPoint = Obj("Basket", balloon.transform, 0, 1).transform;
        return chunk;
    }

    /// <summary>
    /// An enemy prefab whose spawn chance grows from distance 0 to 500.
    /// </summary>
    static Enemy Enemy(string name, RigidbodyType2D bodyType, float chance0, float chance500)
    {
        // Every enemy gets its own Poof prefab, which DestroyAfter removes after 0.5, and a kill
        // check 0.6 ahead.
        var go = Prefab(name, "Enemies");
        Body(go, bodyType, 4);
        Box(go, 1, 1.6f);
        var enemy = go.AddComponent<Enemy>();
        // Keyframe(time, value) gives flat tangents, so the curve eases between its ends;
        // Monster's 0.2 to 0.5 reaches 0.35 at distance 250.
        enemy.ProbabilityFromDistance = new AnimationCurve(new Keyframe(0, chance0), new Keyframe(500, chance500));
        enemy.CoinsForKilling = 5;
        enemy.KillPlayerCheck = Obj("Kill Check", go.transform, 0.6f, 0).transform;
        var poof = Prefab("Poof");
        poof.AddComponent<DestroyAfter>().Time = 0.5f;
        enemy.SpawnAfterDeath = poof;
        Animated(Obj("Look", go.transform));
        return enemy;
    }

    static Enemy Monster()
    {
        var enemy = Enemy("Monster", RigidbodyType2D.Dynamic, 0.2f, 0.5f);
        var monster = enemy.gameObject.AddComponent<MonsterControls>();
        // The player check shares the kill check's offset of 0.6 ahead.
        monster.PlayerCheck = Obj("Player Check", enemy.transform, 0.6f, 0).transform;
        monster.AttackSound = Sound(enemy.transform, "Attack Sound");
        return enemy;
    }

    static Enemy Ninja()
    {
        var enemy = Enemy("Ninja", RigidbodyType2D.Dynamic, 0, 0.4f);
        var ninja = enemy.gameObject.AddComponent<NinjaControls>();
        // Ground check at -0.85, just below the 1.6-high box whose bottom is at -0.8.
        ninja.GroundCheck = Obj("Ground Check", enemy.transform, 0, -0.85f).transform;
        ninja.PlayerCheck = Obj("Player Check", enemy.transform, 0.6f, 0).transform;
        ninja.AttackSound = Sound(enemy.transform, "Attack Sound");
        return enemy;
    }

    static Enemy Ghost()
    {
        // Kinematic, so the gravity scale of 4 set in Enemy does not affect ghosts or bees.
        var enemy = Enemy("Ghost", RigidbodyType2D.Kinematic, 0.05f, 0.3f);
        enemy.gameObject.AddComponent<GhostControls>();
        return enemy;
    }

    static Enemy Bee()
    {
        var enemy = Enemy("Bee", RigidbodyType2D.Kinematic, 0.02f, 0.1f);
        enemy.gameObject.AddComponent<BeeControls>();
        return enemy;
    }
}
