/*
 * Converts a loaded object to the requested type. It tries a direct cast, then the component on a
 * GameObject, then wraps a Texture2D in a new Sprite, then takes a Sprite's texture. Any other
 * combination returns null.
 */
using UnityEngine;

namespace ResourceLoaders
{
    internal static class Utility
    {
        internal static T CastOrGetComponent<T>(Object target) where T : Object
        {
            T result = null;

            var type = typeof(T);

            if (target is T)
            {
                result = target as T;
            }
            else if (target is GameObject && type.IsSubclassOf(typeof(Component)))
            {
                var obj = target as GameObject;

                result = obj.GetComponent<T>();
            }
            else if (target is Texture2D && typeof(Sprite) == type)
            {
                result = Texture2Sprite(target as Texture2D) as T;
            }
            else if (target is Sprite && typeof(Texture2D) == type)
            {
                var sprite = target as Sprite;
                var texture = sprite.texture;

                result = texture as T;
            }

            return result;
        }

        /// <summary>
        /// The sprite covers the whole texture with its pivot at the center, and each call creates
        /// a new Sprite.
        /// </summary>
        private static Object Texture2Sprite(Texture2D texture)
        {
            return Sprite.Create(texture,
                new Rect(0f, 0f, texture.width, texture.height),
                new Vector2(0.5f, 0.5f));
        }
    }
}
