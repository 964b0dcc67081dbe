// Stand-in for the Unity engine's object model: Object with Unity's null, GameObject, Component,
// Behaviour, MonoBehaviour and ScriptableObject, their life-cycle messages, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        internal readonly int id = ++lastId;
        internal bool destroyed;
        string objectName = "";

        public string name
        {
            get { return this is Component c ? c.gameObject.name : objectName; }
            set { if (this is Component c) c.gameObject.name = value; else objectName = value; }
        }

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return Clone(original, null, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return Clone(original, parent, null, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return Clone(original, null, position, rotation);
        }

        static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original is Component component ? component.gameObject : original as GameObject;
            // Only a GameObject or a Component can be copied here; Unity's Instantiate also clones
            // a ScriptableObject or any other Object.
            if (source == null)
                throw new ArgumentException("Instantiate takes a live GameObject or Component");
            var map = new Dictionary<Object, Object>();
            var root = CopyHierarchy(source.transform, map);
            foreach (var pair in map)
                if (pair.Key is Component)
                    Serializer.Copy(pair.Key, pair.Value, map);
            root.gameObject.name = source.name + "(Clone)";
            root.Link(parent);
            if (position != null)
            {
                root.position = position.Value;
                root.rotation = rotation;
            }
            root.gameObject.Refresh();
            return (T)map[original];
        }

        static Transform CopyHierarchy(Transform source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.gameObject.name) { layer = source.gameObject.layer, tag = source.gameObject.tag };
            go.active = source.gameObject.activeSelf;
            if (source is RectTransform)
                go.Attach(typeof(RectTransform));
            map[source.gameObject] = go;
            map[source] = go.transform;
            foreach (var component in source.gameObject.components)
                if (!(component is Transform))
                    map[component] = go.Attach(component.GetType());
            foreach (var child in source.children)
                CopyHierarchy(child, map).Link(go.transform);
            return go.transform;
        }

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj != null)
                Engine.doomed.Add((obj, Time.time + t));
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target is Component c ? c.gameObject : (GameObject)target;
            // The mark goes on the root of the hierarchy even when the target is a child, whereas
            // Unity only warns and keeps nothing unless the target is a root GameObject or one of
            // its components.
            go.transform.root.gameObject.keep = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            // Engine.all holds components only, so asking for GameObject or a ScriptableObject
            // type finds nothing here, unlike Unity.
            foreach (var c in Engine.all)
                if (c is T found && c.InScene)
                    return found;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (var c in Engine.all)
                if (c is T t && c.InScene)
                    found.Add(t);
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true, asset, keep, dying;
        public int layer;
        public string tag = "Untagged";

        public GameObject(string name)
        {
            this.name = name;
            Attach(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
        internal bool IsAsset { get { return transform.root.gameObject.asset; } }

        public void SetActive(bool value)
        {
            if (active == value)
                return;
            active = value;
            Refresh();
        }

        internal void Refresh()
        {
            foreach (var c in components.ToArray())
                c.Refresh();
            foreach (var child in transform.children.ToArray())
                child.gameObject.Refresh();
        }

        internal void SendToAll(string message, object argument)
        {
            if (activeInHierarchy)
                foreach (var c in components.ToArray())
                    Messages.Send(c, message, argument);
        }

        /// <summary>
        /// Adds a component without waking it; a RectTransform takes the Transform's place.
        /// </summary>
        internal Component Attach(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            Serializer.FillEmpty(component);
            if (type == typeof(RectTransform) && components.Count > 0)
            {
                var old = transform;
                var rect = (RectTransform)component;
                rect.localPosition = old.localPosition;
                rect.localRotation = old.localRotation;
                rect.localScale = old.localScale;
                rect.children.AddRange(old.children);
                foreach (var child in rect.children)
                    child.parentTransform = rect;
                rect.parentTransform = old.parentTransform;
                if (old.parentTransform != null)
                    old.parentTransform.children[old.parentTransform.children.IndexOf(old)] = rect;
                old.destroyed = true;
                components[0] = rect;
            }
            else
            {
                components.Add(component);
            }
            Engine.all.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = Attach(type);
            component.Refresh();
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found && !c.destroyed)
                    return found;
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.Find(c => type.IsInstanceOfType(c) && !c.destroyed);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            if (!includeInactive && !activeInHierarchy)
                return default(T);
            var found = GetComponent<T>();
            if (found != null)
                return found;
            foreach (var child in transform.children)
            {
                found = child.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        void Collect<T>(List<T> found, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy)
                return;
            foreach (var c in components)
                if (c is T t && !c.destroyed)
                    found.Add(t);
            foreach (var child in transform.children)
                child.gameObject.Collect(found, includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            // Inactive parents are searched too, while Unity by default returns a component only
            // from an active GameObject.
            for (var t = transform; t != null; t = t.parent)
            {
                var found = t.gameObject.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default(T);
        }

        public bool CompareTag(string tag)
        {
            // A tag that is not defined simply compares unequal in this stub, where Unity reports
            // an error for it.
            return this.tag == tag;
        }
    }

    public class Component : Object
    {
        internal bool awoken, live, dying;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
        internal virtual bool Enabled { get { return true; } }
        internal bool InScene { get { return !destroyed && gameObject.activeInHierarchy && !gameObject.IsAsset; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }
        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }

        /// <summary>
        /// Brings the life cycle up to date: Awake once the object is first active, then OnEnable or
        /// OnDisable whenever being active and enabled changes.
        /// </summary>
        internal void Refresh()
        {
            bool active = InScene && !dying && !gameObject.dying;
            if (active && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                active = InScene && !dying && !gameObject.dying;
            }
            bool shouldLive = active && Enabled;
            if (shouldLive != live)
            {
                live = shouldLive;
                Messages.Send(this, live ? "OnEnable" : "OnDisable");
            }
            if (!active && this is MonoBehaviour behaviour)
                behaviour.StopAllCoroutines();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                    return;
                m_Enabled = value;
                Refresh();
            }
        }

        internal override bool Enabled { get { return m_Enabled; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(routine);
            coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in coroutines)
                c.done = true;
            coroutines.Clear();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            // No Awake or OnEnable is sent to the new instance, unlike Unity, which calls both on
            // a created ScriptableObject.
            var instance = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillEmpty(instance);
            return instance;
        }
    }

    /// <summary>
    /// Messages are found by name at any access level and sent only to MonoBehaviours. As in Unity,
    /// an exception is logged and the frame goes on.
    /// </summary>
    static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        internal static void Send(Component target, string message, params object[] arguments)
        {
            if (!(target is MonoBehaviour))
                return;
            var type = target.GetType();
            if (!methods.TryGetValue((type, message), out var method))
            {
                for (var t = type; t != typeof(MonoBehaviour) && method == null; t = t.BaseType)
                    method = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                        m => m.Name == message && m.GetParameters().Length <= arguments.Length);
                methods[(type, message)] = method;
            }
            if (method == null)
                return;
            try
            {
                method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : arguments, null);
            }
            catch (Exception e)
            {
                Engine.Fail(e);
            }
        }
    }
}
