// Stand-in for Unity's serializer: which fields a component keeps, the empty values it gives to
// null arrays, lists and strings, and the deep copy that Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        /// <summary>
        /// The tooltip text is dropped here; Unity's TooltipAttribute keeps it in its tooltip
        /// field.
        /// </summary>
        public TooltipAttribute(string tooltip)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// The limits are dropped here; Unity's RangeAttribute keeps them in its min and max
        /// fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }

    static class Serializer
    {
        static readonly Dictionary<Type, FieldInfo[]> fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>
        /// Public or [SerializeField] fields that are not static, const, readonly or [NonSerialized].
        /// </summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (fields.TryGetValue(type, out var found))
                return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        list.Add(f);
            return fields[type] = list.ToArray();
        }

        internal static void FillEmpty(object target)
        {
            foreach (var f in Fields(target.GetType()))
            {
                if (f.GetValue(target) != null)
                    continue;
                // This stub fills only null strings, arrays and generic lists. Unity also gives a
                // null field of a [Serializable] class type a new instance.
                if (f.FieldType == typeof(string))
                    f.SetValue(target, "");
                else if (f.FieldType.IsArray)
                    f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (typeof(IList).IsAssignableFrom(f.FieldType) && f.FieldType.IsGenericType)
                    f.SetValue(target, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static object New(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType()))
                f.SetValue(to, Value(f.GetValue(from), map));
        }

        /// <summary>
        /// References into the cloned hierarchy point at the clones; arrays, lists and [Serializable]
        /// classes are copied deep.
        /// </summary>
        static object Value(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                case MemberInfo _:
                    return value;
                case Array array:
                    var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        copy.SetValue(Value(array.GetValue(i), map), i);
                    return copy;
            }
            var type = value.GetType();
            if (type.IsValueType)
                return value;
            if (value is IList list && type.IsGenericType)
            {
                var newList = (IList)Activator.CreateInstance(type);
                foreach (var item in list)
                    newList.Add(Value(item, map));
                return newList;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !(value is Delegate))
            {
                var instance = New(type);
                Copy(value, instance, map);
                return instance;
            }
            return value;
        }
    }
}
