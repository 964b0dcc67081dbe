using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh engine, fresh saved data and the example's scenes.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        Engine.Reset();
        typeof(GameData).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Localizer.Language = "English";
        Scenes.AddAll();
    }

    /// <summary>
    /// The engine logs what the game throws and goes on, so a test also fails on a logged error.
    /// </summary>
    public void Dispose()
    {
        Assert.Empty(Engine.Errors);
    }

    protected static GameData Data { get { return GameData.Instance; } }
    protected static HeroControls Hero { get { return Find<HeroControls>(); } }
    protected static GameManager Manager { get { return Find<GameManager>(); } }
    protected static GameStateController.GameState State { get { return GameStateController.Instance.CurrentState; } }
    protected static bool ChoicesShown { get { return Manager.LeftFrame.GetComponentInChildren<Chunk>() != null; } }

    protected static void Load(string scene)
    {
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    protected static void Menu()
    {
        PlayerPrefs.SetInt("IntroPlayed", 1);
        Load("menu");
    }

    /// <summary>
    /// The woods, playing; enemies and bees stay away unless a test asks for them.
    /// </summary>
    protected static void Zone(bool enemies = false)
    {
        Load("woods");
        Find<EnemySpawner>().enabled = enemies;
        Find<BeeSpawner>().enabled = enemies;
        Engine.Step();
    }

    protected static T Find<T>() where T : Object
    {
        return Object.FindObjectOfType<T>();
    }

    protected static T Child<T>(Component root, string name) where T : Component
    {
        return root.gameObject.GetComponentsInChildren<T>(true).FirstOrDefault(c => c.name == name);
    }

    protected static Chunk PlaceNext(string name)
    {
        Manager.PlaceAnimationDisabled = true;
        var chunk = Object.Instantiate(Manager.AvailibleChunks.First(c => c.name == name));
        Manager.PlaceChunk(chunk);
        return chunk;
    }

    /// <summary>
    /// A trigger box on the layer, placed relative to the hero.
    /// </summary>
    protected static GameObject Ahead(string layer, float dx, float dy = 0, float width = 1, float height = 1)
    {
        var go = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
        go.transform.position = Hero.transform.position + new Vector3(dx, dy);
        var box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(width, height);
        return go;
    }

    protected static void Tap(float viewportX)
    {
        Engine.Touch(new Vector2(Screen.width * viewportX, Screen.height * 0.2f));
        Engine.Step();
    }

    protected static void RunUntil(Func<bool> done, float seconds = 10)
    {
        for (float t = 0; t < seconds && !done(); t += 1f / 60)
            Engine.Step();
        Assert.True(done());
    }

    /// <summary>
    /// Replaces today's quests with one of each type given.
    /// </summary>
    protected static void Quests(params QuestType[] types)
    {
        QuestManager.Instance.ActiveQuests = types.Select(t => ItemsAsset.Instance.Quests.First(q => q.Type == t)).ToList();
        QuestManager.Instance.QuestProgresses = types.Select(t => 0).ToList();
    }

    protected static int Progress(QuestType type)
    {
        return QuestManager.Instance.QuestProgresses[QuestManager.Instance.ActiveQuests.FindIndex(q => q.Type == type)];
    }
}
