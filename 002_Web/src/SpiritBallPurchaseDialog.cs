/*
 * Shows a singleton dialog listing products bought with the spirit ball currency. OnAwake builds
 * the dialog from a vertical dialog prefab, hides it and wires the cancel button to a close flag.
 * Show or WaitForShowDialog start ShowCoroutine, which fetches the product list from the server.
 * If the request succeeds, SetupProduct builds the purchase flow and the product rows, animates
 * the dialog in and waits for a close, a purchase or a cancel. It then animates the dialog out and
 * destroys the rows. isShowing_ stops a second display from starting while one is running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using starling;

public class SpiritBallPurchaseDialog : SingletonBehaviour<SpiritBallPurchaseDialog> {
	private MenuAnimatorObject			animObj_;
	private VerticalLayoutGroup			layoutGrp_;
	private MenuShopPurchase			purchase_;
	private MenuShopSpiritBallLayout	layout_;
	private bool						isShowing_;
	private bool						isClose_;
	private CachedGameObject			cacheObj_ = new CachedGameObject("UI/Dialog/DialogCommonVertical");

	protected override void OnAwake() {
		//	プレハブの取得
		animObj_ = new MenuAnimatorObject (gameObject.transform, cacheObj_.I, "DialogCommonVertical");
		GameObject rootObj = animObj_.RootObject;
		// A zero scale keeps the dialog invisible until the In animation plays.
		rootObj.transform.localScale = Vector3.zero;

		//	レイアウトオブジェクト取得
		layoutGrp_ = rootObj.transform.Find("ContentSpace/ScrollView/Viewport/List").GetComponent<VerticalLayoutGroup>();

		//	ボタン
		var btnNo = rootObj.transform.Find("FooterSpace/BtnSpace/LayoutItem/BtnCancel").GetComponent<ExButton>();
		var btnYes = rootObj.transform.Find("FooterSpace/BtnSpace/LayoutItem/BtnApply").GetComponent<ExButton>();
		// Hides the apply button's layout item, leaving only the cancel button.
		btnYes.transform.parent.gameObject.SetActive(false);
		btnNo.SetButtonSE(ExButton.SEType.Cancel);
		// Cancel only sets the flag; the wait in SetupProduct sees it and closes the dialog.
		btnNo.onClick.AddListener(() => isClose_ = true);

		//	タイトルをセット
		var textTitle = rootObj.transform.Find("HeaderSpace/TitleName/TextTitle").GetComponent<TMPro.TextMeshProUGUI>();
		textTitle.text = MixedTextMasterData.GetValue("MenuTitleShopSpiritBall");

		//	初期化
		purchase_	= null;
		layout_		= null;
		isShowing_	= false;
		isClose_	= false;

	}

	public static System.Collections.IEnumerator WaitForShowDialogOrSkip()
	{
		// Finishes at once when no instance exists, so callers can yield on it without checking.
		if (SingletonBehaviour<SpiritBallPurchaseDialog> .Instance)
		{
			yield return SingletonBehaviour<SpiritBallPurchaseDialog>.Instance.WaitForShowDialog();
		}
	}

	//	ダイアログを表示する
	public void Show() {
		if (isShowing_) {
			return;
		}
		isShowing_	= true;
		isClose_	= false;
		
		//	コルーチン開始
		StartCoroutine (ShowCoroutine());
	}

	private System.Collections.IEnumerator WaitForShowDialog() {
		if (isShowing_) {
			// If a dialog is already showing, this returns at once instead of waiting for that
			// dialog to close.
			yield break;
		}
		isShowing_	= true;
		isClose_	= false;
		yield return StartCoroutine (ShowCoroutine());
	}

	private IEnumerator ShowCoroutine() {
		isShowing_	= true;

		//プロダクトタイル取得
		var webOp																= new MenuWebUtility<Web.RequestShopGetProductList, Web.ResponseShopGetProductList> ();
		Web.RequestShopGetProductList		request								= new Web.RequestShopGetProductList ();
		yield return webOp.ExecuteCoroutine (request);
		Web.ResponseShopGetProductList		response							= webOp.Response;
		// On a failed request nothing is shown, but isShowing_ is still reset below so the dialog
		// can be opened again.
		if (webOp.IsComplete && response != null){
			yield return SetupProduct( response );
		}

		isShowing_	= false;
	}

	//	プロダクト設定
	private IEnumerator SetupProduct(Web.ResponseShopGetProductList productList) {

		bool		isBirthDay			= productList.is_birthday_registered;
		//	購入シーケンスの初期化
		purchase_						= new MenuShopPurchase (transform, isBirthDay, true);
		
		//	リストアイテム設定
		layout_							= new MenuShopSpiritBallLayout (layoutGrp_.transform, PurchaseActionCallback, productList.products);

		//	ダイアログ表示
		animObj_.Animator.In ();

		//	確定したら終了
		yield return new WaitUntil(() => {
			return isClose_ || purchase_.IsPurchaseSuccess || purchase_.IsCancel;
		});
		// Reset so the next display does not close as soon as it opens.
		isClose_	= false;

		//	ダイアログ閉じるのを待つ
		animObj_.Animator.Out ();
		purchase_.DestroyRegisterBirthday();
		// Waits one frame before the product rows are destroyed.
		yield return null;

		//	ボタンのActionを解除
		layoutGrp_.transform.DestroyChildren ();
		layout_	= null;

	}

	//	購入API呼び出し
	private void PurchaseActionCallback( PurchasingMasterData purchaseData  ) {
		purchase_.PurchaseCallback(purchaseData, false);
	}
}
