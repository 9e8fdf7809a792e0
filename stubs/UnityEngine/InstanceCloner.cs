// Stand-in helper (not a Unity API): Object.Instantiate's copy of a GameObject hierarchy or an object, with Unity's serialised-field rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class InstanceCloner
    {
        static readonly Dictionary<Type, FieldInfo[]> fields_ = new Dictionary<Type, FieldInfo[]>();
        static readonly FieldInfo enabledField_ = typeof(Behaviour).GetField("enabled_", BindingFlags.Instance | BindingFlags.NonPublic);

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            var sourceObject = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceObject == null)
            {
                var copy = (Object)Create(original.GetType());
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<KeyValuePair<GameObject, GameObject>>();
            var root = CreateTree(sourceObject, map, pairs);
            root.name = sourceObject.name + "(Clone)";
            foreach (var pair in pairs)
            {
                var sources = pair.Key.components_;
                var copies = pair.Value.components_;
                for (var i = 0; i < sources.Count; i++) CopyFields(sources[i], copies[i], map);
            }
            if (worldPositionStays)
            {
                root.transform_.position = sourceObject.transform_.position;
                root.transform_.rotation = sourceObject.transform_.rotation;
            }
            root.transform_.SetParent(parent, worldPositionStays);
            if (position.HasValue) root.transform_.position = position.Value;
            if (rotation.HasValue) root.transform_.rotation = rotation.Value;
            foreach (var pair in pairs) pair.Value.SetActiveQuietly(pair.Key.activeSelf);
            EngineLoop.RefreshTree(root);
            return map[original];
        }

        static GameObject CreateTree(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<GameObject, GameObject>> pairs)
        {
            var copy = new GameObject(source.name);
            copy.SetActiveQuietly(false);
            copy.layer = source.layer;
            copy.tag = source.tag;
            copy.hideFlags = source.hideFlags;
            map[source] = copy;
            pairs.Add(new KeyValuePair<GameObject, GameObject>(source, copy));
            foreach (var c in source.components_)
            {
                if (c is Transform t)
                {
                    if (t.GetType() != typeof(Transform)) copy.AddComponent(t.GetType());
                    copy.transform_.CopyPlace(t);
                    map[c] = copy.transform_;
                    continue;
                }
                var component = (Component)Create(c.GetType());
                copy.Attach(component);
                map[c] = component;
            }
            foreach (var child in source.transform_.children_)
            {
                var childCopy = CreateTree(child.gameObject, map, pairs);
                childCopy.transform_.SetParent(copy.transform_, false);
            }
            return copy;
        }

        internal static object Create(Type type)
        {
            return type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsStandIn(Type type)
        {
            var ns = type.Namespace ?? "";
            return ns.StartsWith("UnityEngine") || ns.StartsWith("TMPro");
        }

        /// The fields Unity serialises: public or [SerializeField], not static, readonly or [NonSerialized].
        /// For the stand-in's own engine types every field is kept.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fields_)
            {
                if (fields_.TryGetValue(type, out var cached)) return cached;
                var list = new List<FieldInfo>();
                for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(Transform)) break;
                    var all = IsStandIn(t);
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (all && !f.IsInitOnly) { list.Add(f); continue; }
                        // Backing fields are dropped even when marked [field: SerializeField],
                        // which Unity does serialize.
                        if (f.IsInitOnly || f.IsNotSerialized || f.Name.EndsWith(">k__BackingField")) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                        list.Add(f);
                    }
                }
                return fields_[type] = list.ToArray();
            }
        }

        internal static bool IsSerializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType());
            // A list of lists or arrays passes here, though Unity serializes no nested list or
            // array.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(type.GetGenericArguments()[0]);
            if (type.IsGenericType || type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.IsDefined(typeof(SerializableAttribute), false) || (type.IsValueType && IsStandIn(type));
        }

        static void CopyFields(object source, object copy, Dictionary<Object, Object> map, int depth = 0)
        {
            if (source is Behaviour) enabledField_.SetValue(copy, enabledField_.GetValue(source));
            foreach (var f in SerializedFields(source.GetType())) f.SetValue(copy, CopyValue(f.GetValue(source), map, depth));
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    // A null field stays null here, whereas Unity's serializer fills a null field
                    // of a [Serializable] class with a new instance.
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _:
                    return value;
            }
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || depth > 10) return value;
            if (value is Array array)
            {
                var result = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return result;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (!type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(type))
            {
                // The value's runtime type is copied, so a subclass survives, while Unity, without
                // [SerializeReference], copies by the field's declared type.
                var copy = Create(type);
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // A struct is copied whole, private fields too, while Unity copies only its serialized
            // fields.
            return value;
        }
    }
}
