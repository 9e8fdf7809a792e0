using UnityEngine;

/// <summary>
/// オブジェクトにボジェクトをアタッチ
/// アタッチしたオブジェクトにデータを記録できる
/// </summary>
/// <typeparam name="T">アタッチしたオブジェクトに記録するデータの型</typeparam>
public class MenuDataAttachObject<T> where T : class
{
	/// <summary>
	/// アタッチ予定オブジェクトのデータ取得
	/// </summary>
	private T data_ = null;

	/// <summary>
	/// アタッチするオブジェクト取得
	/// </summary>
	private GameObject attachObject_ = null;

	/// <summary>
	/// アクティブフラグ取得
	/// </summary>
	private bool isActive_ = true;

	/// <summary>
	/// データ取得
	/// </summary>
	public T Data { get { return data_; } }

	/// <summary>
	/// アタッチオブジェクト取得
	/// </summary>
	public GameObject AttachObject { get { return attachObject_; } }

	/// <summary>
	/// アクティブフラグ取得
	/// </summary>
	public bool IsActive { get { return isActive_; } }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuDataAttachObject()
	{
		data_ = null;
		attachObject_ = null;
		isActive_ = true;
	}

	/// <summary>
	/// データを記録する
	/// </summary>
	public void SetData(T data)
	{
		data_ = data;
	}

	/// <summary>
	/// アタッチするものを登録
	/// </summary>
	public void SetAttachObject(GameObject attachData)
	{
		attachObject_ = attachData;
	}

	/// <summary>
	/// アクティブ化
	/// </summary>
	public void SetActive(bool isActive)
	{
		// The flag is kept even with nothing attached yet. It is not applied to an object attached
		// later.
		isActive_ = isActive;
		if (attachObject_ == null)
		{
			return;
		}
		attachObject_.SetActive(isActive);
	}
}
