// Stand-in's own asset format (not a Unity API): an asset is JSON {"type": class name, "fields": its fields in JsonUtility form, engine objects inline}; a bundle is {"name", "assets": {path: asset}}.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine
{
    internal static class AssetFormat
    {
        /// Creates the asset an entry describes and fills its fields.
        internal static Object Create(JsonElement asset, string name)
        {
            JsonElement fields;
            var result = Create(typeof(Object).Assembly.GetType(asset.GetProperty("type").GetString(), true),
                asset.TryGetProperty("fields", out fields) ? fields : default(JsonElement));
            result.name = name;
            Resources.loaded_.Add(result);
            return result;
        }

        /// ScriptableObjects are made through CreateInstance, other objects through their constructor.
        static Object Create(Type type, JsonElement fields)
        {
            var result = typeof(ScriptableObject).IsAssignableFrom(type)
                ? ScriptableObject.CreateInstance(type)
                : (Object)Activator.CreateInstance(type, true);
            if (fields.ValueKind == JsonValueKind.Object)
            {
                JsonUtility.FromJsonOverwrite(fields.GetRawText(), result);
                Link(result, fields);
            }
            return result;
        }

        /// Fields of an engine object type written inline ({its fields}) become objects of the field's type; JsonUtility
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
                    field.SetValue(target, Create(field.FieldType, value));
                }
                else if (value.ValueKind == JsonValueKind.Object)
                {
                    Link(field.GetValue(target), value);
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
