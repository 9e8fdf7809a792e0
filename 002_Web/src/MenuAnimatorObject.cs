using UnityEngine;

/// <summary>
/// 開閉型アニメーションを使用する要素をセットアップ
/// </summary>
public class MenuAnimatorObject
{
	/// <summary>
	/// 対象オブジェクト取得
	/// </summary>
	public GameObject RootObject { get; private set; }

	/// <summary>
	/// アニメーター
	/// </summary>
	public MenuInOutAnimator Animator { get; private set; }

	/// <summary>
	/// コンストラクタ
	/// </summary>
	public MenuAnimatorObject(Transform parent, GameObject origin, string name)
	{
		RootObject = MenuInstantiateObject.Instantiate(parent, origin, name);
		// The cloned origin must carry an Animator on its root, or the wrapper gets null.
		Animator = new MenuInOutAnimator(RootObject.GetComponent<Animator>());
	}
}
