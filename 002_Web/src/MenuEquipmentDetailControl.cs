/*
 * Opens an equipment detail dialog on a fresh root under the persistent TopCanvas and tears it
 * down when the dialog closes. Show clears any previous root, builds a new one and stores its
 * arguments. It then starts ShowCoroutine on that root, which creates the dialog, attaches the
 * close action and waits until the dialog hides or the root is cleared. SetCloseAction should be
 * called before Show, because the action is read when the coroutine builds the dialog.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 武具詳細画面の表示を制御するクラス
/// </summary>
public class MenuEquipmentDetailControl
{
	public MenuEquipmentDetailControl()
	{
		root_ = null;
		yaoDetail_ = null;
		equipmentData_ = null;
		isOwnerItem_ = false;
		closeAction_ = null;
	}

	public void Show(MenuEquipmentData equipmentData, bool isOwnerItem, MenuYaorozuDetail yaoDetail)
	{
		// Only one root exists at a time. Any previous dialog is destroyed and its fields cleared
		// before the new values are stored.
		Destroy();

		var droot = SingletonBehaviour<DontDestroyObjects>.Instance.transform;
		var tr = droot.Find("TopCanvas");
		root_ = new GameObject("EquipmentDetailRoot");
		root_.transform.SetParent(tr);
		root_.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		root_.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
		// Placing the root last among its siblings draws it above the rest of TopCanvas.
		root_.transform.SetAsLastSibling();

		equipmentData_ = equipmentData;
		isOwnerItem_ = isOwnerItem;
		yaoDetail_ = yaoDetail;

		var component = root_.AddComponent<MenuCoroutineComponent>();
		// The coroutine lives on root_, so destroying root_ also stops it.
		component.SetCoroutine(new MenuCoroutineFunc(ShowCoroutine));
	}

	public void Destroy()
	{
		if (root_ != null)
		{
			GameObject.Destroy(root_);
			root_ = null;
		}

		// closeAction_ is not reset here, so it carries over to the next Show.
		equipmentData_ = null;
		isOwnerItem_ = false;
		yaoDetail_ = null;
	}

	private IEnumerator ShowCoroutine()
	{
		MenuEquipmentDetail detail = new MenuEquipmentDetail(root_.transform);

		detail.SetEquipmentData(equipmentData_, isOwnerItem_);
		detail.SetYaorozuDetail(yaoDetail_);

		// Closeアクションの設定
		if (closeAction_ != null) {
			detail.ApplyEvent.AddListener(closeAction_);
		}

		detail.SetActive(true);

		// Ends when the dialog hides itself, for example after a sale through ApplyEvent, or when
		// Destroy has cleared root_.
		yield return new WaitWhile(() => { return root_ != null && detail.IsActive == true; });

		detail.SetActive(false);

		// Removes the root and resets the stored arguments once the dialog is done.
		Destroy();
	}

	/// <summary>
	/// Closeアクションの設定
	/// </summary>
	/// <param name="closeAction"></param>
	public void SetCloseAction(UnityAction closeAction)
	{
		closeAction_ = closeAction;
	}

	/// <summary>
	/// オブジェクト
	/// </summary>
	private GameObject root_;

	/// <summary>
	/// 武具データ
	/// </summary>
	private MenuEquipmentData equipmentData_;

	/// <summary>
	/// 所有者の道具か
	/// </summary>
	private bool isOwnerItem_;

	/// <summary>
	/// ユーザー詳細
	/// </summary>
	private MenuYaorozuDetail yaoDetail_;

	/// <summary>
	/// Closeアクション
	/// </summary>
	private UnityAction closeAction_;
}
