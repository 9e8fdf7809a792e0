using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// ガチャ獲得アイテム演出のアニメーションイベント呼び出し用
/// </summary>
public class MenuGetItemAnimationEvent : MonoBehaviour
{
	/// <summary>
	/// 登録アクションの取得と設定
	/// </summary>
	public UnityAction RegisteredAction
	{
		get{ return action_; }
		set{ action_ = value; }
	}

	/// <summary>
	/// 登録アクション
	/// </summary>
	private UnityAction action_;

	/// <summary>
	/// ガチャ獲得アイテム演出を開く
	/// </summary>
	public void OpenGetItem()
	{
		// Called from an animation event; does nothing if no action is registered.
		if (action_ == null) { return; }

		action_();
	}
}
