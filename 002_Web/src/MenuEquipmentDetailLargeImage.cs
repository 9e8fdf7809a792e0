/*
 * Pops an equipment sprite up large over a translucent black full-screen panel and removes it on
 * the next tap. Proc refuses to start while a popup is running. Create builds the object tree with
 * a click component that only sets isClick_. ProcCoroutine waits for that flag, plays the cancel
 * sound, destroys the tree and clears isRunning_ so another popup can open.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using starling;

/// <summary>
/// 武具詳細画面の大アイコン
/// 小アイコンをタップするとPopして大きく表示され
/// 画面をタップすると元に戻る
/// </summary>
public class MenuEquipmentDetailLargeImage
{
	public MenuEquipmentDetailLargeImage()
	{
		object_ = null;
		image_ = null;
		isClick_ = false;
		isRunning_ = false;
	}

	/// <summary>
	/// 開始
	/// </summary>
	public void Proc(Transform parent, Sprite image)
	{
		// 実行中なら何もしない
		if (isRunning_) { return; }
		// Set before anything is created, so a second Proc during the popup returns immediately.
		isRunning_ = true;

		// Create also destroys any leftover object_ before building a new one.
		Create(parent, image);

		// The coroutine is hosted on object_ itself, the object it will destroy.
		var component = object_.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(ProcCoroutine));
	}

	/// <summary>
	/// 破棄
	/// </summary>
	private void Destroy()
	{
		if (object_ != null)
		{
			UnityEngine.Object.Destroy(object_);
			object_ = null;
		}
	}

	/// <summary>
	/// 生成
	/// </summary>
	private void Create(Transform parent, Sprite image)
	{
		Destroy();

		object_ = new GameObject("EquipmentLargeImage");

		Transform trans = object_.transform;
		trans.SetParent(parent);
		trans.localPosition = Vector3.zero;
		trans.localScale = Vector3.one;

		// タップを受け付けるオブジェクトを追加する
		var click = object_.AddComponent<MenuClickComponent>();
		// The click handler only raises a flag. The coroutine does the teardown.
		click.ClickEvent = () => { isClick_ = true; };

		// 表示の座標できめる
		float w = Screen.width;
		float h = Screen.height;

		// 黒板追加
		new MenuPanelObject(trans, "GuardObject",
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector2(w, h),
			MenuPanelObject.BlackTranslucent());

		// イメージ追加
		if (image == null) {
			w = 512; // 画像がない場合は 512x512 にする
			h = 512;
		} else {
			// The image panel takes the sprite's rect size, so a 256x128 sprite gives a 256x128
			// panel.
			w = image.rect.width;
			h = image.rect.height;
		}

		var ip = new MenuPanelObject(trans, "ImageObject",
			new Vector3(0.0f, 0.0f, 0.0f),
			new Vector2(w, h),
			Color.white);
		image_ = ip.Object.GetComponent<Image>();
		image_.sprite = image;
	}

	/// <summary>
	/// Tapされるか確認するコルーチン
	/// </summary>
	private IEnumerator ProcCoroutine()
	{
		// Cleared first so a click from an earlier popup cannot end this one at once.
		isClick_ = false;

		yield return new WaitUntil(() => { return isClick_; });

		AudioManager.PlaySe(Se.SCancel);

		// Object.Destroy is deferred, so the line after it still runs and re-enables Proc.
		Destroy();

		isRunning_ = false;
	}

	/// <summary>
	/// ルートオブジェクト
	/// </summary>
	private GameObject object_;

	/// <summary>
	/// イメージパネル
	/// </summary>
	private Image image_;

	/// <summary>
	/// タップしたか
	/// </summary>
	private bool isClick_;

	/// <summary>
	/// 実行中か
	/// </summary>
	private bool isRunning_;
}
