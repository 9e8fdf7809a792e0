/*
 * Lazily loads and caches Unity resources through ResourceLoader by name and folder. CachedObject
 * keeps separate caches for a single asset and for LoadAll. CachedResource wraps a
 * CachedGameObject and caches one component found on it or below it.
 */
using System;
using UnityEngine;

namespace starling
{
        /// <summary>
        /// Unityのアセット毎にInspectorにて保持されるような型
        /// Unityアセットのreferenceを保持していた場合などに利用
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class CachedObject<T> where T : UnityEngine.Object
        {
                public readonly string name_;
                public readonly ResourceLoader.DataFolder folder_;

                public CachedObject(string name, ResourceLoader.DataFolder folder = ResourceLoader.DataFolder.Root)
                {
                        name_ = name;
                        folder_ = folder;
                }
                /// <summary>
                /// Uses an empty name, so loads are addressed by the folder alone.
                /// </summary>
                public CachedObject(ResourceLoader.DataFolder folder)
                        : this(string.Empty, folder)
                {}

                /// <summary>
                /// Null means not loaded yet. T is constrained to UnityEngine.Object, so its
                /// overloaded equality also treats a destroyed asset as null and reloads it.
                /// </summary>
                T cached_;
                T[] cachedAll_;

                public T I { get { return Load(); } }
                public T[] All { get { return LoadAll(); } }

                public T Load()
                {
                        // A failed load leaves the field null, so the next access tries again.
                        if (cached_ == null)
                        {
                                cached_ = ResourceLoader.Load<T>(name_, folder_);
                        }
                        return cached_;
                }
                public T[] LoadAll()
                {
                        if (cachedAll_ == null)
                        {
                                cachedAll_ = ResourceLoader.LoadAll<T>(name_, folder_);
                        }
                        return cachedAll_;
                }
                public T Instantiate(Transform parent = null, bool worldPositionStay = true, bool removeCloneSufix = false)
                {
                        // Goes through I, so the first instantiation also loads and caches the
                        // asset.
                        return GameObjectEx.Instantiate(I, parent, worldPositionStay, removeCloneSufix);
                }

                /// <summary>
                /// Calls to this method are compiled in only when TL_DEBUG is defined.
                /// </summary>
                [System.Diagnostics.Conditional("TL_DEBUG")]
                void NULL_CHECK()
                {
                        if (cached_ == null)
                        {
                        }
                }
        }

        /// <summary>
        /// Shorthand for a CachedObject in the Root folder.
        /// </summary>
        public class CachedObject : CachedObject<UnityEngine.Object>
        {
                public CachedObject(string name) : base(name, ResourceLoader.DataFolder.Root) { }
        }

        public class CachedGameObject : CachedObject<GameObject>
        {
                public CachedGameObject(string name) : base(name, ResourceLoader.DataFolder.Root) { }
                public CachedGameObject(string name, ResourceLoader.DataFolder folder) : base(name, folder) { }
        }

        /// <summary>
        /// 指定した名前のGameObjectにアタッチされているComponetをキャッシュする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        public class CachedResource<T> where T : UnityEngine.Component
        {
                public enum SearchMode
                {
			GetComponent,		//同じGameObjectにアタッチされてるやつ
			GetComponentInChildren,	//子供
                }

                T cached_;
                readonly CachedGameObject obj_;
                readonly SearchMode mode_;

                /// <summary>
                /// コンストラクタ
                /// </summary>
                /// <param name="name">もとになるGameObjectの名前</param>
                /// <param name="mode">GetComponentの検索方法</param>
                public CachedResource(string name, SearchMode mode = SearchMode.GetComponent)
                {
                        obj_ = new CachedGameObject(name);
                        mode_ = mode;
                }
                /// <summary>
                /// 値の取得
                /// </summary>
                public T I
                {
                        get
                        {
                                if (cached_ == null)
                                {
                                        // Once a component is found it is reused; a null result is
                                        // searched again on the next access.
                                        cached_ = mode_ == SearchMode.GetComponent ?
                                                        obj_.I.GetComponent<T>()
                                                        : obj_.I.GetComponentInChildren<T>();
                                }
                                return cached_;
                        }
                }
        }
}
