using UnityEngine;

/// <summary>
/// 破棄管理用MB
/// </summary>
public class MenuDestroyBeholder : MonoBehaviour
{
	/// <summary>
	/// 削除するオブジェクトの情報
	/// </summary>
	private GameObject object_;

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuDestroyBeholder()
	{
	}

	/// <summary>
	/// 削除時の呼び出しメソッド
	/// </summary>
	private void OnDestroy()
	{
		// Destroying this component also destroys the registered object, so their lifetimes are
		// tied.
		if (object_ != null)
		{
			UnityEngine.Object.Destroy(object_);
			object_ = null;
		}
	}

	/// <summary>
	/// 削除するオブジェクトの登録
	/// </summary>
	public void RegisterObject(GameObject obj)
	{
		object_ = obj;
	}
}
