/*
 * Base for menu header and footer objects. Only derived classes can assign the tap guard and
 * animator, and a scene load can be started with the guard raised so taps are blocked while the
 * load begins.
 */
using UnityEngine;


/// <summary>
/// ヘッダー、フッターのベース用クラス.
/// </summary>
public class MenuHeaderFooterBase : MonoBehaviour
{
	/// <summary>タップガード取得.</summary>
	public Transform TapGuard
	{
		get;
		protected set;
	}
	
	/// <summary>アニメーター取得.</summary>
	public MenuInOutAnimator Animator
	{
		get;
		protected set;
	}

	/// <summary>タップガードを設定.</summary>
	public void SetTapGuard(bool isActive)
	{
		if (TapGuard == null)
		{
			return;
		}
		
		TapGuard.gameObject.SetActive(isActive);
		TapGuard.SetAsLastSibling();
		// Placing the guard last and then this object last draws this object above the guard.
		gameObject.transform.SetAsLastSibling();
	}
	
	/// <summary>シーン遷移ガード付き遷移.</summary>
	public void LoadStartWithGuard(MenuManager.Scene sceneId)
	{
		SetTapGuard(true);

		var result = MenuManager.LoadStart(sceneId);
		if (!result)
		{
			SetTapGuard(false);
		}
	}
}
