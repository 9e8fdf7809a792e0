// Stand-in's own asset format (not a Unity API): an asset is JSON {"type": class name, "fields": its fields in JsonUtility form, engine objects inline (named by "name") or, in a prefab, a path to one of its objects}, a GameObject prefab lists its components and children; a bundle is {"name", "assets": {path: asset}}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetFormat
    {
        /// Fields written as a path ("Viewport/Content", "" for the root) point at an object of the prefab being read.
        static readonly List<(object target, System.Reflection.FieldInfo field, string path)> references_ = new List<(object, System.Reflection.FieldInfo, string)>();

        /// Creates the asset an entry describes and fills its fields; null (logged) when its class is not in the build.
        internal static Object Create(JsonElement asset, string name)
        {
            var type = TypeOf(asset);
            if (type == null)
            {
                Debug.LogError("The asset " + name + " has a class that is missing: " + asset.GetProperty("type").GetString());
                return null;
            }
            references_.Clear();
            var result = type == typeof(GameObject) ? Prefab(asset, name) : Create(type, Fields(asset));
            foreach (var reference in references_)
            {
                var root = (result as GameObject)?.transform;
                var place = reference.path == "" ? root : root?.Find(reference.path);
                reference.field.SetValue(reference.target, place == null ? null : reference.field.FieldType == typeof(GameObject) ? place.gameObject : (object)place.GetComponent(reference.field.FieldType));
            }
            result.name = name;
            Resources.loaded_.Add(result);
            return result;
        }

        static Type TypeOf(JsonElement asset)
        {
            return typeof(Object).Assembly.GetType(asset.GetProperty("type").GetString());
        }

        static JsonElement Fields(JsonElement asset)
        {
            JsonElement fields;
            return asset.TryGetProperty("fields", out fields) ? fields : default(JsonElement);
        }

        /// ScriptableObjects are made through CreateInstance, other objects through their constructor; an object written inline
        /// takes its name from "name".
        static Object Create(Type type, JsonElement fields)
        {
            var result = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            Fill(result, fields);
            JsonElement name;
            if (fields.ValueKind == JsonValueKind.Object && fields.TryGetProperty("name", out name))
            {
                result.name = name.GetString();
            }
            return result;
        }

        static void Fill(object target, JsonElement fields)
        {
            if (fields.ValueKind == JsonValueKind.Object)
            {
                JsonUtility.FromJsonOverwrite(fields.GetRawText(), target);
                Link(target, fields);
            }
        }

        /// A GameObject asset, {"type": "UnityEngine.GameObject", "active", "components": [assets], "children": {name:
        /// GameObject asset}}, is a prefab: kept out of the scene, no component is woken until Instantiate copies it.
        static GameObject Prefab(JsonElement asset, string name)
        {
            var prefab = new GameObject(name);
            EngineLoop.objects_.Remove(prefab);
            JsonElement value;
            if (asset.TryGetProperty("active", out value))
            {
                prefab.SetActiveQuietly(value.GetBoolean());
            }
            if (asset.TryGetProperty("components", out value))
            {
                foreach (var entry in value.EnumerateArray())
                {
                    var type = TypeOf(entry);
                    if (type == null)
                    {
                        Debug.LogError("The prefab " + name + " has a component that is missing: " + entry.GetProperty("type").GetString());
                        continue;
                    }
                    var component = typeof(Transform).IsAssignableFrom(type) ? prefab.AddComponent(type) : (Component)InstanceCloner.Create(type);
                    if (!(component is Transform))
                    {
                        prefab.Attach(component);
                    }
                    Fill(component, Fields(entry));
                }
            }
            if (asset.TryGetProperty("children", out value))
            {
                foreach (var child in value.EnumerateObject())
                {
                    Prefab(child.Value, child.Name).transform.SetParent(prefab.transform, false);
                }
            }
            return prefab;
        }

        /// Fields of an engine object type written inline ({its fields}, a GameObject as a prefab) become objects of the field's type; JsonUtility
        /// leaves such fields alone. The walk goes through nested values and lists.
        static void Link(object target, JsonElement json)
        {
            if (target == null || json.ValueKind != JsonValueKind.Object)
            {
                return;
            }
            foreach (var field in InstanceCloner.SerializedFields(target.GetType()))
            {
                JsonElement value;
                if (!json.TryGetProperty(field.Name, out value))
                {
                    continue;
                }
                if (typeof(Object).IsAssignableFrom(field.FieldType) && value.ValueKind == JsonValueKind.Object)
                {
                    field.SetValue(target, field.FieldType == typeof(GameObject) ? Prefab(value, field.Name) : Create(field.FieldType, value));
                }
                else if (typeof(Object).IsAssignableFrom(field.FieldType) && value.ValueKind == JsonValueKind.String)
                {
                    references_.Add((target, field, value.GetString()));
                }
                else if (value.ValueKind == JsonValueKind.Object)
                {
                    Link(field.GetValue(target), value);
                }
                else if (value.ValueKind == JsonValueKind.Array && field.FieldType.IsArray && typeof(Object).IsAssignableFrom(field.FieldType.GetElementType()))
                {
                    // An array of engine objects written inline: each a prefab, or the prefab's component of the array's type, or
                    // an object of another type by its fields.
                    var elementType = field.FieldType.GetElementType();
                    var array = Array.CreateInstance(elementType, value.GetArrayLength());
                    for (var i = 0; i < array.Length; i++)
                    {
                        if (elementType != typeof(GameObject) && !typeof(Component).IsAssignableFrom(elementType))
                        {
                            array.SetValue(Create(elementType, value[i]), i);
                            continue;
                        }
                        var prefab = Prefab(value[i], field.Name);
                        array.SetValue(elementType == typeof(GameObject) ? prefab : (object)prefab.GetComponent(elementType), i);
                    }
                    field.SetValue(target, array);
                }
                else if (value.ValueKind == JsonValueKind.Array && field.GetValue(target) is IList list)
                {
                    for (var i = 0; i < list.Count && i < value.GetArrayLength(); i++)
                    {
                        Link(list[i], value[i]);
                    }
                }
            }
        }

        /// The name an asset at this path gets: its file name without extension.
        internal static string NameOf(string path)
        {
            return System.IO.Path.GetFileNameWithoutExtension(path);
        }

        internal static Dictionary<string, JsonElement> ReadAssets(JsonElement bundle)
        {
            var assets = new Dictionary<string, JsonElement>(StringComparer.OrdinalIgnoreCase);
            foreach (var asset in bundle.GetProperty("assets").EnumerateObject())
            {
                assets[asset.Name] = asset.Value.Clone();
            }
            return assets;
        }
    }
}
