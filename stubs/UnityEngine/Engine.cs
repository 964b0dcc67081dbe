// Stand-in for the Unity player loop. Engine holds the calls that only the host (the start program
// and the tests) makes: scenes, frames, touches, keys, focus, prefabs, resources and a reset. Time, Input,
// Screen, Application, PlayerPrefs, Debug and coroutines are the engine services the game reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using GooglePlayGames;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<Component> all = new List<Component>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, float due)> doomed = new List<(Object, float)>();
        internal static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        internal static int activeScene = -1, pendingScene = -1;
        internal static AsyncOperation pendingLoad;
        static float fixedTimeOwed;

        /// <summary>
        /// Every Analytics.CustomEvent, in order.
        /// </summary>
        public static readonly List<(string name, IDictionary<string, object> data)> Events = new List<(string, IDictionary<string, object>)>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool HasQuit { get; internal set; }

        /// <summary>
        /// Exceptions thrown by the game's messages and coroutines, which were logged.
        /// </summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        // There is no ad network here: ads are not initialized or ready and fail unless a test says so.
        public static bool AdsInitialized, AdsReady;
        public static ShowResult AdResult = ShowResult.Failed;

        /// <summary>
        /// Registers a scene; its build index is the order added. A name added again is replaced.
        /// </summary>
        public static void AddScene(string name, Action build)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0)
                scenes.Add((name, build));
            else
                scenes[index] = (name, build);
        }

        public static void Run(float seconds)
        {
            for (float t = 0; t < seconds - 0.0001f; t += 1f / 60)
                Step();
        }

        /// <summary>
        /// One frame: a pending scene load, time, Start, FixedUpdate with physics, Update with
        /// coroutines, OnPostRender, then the end of the frame.
        /// </summary>
        public static void Step(float seconds = 1f / 60)
        {
            Time.frameCount++;
            // What the host destroyed between frames goes before the load, as at the end of a frame.
            DestroyDue();
            if (pendingLoad != null && pendingLoad.allowSceneActivation)
            {
                var load = pendingLoad;
                pendingLoad = null;
                LoadScene(load.scene);
                load.isDone = true;
            }
            else if (pendingScene >= 0)
            {
                LoadScene(pendingScene);
            }

            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            Time.realtimeSinceStartup += seconds;
            Input.BeginFrame();

            foreach (var b in Behaviours())
            {
                if (b.live && !b.started)
                {
                    b.started = true;
                    Messages.Send(b, "Start");
                }
            }

            fixedTimeOwed += Time.deltaTime;
            float frameDelta = Time.deltaTime;
            // Each pass runs one 0.02 s FixedUpdate and physics step, with no cap on catch-up,
            // unlike Unity's Time.maximumDeltaTime; at 1/60 s frames this gives five passes per
            // six frames, with one frame getting none.
            while (fixedTimeOwed >= Time.fixedDeltaTime - 0.00001f)
            {
                fixedTimeOwed -= Time.fixedDeltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                SendToStarted("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
            }
            Time.deltaTime = frameDelta;

            SendToStarted("Update");
            ResumeCoroutines(false);

            foreach (var camera in Camera.all.ToArray())
                if (camera.live)
                    foreach (var b in camera.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (b.live)
                            Messages.Send(b, "OnPostRender");

            ResumeCoroutines(true);
            DestroyDue();
            AudioSource.Advance(seconds);
            Input.EndFrame();
            all.RemoveAll(c => c.destroyed);
            objects.RemoveAll(o => o.destroyed);
        }

        static void DestroyDue()
        {
            foreach (var entry in doomed.ToArray())
            {
                if (entry.due <= Time.time)
                {
                    doomed.Remove(entry);
                    DestroyNow(entry.obj);
                }
            }
        }

        static MonoBehaviour[] Behaviours()
        {
            return all.OfType<MonoBehaviour>().ToArray();
        }

        static void SendToStarted(string message)
        {
            foreach (var b in Behaviours())
                if (b.live && b.started)
                    Messages.Send(b, message);
        }

        static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (var b in Behaviours())
            {
                if (b.coroutines.Count == 0)
                    continue;
                foreach (var c in b.coroutines.ToArray())
                    if (!c.done && c.Ready(endOfFrame))
                        c.Advance();
                b.coroutines.RemoveAll(c => c.done);
            }
        }

        static void LoadScene(int index)
        {
            pendingScene = -1;
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null && !go.keep && !go.asset)
                    DestroyNow(go);
            activeScene = index;
            Time.timeSinceLevelLoad = 0;
            scenes[index].build();
        }

        /// <summary>
        /// OnDisable for what was enabled, OnDestroy for what was awake, then Unity's null.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed)
                return;
            if (obj is GameObject go)
            {
                MarkDying(go);
                go.Refresh();
                Kill(go);
                go.transform.Link(null);
            }
            else if (obj is Component c)
            {
                c.dying = true;
                c.Refresh();
                if (c.awoken)
                    Messages.Send(c, "OnDestroy");
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void MarkDying(GameObject go)
        {
            go.dying = true;
            foreach (var child in go.transform.children)
                MarkDying(child.gameObject);
        }

        static void Kill(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                if (c.awoken)
                    Messages.Send(c, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            foreach (var child in go.transform.children.ToArray())
                Kill(child.gameObject);
        }

        internal static void Fail(Exception e)
        {
            Errors.Add(e);
            Debug.LogError(e);
        }

        public static void Touch(Vector2 screenPosition)
        {
            Input.queuedTouches.Add(screenPosition);
        }

        public static void Key(KeyCode key)
        {
            Input.queuedKeys.Add(key);
        }

        public static void Focus(bool focus)
        {
            foreach (var b in Behaviours())
                if (b.InScene)
                    Messages.Send(b, "OnApplicationFocus", focus);
        }

        /// <summary>
        /// Marks an object as an asset: outside every scene, never updated, kept across loads.
        /// </summary>
        public static void Prefab(GameObject gameObject)
        {
            gameObject.asset = true;
            gameObject.Refresh();
        }

        /// <summary>
        /// Puts a prefab the start builds where Resources.Load finds it, as if it were in the Resources folder.
        /// </summary>
        public static void Resource(string path, GameObject prefab)
        {
            Resources.loaded[path] = prefab;
        }

        /// <summary>
        /// For tests: destroys every object and asset, and clears PlayerPrefs in memory, time,
        /// input and the services' state. Random starts from seed 0.
        /// </summary>
        public static void Reset()
        {
            foreach (var go in objects.ToArray())
                if (go.transform.parent == null)
                    DestroyNow(go);
            Resources.Unload();
            all.Clear();
            objects.Clear();
            doomed.Clear();
            activeScene = pendingScene = -1;
            pendingLoad = null;
            fixedTimeOwed = 0;
            Time.time = Time.deltaTime = Time.unscaledDeltaTime = Time.timeSinceLevelLoad = Time.realtimeSinceStartup = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.EndFrame();
            Input.queuedTouches.Clear();
            Input.queuedKeys.Clear();
            PlayerPrefs.values = new Dictionary<string, object>();
            // Seed 0 repeats the same random numbers after each reset, unlike Unity, which seeds
            // differently on each run.
            Random.InitState(0);
            Events.Clear();
            Errors.Clear();
            OpenedUrls.Clear();
            HasQuit = AdsInitialized = AdsReady = false;
            AdResult = ShowResult.Failed;
            CodelessIAPStoreListener.initializationComplete = false;
            PlayGamesPlatform.instance = null;
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static float fixedDeltaTime { get; set; } = 0.02f;
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Began
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
        public int fingerId;
    }

    public static class Input
    {
        internal static readonly List<Vector2> queuedTouches = new List<Vector2>();
        internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        static readonly List<Touch> touches = new List<Touch>();
        static readonly List<KeyCode> keys = new List<KeyCode>();

        internal static void BeginFrame()
        {
            // Touches queued by Engine.Touch all begin in the next frame and are gone after it,
            // with fingers numbered in queue order; unlike Unity, no touch ever moves, rests or
            // ends.
            touches.AddRange(queuedTouches.Select((p, n) => new Touch { position = p, phase = TouchPhase.Began, fingerId = n }));
            keys.AddRange(queuedKeys);
            queuedTouches.Clear();
            queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            touches.Clear();
            keys.Clear();
        }

        public static int touchCount { get { return touches.Count; } }
        public static Touch GetTouch(int index) { return touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }

        /// <summary>
        /// A touch that begins is also the mouse button 0 going down.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && touches.Count > 0; }
    }

    /// <summary>
    /// A phone's landscape screen.
    /// </summary>
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1920 by 1080, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width { get { return 1920; } }
        public static int height { get { return 1080; } }
    }

    public enum SystemLanguage
    {
        English = 10
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }
        /// <summary>
        /// Always English, unlike Unity, which reads the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
        public static string dataPath { get { return Path.Combine(AppContext.BaseDirectory, "Data"); } }
        public static string persistentDataPath { get { return Path.Combine(AppContext.BaseDirectory, "PersistentData"); } }

        public static void Quit()
        {
            // Saves and sets HasQuit, but nothing stops, unlike a Unity player, which exits.
            PlayerPrefs.Save();
            Engine.HasQuit = true;
            Debug.Log("Application.Quit");
        }

        /// <summary>
        /// There is no browser here: the address is recorded and logged.
        /// </summary>
        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Debug.Log("OpenURL " + url);
        }
    }

    /// <summary>
    /// Kept in memory; Save and Application.Quit write them to a file, read back at start.
    /// </summary>
    public static class PlayerPrefs
    {
        internal static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (var line in File.ReadAllLines(FilePath))
                        {
                            var parts = line.Split('\t');
                            // Each line holds the key, a type letter i, f or s, and the value,
                            // separated by tabs; Unity keeps prefs in a platform store instead,
                            // such as the registry or a plist.
                            values[parts[0]] = parts[1] == "i" ? int.Parse(parts[2]) : parts[1] == "f" ? float.Parse(parts[2], CultureInfo.InvariantCulture) : (object)parts[2];
                        }
                    }
                }
                return values;
            }
        }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Values[key] = value; }
        public static void SetFloat(string key, float value) { Values[key] = value; }
        public static void SetString(string key, string value) { Values[key] = value; }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t"
                + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public sealed class Coroutine
    {
        readonly IEnumerator routine;
        object wait;
        float until;
        int frame;
        internal bool done;

        internal Coroutine(IEnumerator routine)
        {
            this.routine = routine;
        }

        internal void Advance()
        {
            bool more = false;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Engine.Fail(e);
            }
            if (!more)
            {
                done = true;
                return;
            }
            wait = routine.Current;
            frame = Time.frameCount;
            if (wait is WaitForSeconds seconds)
                until = Time.time + seconds.seconds;
            else if (wait is WaitForSecondsRealtime realtime)
                until = Time.realtimeSinceStartup + realtime.seconds;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
                return endOfFrame;
            if (endOfFrame)
                return false;
            if (wait is WaitForSeconds)
                return Time.time >= until;
            if (wait is WaitForSecondsRealtime)
                return Time.realtimeSinceStartup >= until;
            if (wait is AsyncOperation operation)
                return operation.isDone;
            return frame < Time.frameCount;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public sealed class AsyncOperation
    {
        internal int scene;
        public bool allowSceneActivation = true;
        public bool isDone { get; internal set; }
    }
}
