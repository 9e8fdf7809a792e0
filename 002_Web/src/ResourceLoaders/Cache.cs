/*
 * Caches Unity objects by instance ID through weak references, so the cache alone does not keep
 * them alive. A file index maps a path to one instance ID, and a directory index maps a path to an
 * array of IDs. The getters resolve paths through these indexes and return only targets that are
 * still alive.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

namespace ResourceLoaders
{
    public class Cache
    {
        /// <summary>
        /// Instance ID mapped to a weak reference to the object.
        /// </summary>
        private Dictionary<int, System.WeakReference> assetMap_ = new Dictionary<int, System.WeakReference>();
        private Dictionary<string, int> fileMap_ = new Dictionary<string, int>();
        private Dictionary<string, int[]> directoryMap_ = new Dictionary<string, int[]>();

        public Cache() { }

        /// <summary>
        /// Value must not be null. A live entry with the same ID is kept unchanged, and a collected
        /// one is replaced with a new weak reference.
        /// </summary>
        public void Add(Object value)
        {
            int key = value.GetInstanceID();

            System.WeakReference weakReference = null;
            
            if (assetMap_.TryGetValue(key, out weakReference))
            {
                object target = weakReference.Target;

                if (weakReference.Target == null)
                {
                    assetMap_.Remove(key);
                    assetMap_.Add(key, new System.WeakReference(value));
                }
            }
            else
            {
                assetMap_.Add(key, new System.WeakReference(value));
            }
        }

        /// <summary>
        /// Only the ID entry is removed; file paths that point to this ID stay mapped and will
        /// resolve to null.
        /// </summary>
        public void Remove(int instanceID)
        {
            assetMap_.Remove(instanceID);
        }

        /// <summary>
        /// Ignores an empty path or a null value. If the path was already mapped, the previous
        /// asset entry is dropped before the new ID is stored.
        /// </summary>
        public void AddAtFile(string path, Object value)
        {
            if (!string.IsNullOrEmpty(path) && value != null)
            {
                int key = 0;

                if (fileMap_.TryGetValue(path, out key))
                {
                    if (assetMap_.ContainsKey(key))
                    {
                        assetMap_.Remove(key);
                    }

                    fileMap_.Remove(path);
                }

                key = value.GetInstanceID();

                fileMap_.Add(path, key);

                Add(value);
            }
        }

        /// <summary>
        /// Returns null when the ID is unknown or its target has been collected.
        /// </summary>
        private Object Get(int key)
        {
            Object value = null;
            System.WeakReference weakReference = null;

            if (assetMap_.TryGetValue(key, out weakReference))
            {
                object target = weakReference.Target;

                if (weakReference.Target != null)
                {
                    value = target as Object;
                }
            }

            return value;
        }
        
        public Object GetFromFile(string path)
        {
            Object target = null;

            int key = 0;
            if (fileMap_.TryGetValue(path, out key))
            {
                target = Get(key);
            }

            return target;
        }

        public T GetFromFile<T>(string path) where T : Object
        {
            return GetFromFile(path) as T;
        }

        /// <summary>
        /// Path must be non-empty because Last is called on it, and one trailing slash is stripped,
        /// so "ui/" becomes "ui". The method returns null unless every cached ID still resolves;
        /// the loop stops at the first missing one.
        /// </summary>
        public Object[] GetFromDirectory(string path)
        {
            Object[] values = null;

            if (path.Last() == '/')
            {
                path = path.Remove(path.Length - 1);
            }

            int[] instanceIDs = null;
            if (directoryMap_.TryGetValue(path, out instanceIDs))
            {
                Object[] found = new Object[instanceIDs.Length];

                int foundCount = 0;

                foreach (var key in instanceIDs)
                {
                    var value = Get(key);

                    if (value != null)
                    {
                        found[foundCount++] = value;
                    }
                    else
                    {
                        break;
                    }
                }

                if (foundCount == instanceIDs.Length)
                {
                    values = found;
                }
            }

            return values;
        }
    }
}
