/*
 * Creates the single T lazily on the first read of Instance, with a lock and a second null check
 * so that concurrent first reads build only one. T still needs a public parameterless constructor.
 */
using UnityEngine;

/// <summary>
/// シングルトンパターン用ベースクラス
/// </summary>
/// <typeparam name="T">シングルトン化するクラス型</typeparam>
public class Singleton<T> where T : class, new()
{
    protected Singleton()
    {
    }

    static public T Instance
    {
        get
        {
            if (instance_ == null)
            {
                lock (sync_)
                {
                    if (instance_ == null)
                    {
                        instance_ = new T();
                    }
                }
            }

            return instance_;
        }
    }

    static private object sync_ = new object();
    static private volatile T instance_;
}
