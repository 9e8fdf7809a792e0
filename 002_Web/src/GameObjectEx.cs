/*
 * Creates GameObjects and components under a parent. NewGameObject<T> builds on the non-generic
 * NewGameObject, and the Component overload of GetOrAddComponent forwards to the GameObject one,
 * so a component is added only when its GameObject lacks it.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

public static class GameObjectEx {
    /// <summary>
    /// Instantiate under parent; removeCloneSuffix drops the "(Clone)" Unity adds to the name.
    /// </summary>
    public static T Instantiate<T>(this T original, Transform parent = null, bool worldPositionStays = true, bool removeCloneSuffix = false) where T : Object {
        var ret = Object.Instantiate(original, parent, worldPositionStays);
        // Copies the original's name onto the copy, e.g. "Enemy" instead of "Enemy(Clone)".
        if (removeCloneSuffix) ret.name = original.name;
        return ret;
    }

    /// <summary>
    /// A new GameObject under parent with the given components added.
    /// </summary>
    public static GameObject NewGameObject(string name, Transform parent, bool worldPositionStays, params Type[] components) {
        var ret = new GameObject(name, components);
        // true keeps the world pose while reparenting; false keeps the local values.
        ret.transform.SetParent(parent, worldPositionStays);
        return ret;
    }

    public static T NewGameObject<T>(string name, Transform parent, bool worldPositionStays = true) where T : Component {
        return NewGameObject(name, parent, worldPositionStays, typeof(T)).GetComponent<T>();
    }

    public static T GetOrAddComponent<T>(this GameObject self) where T : Component {
        var ret = self.GetComponent<T>();
        // Unity's != treats a destroyed component as missing, so a new one is added.
        return ret != null ? ret : self.AddComponent<T>();
    }

    public static T GetOrAddComponent<T>(this Component self) where T : Component {
        return self.gameObject.GetOrAddComponent<T>();
    }
}
