/*
 * Builds and drives the equipment detail dialog. The constructor finds nodes inside a cached
 * prefab and wires the icon, status, ability, owner-icon, large-image and disposal helpers, plus
 * the favorite toggle and the sell button. SetEquipmentData fills every helper from one
 * MenuEquipmentData and hides selling and favorite controls for non-owner items. Toggling favorite
 * updates the data and saves only on a real change. Selling opens the disposal dialog, and once it
 * closes ApplyEvent fires, which clears selection and hides this dialog. The owner-icon long press
 * only works after SetYaorozuDetail: it hides this dialog and shows the user detail until that
 * detail's back flag is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using starling;

/// <summary>
/// 武具確認画面
/// </summary>
public class MenuEquipmentDetail : MenuDialogBase
{
	/// <summary>
	/// 初期化
	/// </summary>
	/// <param name="parent">親オブジェクト</param>
	public MenuEquipmentDetail(Transform parent) : base(parent)
	{
		// RootObject only exists after Initialize with the cached prefab, so every Find below
		// depends on this call coming first.
		Initialize(cacheDetail_.I);

		RootObject.name = "EquipmentDetail";

		Transform t = RootObject.transform;
		// Paths are relative to the prefab root. A renamed node makes Find return null and the
		// following member accesses throw.
		Transform contentSpace = t.Find("ContentSpace/EquipmentSpace");

		// 道具レイアウト
		Transform eRoot = contentSpace.Find("EquipmentPlate");
		Transform status = eRoot.Find("Status");
		icon_ = new MenuEquipmentDetailSetIcon(status);
		RectTransform ability = status.Find("PosAbility") as RectTransform;
		abilityObj_ = new MenuEquipmentDetailAbility(ability);

		// The disposal dialog is created once under this dialog's root and reused for every sale,
		// hidden until the sell button is pressed.
		disposal_ = new MenuEquipmentDisposalDialog(t);
		disposal_.SetActive(false);
		// A confirmed sale in the disposal dialog comes back through AddDisposalApplyEvent.
		disposal_.ApplyEvent.AddListener(AddDisposalApplyEvent);

		// 所有者アイコン
		userIcon_ = new MenuEquipmentUserIcon(
			eRoot.Find("PosEquipYaorozu"), UserIconLongPressAction);

		// 大アイコン表示
		largeIcon_ = new MenuEquipmentDetailLargeImage();

		// ステータスを追加する
		status_ = new MenuEquipmentDetailSetStatus(status);

		// お気に入りトグル
		favorite_ = status.Find("TglFavorite").GetComponent<Toggle>();
		// Setting isOn in SetEquipmentData raises this callback when the value changes. The
		// callback compares against equipData_.Favorite, which already matches, so loading data
		// does not trigger a save.
		favorite_.onValueChanged.AddListener(FavoriteToggleCallback);

		// 売却ボタン
		sellBtn_ = contentSpace.Find("BtnSell").GetComponent<ExButton>();
		// Stays disabled until SetEquipmentData runs IsInteractableButton on real data.
		sellBtn_.interactable = false;
		sellBtn_.onClick.AddListener(SetDisposalDaialog);

		// 売却価格表示
		priceObj_ = contentSpace.Find("SellingPrice").gameObject;
		priceText_ = priceObj_.transform.Find("Plate/Body/ValGroup/Val").GetComponent<TextMeshProUGUI>();

		// 反映コールバック
		ApplyEvent.AddListener(AddApplyCallback);

		// Both stay null until SetEquipmentData and SetYaorozuDetail are called. Callbacks that
		// read them depend on that order.
		equipData_ = null;
		yaorozuDetail_ = null;
	}

	/// <summary>
	/// 武具を設定する
	/// </summary>
	/// <param name="info">武具情報</param>
	/// <param name="isOwnerItem">所有者の道具か</param>
	public void SetEquipmentData(MenuEquipmentInfo info, bool isOwnerItem)
	{
		// Unwraps the info and takes the same path as a direct MenuEquipmentData call.
		SetEquipmentData(info.EquipmentData, isOwnerItem);
	}

	/// <summary>
	///  武具を設定する
	/// </summary>
	/// <param name="equipData">武具データ</param>
	/// <param name="isOwnerItem">所有者の道具か</param>
	public void SetEquipmentData(MenuEquipmentData equipData, bool isOwnerItem)
	{
		// Kept for the favorite toggle, sell dialog, large-icon tap and long-press callbacks,
		// which all read this field later.
		equipData_ = equipData;

		// アイコン
		icon_.Setup(equipData_);
		Transform icon = icon_.EquipmentIconObject.transform;
		// icon_.Setup makes the icon non-interactable. It is re-enabled here so a tap can open the
		// large image.
		EquipmentIconUtility.SetInteractableWithoutDisabled(icon, true);
		EquipmentIconUtility.SetEquipmentReinforce(icon, equipData_.Data.ReinforceLevel);

		Button btn = icon_.EquipmentIconObject.GetComponent<Button>();
		// A tap on the icon leads to EquipmentIconButtonCallback, which loads the sprite
		// synchronously and pops the large image.
		btn.onClick.AddListener(EquipmentIconButtonCallback);

		// ステータスを設定
		status_.Setup(equipData_.Data);

		// 所持ユーザー
		userIcon_.Setup(equipData_.Data);

		// 能力情報
		abilityObj_.SetAbilityInfo(equipData_.Data);

		// お気に入り
		favorite_.isOn = equipData_.Favorite;

		// 売却ボタン
		sellBtn_.interactable = IsInteractableButton(equipData_);

		// 武具売却価格
		priceText_.text = equipData_.Data.Price.ToString();

		// 所有者の道具でなければ売却ボタンは表示されない
		sellBtn_.gameObject.SetActive(isOwnerItem);

		// 所有者の道具でなければ売却価格は表示されない
		priceObj_.SetActive(isOwnerItem);

		// 所有者の道具でなければお気に入りも表示されない
		favorite_.gameObject.SetActive(isOwnerItem);
	}

	/// <summary>
	/// お気に入りトグルコールバック
	/// </summary>
	/// <param name="isTrue">お気に入りフラグ</param>
	private void FavoriteToggleCallback(bool isTrue)
	{
		// データが変更された場合は保存する
		bool is_update = (equipData_.Favorite == isTrue) ? false : true;

		// ローカルデータ更新
		equipData_.Favorite = isTrue;

		// 売却ボタンのインタラクタブル変更
		sellBtn_.interactable = IsInteractableButton(equipData_);

		// 前回の設定と同じ場合は保存しない
		if (is_update)
		{
			// ローカルデータ セーブ
			Singleton<MenuLocalDataUtility>.Instance.NeedUpdate();
			// NeedUpdate runs right before Save each time. Both run only when the flag actually
			// flipped, so re-selecting the same state writes nothing.
			Singleton<MenuLocalDataUtility>.Instance.Save();
		}
	}

	/// <summary>
	/// 反映されたときのコールバック
	/// </summary>
	private void AddApplyCallback()
	{
		// Hiding the dialog is what ends the WaitWhile in
		// MenuEquipmentDetailControl.ShowCoroutine, which then destroys the root.
		ClearSelect();
		SetActive(false);
	}

	/// <summary>
	/// ボタンが押せるかどうか
	/// </summary>
	/// <param name="data"></param>
	/// <returns></returns>
	private bool IsInteractableButton(MenuEquipmentData data)
	{
		// Null data means nothing to sell. Otherwise price 0, a favorite, or an item in use each
		// block selling, so price 100, not favorite and not in use gives true.
		if (data == null) { return false; }
		// 値段がないものは売却できない
		if (data.Data.Price == 0) { return false; }
		// お気に入り登録してあるものは売却できない
		if (data.Favorite) { return false; }
		// 貸出されているものは売却できない
		if (data.Data.InUse) { return false; }
		// All three blocking conditions have been ruled out.
		return true;
	}

	/// <summary>
	/// ユーザーアイコンが長押しされたときのコールバック
	/// </summary>
	private void UserIconLongPressAction()
	{
		// 表示中のデータがない場合は何もしない
		if (yaorozuDetail_ == null) { return; }

		// 武具詳細を消す
		SetActive(false);

		// ユーザーデータ取得
		MenuCharacterData userData =
			LoadUserData.User.YaorozuList.GetItemOrDefault(equipData_.Data.UserMasterId);

		// ユーザー詳細を表示させる
		yaorozuDetail_.SetYaorozuData(userData);
		// The user detail is filled with the owner looked up by UserMasterId and shown while this
		// dialog stays hidden.
		yaorozuDetail_.SetActive(true);

		MenuCoroutineComponent component = yaorozuDetail_.gameObject.AddComponent<MenuCoroutineComponent>();
		// The wait runs on the user detail's object, which is active at this point, not on this
		// dialog, which was just hidden.
		component.SetCoroutine(new MenuCoroutineFunc(ShowYaorozuDetailCoroutine));
	}

	/// <summary>
	/// ユーザー詳細が戻るまで待つコールバック
	/// </summary>
	/// <returns></returns>
	private IEnumerator ShowYaorozuDetailCoroutine()
	{
		// Polls each frame until the user detail reports that back was pressed.
		yield return new WaitUntil(() => { return yaorozuDetail_.IsBack; });

		// ユーザー詳細のフラグをクリアしておく
		yaorozuDetail_.ClearBackFlag();

		// ユーザー詳細を閉じる
		yaorozuDetail_.SetActive(false);
	}

	/// <summary>
	/// ユーザー詳細を設定する
	/// </summary>
	/// <param name="yaorozuDetail">ユーザー詳細</param>
	public void SetYaorozuDetail(MenuYaorozuDetail yaorozuDetail)
	{
		// Until this is called, the owner-icon long press is ignored.
		yaorozuDetail_ = yaorozuDetail;
	}

	/// <summary>
	/// Opened only from the sell button, which is interactable only when IsInteractableButton
	/// passed. Clears the old selection before loading the current data.
	/// </summary>
	private void SetDisposalDaialog()
	{
		disposal_.ClearSelect();
		disposal_.Setup(equipData_);
		disposal_.SetActive(true);
	}

	/// <summary>
	/// 売却ダイアログからコールバックを設定する
	/// </summary>
	private void AddDisposalApplyEvent()
	{
		// Apply and cancel are disabled while waiting, so a second press cannot start another wait
		// and invoke ApplyEvent again.
		Button applyBtn = disposal_.ApplyObject.GetComponent<Button>();
		applyBtn.interactable = false;
		Button cancelBtn = disposal_.CancelObject.GetComponent<Button>();
		cancelBtn.interactable = false;

		// The wait coroutine is hosted on this dialog's root object.
		MenuCoroutineComponent component = RootObject.AddComponent<MenuCoroutineComponent>();
		component.SetCoroutine(new MenuCoroutineFunc(AddDisposalApplyEventCoroutine));
	}

	/// <summary>
	/// 売却ダイアログが閉じるまで確認するコルーチン
	/// </summary>
	private IEnumerator AddDisposalApplyEventCoroutine()
	{
		// Waits until the disposal dialog has hidden itself after the sale.
		yield return new WaitWhile(() => { return disposal_.IsActive; });

		// The buttons are restored because the same disposal dialog instance is reused for the
		// next sale.
		Button btn = disposal_.ApplyObject.GetComponent<Button>();
		btn.interactable = true;
		btn = disposal_.CancelObject.GetComponent<Button>();
		btn.interactable = true;

		// 武具が売却されたので、反映させる
		ApplyEvent.Invoke();
	}

	private void EquipmentIconButtonCallback()
	{
		// A tap before any data is set does nothing.
		if (equipData_ == null) { return; }
		// シリアルID
		string serial = equipData_.Data.MasterData.icon_;

		// データを取得
		MenuImageHolderData holder =
			Singleton<MenuImageManager>.Instance.
				GetPicEquipment(serial, MenuImageLoadType.Sync);

		// 大アイコン表示
		largeIcon_.Proc(RootObject.transform, holder.Image);
	}

	/// <summary>
	/// 武具の売却価格表示
	/// </summary>
	private GameObject priceObj_;

	/// <summary>
	/// 売却価格テキスト
	/// </summary>
	private TextMeshProUGUI priceText_;

	/// <summary>
	/// お気に入りトグル
	/// </summary>
	private Toggle favorite_;

	/// <summary>
	/// 売却ボタンコンポーネント
	/// </summary>
	private ExButton sellBtn_;

	/// <summary>
	/// 装備データ
	/// </summary>
	private MenuEquipmentData equipData_;

	private MenuEquipmentDetailSetIcon icon_;
	private MenuEquipmentDetailAbility abilityObj_;
	private MenuEquipmentUserIcon userIcon_;
	private MenuEquipmentDetailLargeImage largeIcon_;
	private MenuEquipmentDisposalDialog disposal_;
	private MenuEquipmentDetailSetStatus status_;
	/// <summary>
	/// Null until SetYaorozuDetail. While null, the long press returns early.
	/// </summary>
	private MenuYaorozuDetail yaorozuDetail_;

	/// <summary>
	/// キャッシュ
	/// </summary>
	private CachedGameObject cacheDetail_ = new CachedGameObject("UI/Equipment/Detail");
}
