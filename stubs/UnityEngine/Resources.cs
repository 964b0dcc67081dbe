// Stand-in for Unity's Resources folder: reads Resources/<path>.txt as a TextAsset, or
// Resources/<path>.json as an asset whose "type" names a class and whose other keys set its
// serialized fields; a nested object with "type" naming a Component becomes a child holding it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    public sealed class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (!loaded.TryGetValue(path, out var asset) || asset == null)
            {
                asset = Read(Path.Combine(AppContext.BaseDirectory, "Resources", path));
                if (asset is null)
                    return null;
                asset.name = path;
                loaded[path] = asset;
            }
            if (asset is GameObject go && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
        }

        internal static void Unload()
        {
            foreach (var asset in loaded.Values)
                Engine.DestroyNow(asset);
            loaded.Clear();
        }

        static Object Read(string file)
        {
            // A path with both a .txt and a .json file always yields the text asset here, so
            // asking for another type gives null; Unity instead returns whichever asset at that
            // path matches the requested type.
            if (File.Exists(file + ".txt"))
                return new TextAsset { text = File.ReadAllText(file + ".txt") };
            if (!File.Exists(file + ".json"))
                return null;
            using (var json = JsonDocument.Parse(File.ReadAllText(file + ".json")))
            {
                var asset = Create(json.RootElement, null);
                return asset is Component c ? c.gameObject : asset;
            }
        }

        /// <summary>
        /// A ScriptableObject, or a Component on a new asset GameObject (a child of the owner, if any).
        /// </summary>
        static Object Create(JsonElement json, GameObject owner)
        {
            var typeName = json.GetProperty("type").GetString();
            var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null)
                       ?? throw new InvalidDataException("No class " + typeName);
            Object asset;
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                asset = ScriptableObject.CreateInstance(type);
            }
            else
            {
                var go = new GameObject(typeName);
                if (owner == null)
                    Engine.Prefab(go);
                else
                    go.transform.Link(owner.transform);
                asset = go.AddComponent(type);
                owner = go;
            }
            Fill(asset, json, owner);
            return asset;
        }

        static void Fill(object target, JsonElement json, GameObject owner)
        {
            foreach (var property in json.EnumerateObject())
            {
                if (property.Name == "type")
                    continue;
                FieldInfo field = null;
                for (var t = target.GetType(); t != null && field == null; t = t.BaseType)
                    field = t.GetField(property.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (field == null)
                    throw new InvalidDataException(target.GetType().Name + " has no field " + property.Name);
                field.SetValue(target, Value(property.Value, field.FieldType, owner));
            }
        }

        static object Value(JsonElement json, Type type, GameObject owner)
        {
            if (json.ValueKind == JsonValueKind.Null)
                return null;
            if (type == typeof(string))
                return json.GetString();
            if (type.IsEnum)
                return Enum.Parse(type, json.GetString());
            if (type == typeof(bool))
                return json.GetBoolean();
            if (type.IsPrimitive)
                return Convert.ChangeType(json.GetDouble(), type, CultureInfo.InvariantCulture);
            if (type.IsArray || typeof(IList).IsAssignableFrom(type))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                var items = json.EnumerateArray().Select(e => Value(e, elementType, owner)).ToArray();
                var array = Array.CreateInstance(elementType, items.Length);
                items.CopyTo(array, 0);
                return type.IsArray ? array : Activator.CreateInstance(type, array);
            }
            if (json.TryGetProperty("type", out _))
                return Create(json, owner);
            var instance = Serializer.New(type);
            Fill(instance, json, owner);
            return instance;
        }
    }
}
