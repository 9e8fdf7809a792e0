/*
 * Base class for caches of menu master data. A subclass's Initialize runs InitializeCoroutine,
 * which loads every asset of type T from one resource folder and passes each asset to the
 * subclass's Set, which stores it under an integer id. Reads through Get take the same lock as
 * writes, and IsLoad becomes true only after every asset has been stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class MenuMasterHolder<T> where T : UnityEngine.Object
{
	private Dictionary<int, T> dict_;

  private object mutex_;

  private bool isLoad_;

  public abstract IEnumerator Initialize();

  public abstract void Set(T data);

	public MenuMasterHolder()
	{
    dict_ = new Dictionary<int, T>();

    mutex_ = new object();

    isLoad_ = false;
	}

	public Dictionary<int, T>.KeyCollection Keys { get { return dict_.Keys; } }

	public Dictionary<int, T>.ValueCollection Values { get { return dict_.Values; } }

  public bool IsLoad { get { return isLoad_; } }

  protected IEnumerator InitializeCoroutine(ResourceLoader.DataFolder folderId)
	{
    T[] allData = ResourceLoader.LoadAll<T>(String.Empty, folderId);

    MenuTimeWatcher timeWatch = new MenuTimeWatcher(500.0);

    foreach(T data in allData)
    {
      Set(data);

      // Yields a frame whenever the watcher passes its 500.0 limit and then restarts it, so a
      // large folder is loaded over several frames.
      if(timeWatch.IsOver())
      {
        timeWatch.Set();
        yield return null;
      }
    }

    isLoad_ = true;
	}

  protected void Set(int id, T data)
  {
    lock(mutex_) {
      dict_[id] = data;
    }
  }

	public T Get(int id)
	{
    T dataOut = null;

    lock(mutex_) {
  		dict_.TryGetValue(id, out dataOut);
    }
		return dataOut;
	}

	public T Get(string id)
	{
    int intId;
    // Text that does not parse as an integer returns null instead of looking anything up.
    if(!int.TryParse(id, out intId))
    {
      return null;
    }

		return Get(intId);
	}
}
