using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メニューで使用する画像UIを保持管理するやつ
/// </summary>
public abstract class MenuImageHolder<T>
{
	/// <summary>
	/// 画像の保持内容
	/// </summary>
	private Dictionary<T, MenuImageHolderData> holder_;

	/// <summary>
	/// Maps each load type to the loader it calls, so GetImage can pick sync or async loading by
	/// key without a switch.
	/// </summary>
	private Dictionary<MenuImageLoadType, Action<string, Action<Sprite>>> func_;

	protected abstract void LoadImage(string path, Action<Sprite> action);

	protected abstract void LoadImageAsync(string path, Action<Sprite> action);

	private object lockObj_ = new object();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuImageHolder()
	{
		holder_ = new Dictionary<T, MenuImageHolderData>();
		func_ = new Dictionary<MenuImageLoadType, Action<string, Action<Sprite>>>();
		func_[MenuImageLoadType.Sync] = new Action<string, Action<Sprite>>(LoadImage);
		func_[MenuImageLoadType.Async] = new Action<string, Action<Sprite>>(LoadImageAsync);
	}

	/// <summary>
	/// 記録している情報を削除
	/// </summary>
	public void Clear()
	{
		lock (lockObj_)
		{
			holder_.Clear();
		}
	}

	/// <summary>
	/// 画像データ取得
	/// 記録している情報にキーがない場合は読み込む
	/// </summary>
	public MenuImageHolderData GetImage(T key, string path, MenuImageLoadType typeId)
	{
		MenuImageHolderData data = null;

		lock (lockObj_)
		{
			// On a miss the entry is stored before loading starts, so a second request for the
			// same key gets the same data object instead of starting another load.
			if (holder_.TryGetValue(key, out data) == false)
			{
				holder_[key] = new MenuImageHolderData();
				data = holder_[key];
				// With async loading the returned data may have no sprite yet; the callback fills
				// it in later. The callback fills the data object it was handed, so it still
				// completes if Clear ran before it fired.
				func_[typeId].Invoke(path, sprite => { data.SetImage(sprite); });
			}
		}

		return data;
	}
}
