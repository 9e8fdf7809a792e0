/*
 * Null-tolerant lookup helpers for IDictionary. Each read helper returns a fallback when the
 * dictionary is null or lacks the key, and the Add and New variants also store that fallback on a
 * miss. The predicate helpers share TryFirst, which scans entries in enumeration order and stops
 * at the first match. RemoveAll applies a predicate in two passes.
 */
using System.Collections.Generic;
using System;

public static class DictionaryEx {
	public static TValue GetValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> source, TKey key) {
		if(source == null) return default(TValue);
		// On a miss TryGetValue sets v to default(TValue), so both paths return the same value.
		if(source.TryGetValue(key, out TValue v)) return v;
		return v;
	}
	public static TValue GetValueOrSeed<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue seed = default(TValue)) {
        if(self == null) return seed;
        if(self.TryGetValue(key, out TValue v)) return v;
        return seed;
    }
    
	public static TValue GetValueOrAdd<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, TValue seed) {
        if(self == null) return seed;
        if(self.TryGetValue(key, out TValue v)) return v;
        // A null dictionary skips this store, so the seed is returned but not kept.
        self[key] = seed;
        return seed;
    }

    public static TValue GetValueOrNew<TKey, TValue>(this IDictionary<TKey, TValue> self, TKey key, Func<TValue> creator) {
        if(self == null) return creator();
        if(self.TryGetValue(key, out TValue v)) return v;
        // creator runs only on a miss. Add cannot collide here because the key was just found to
        // be absent.
        v = creator();
        self.Add(key, v);
        return v;
    }

    public static bool TryFirst<KeyType, ValueType>(this IDictionary<KeyType, ValueType> self, Func<KeyValuePair<KeyType,ValueType>,bool> selector, out KeyValuePair<KeyType,ValueType> res) {
        if(self != null) {
            foreach(var el in self) {
				if(selector.Invoke(el)) {
					res = el;
					return true;
				}
			}
		}
		res = default(KeyValuePair<KeyType,ValueType>);
		return false;
    }
    
    public static TValue FirstValueOrDefault<TKey, TValue>(this IDictionary<TKey, TValue> self, Func<KeyValuePair<TKey,TValue>,bool> predicate) {
		// A matching entry whose value is default cannot be told apart from no match.
		if(TryFirst(self, predicate, out var v)) {
			return v.Value;
		}
		return default(TValue);
    }

    public static KeyValuePair<KeyType, ValueType> DefaultKeyValue<KeyType, ValueType>(this IDictionary<KeyType,ValueType> self) {
        // Ignores self; the receiver only supplies the type arguments for the default pair.
        return default(KeyValuePair<KeyType, ValueType>);
    }

    public static ValueType GetValueOrDefault<KeyType, ValueType>(KeyType key, params IDictionary<KeyType, ValueType>[] tables) {
        var tmp = default(ValueType);
        // Tables are searched in argument order and the first hit wins: a key in both the second
        // and third tables returns the second table's value. With no tables, or no hit, the result
        // is default.
        foreach(var t in tables) {
            if(t.TryGetValue(key, out tmp)) {
                return tmp;
            }
		}
		return tmp;
    }

    public static int CountOrDefault<KeyType, ValueType>(this IDictionary<KeyType, ValueType> self) {
        return self == null ? 0 : self.Count;
    }
	

    ///	you can use this method, instead of deferred executiables.
    public static void RemoveAll<KeyType,ValueType>(this IDictionary<KeyType, ValueType> self, Func<KeyValuePair<KeyType, ValueType>, bool> predicate) {
        // Keys are gathered in a first pass and removed in a second, so the dictionary is not
        // changed while it is being enumerated.
        if(self == null) return;
        var toRemoves = new List<KeyType>();
        foreach(var kv in self) {
            if(predicate(kv)) {
                toRemoves.Add(kv.Key);
            }
        }
        foreach(var key in toRemoves) {
            self.Remove(key);
        }
	}
}
