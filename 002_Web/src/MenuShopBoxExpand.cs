/*
 * Shop page that sells equipment box expansions for spirit balls. The constructor adds one row per
 * cost entry of type ExtendEquipment and sizes the layout to that count. A click starts a
 * coroutine guarded by isDoOperate_. The coroutine checks for a spirit-ball shortage, asks for
 * confirmation or reports the cap, and sends the extend request. On success it stores the new
 * limit and spends free balls before paid ones.
 */
using starling;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//! 箱拡張ショップ画面クラス
public class MenuShopBoxExpand : MenuShopTableBase
{
	//! マイルストーン
	MenuMilestone milestone_;
	/// <summary>
	/// Set while a click is being handled, so further clicks are ignored. It is cleared when the
	/// click coroutine finishes.
	/// </summary>
	bool isDoOperate_;

	//! キャッシュ
	CachedGameObject cacheObj_ = new CachedGameObject("UI/Shop/UnitExtension");

	//! コンストラクタ
	public MenuShopBoxExpand(Transform parent, System.Collections.Generic.List<SpiritBallCostMasterData> costList, System.Action action)
		:base(parent)
	{
		milestone_ = new MenuMilestone(parent, Root.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleShopBoxExpand");

		// 設置数分設置
		int num = 0;
		foreach (var cost in costList)
		{
			// Only ExtendEquipment entries become rows, and num counts them for SetupLayoutSize.
			if (cost.type_ != MenuProperty.NeedSpiritBall.ExtendEquipment)
			{
				continue;
			}

			SetProducts(cost);
			++num;
		}

		SetupLayoutSize(num);

		MenuManager.RegisterBackButtonAction(action);
	}

	//! 設置
	void SetProducts(SpiritBallCostMasterData masterData)
	{
		// The name stays empty for any other type, but the constructor only passes ExtendEquipment
		// entries here.
		string name = string.Empty;
		if(masterData.type_ == MenuProperty.NeedSpiritBall.ExtendEquipment)
		{
			name = MixedTextMasterData.GetValue("MenuProductBoxExtendEquipment");
		}

		// テキスト設定
		TextMeshProUGUI text;

		// Each row is named after its cost entry id, and its first child holds the labels and the
		// button.
		var obj = MenuInstantiateObject.Instantiate(LayoutGrp.transform, cacheObj_.I, "UnitExtension" + masterData.id_);
		var phaseChildTrans = obj.transform.GetChild(0);

		// 商品
		text = phaseChildTrans.Find("Normal/Product/TextName").GetComponent<TextMeshProUGUI>();
		text.text = name;
		text = phaseChildTrans.Find("Normal/Product/TextCount").GetComponent<TextMeshProUGUI>();
		// usageOption_ is the number of slots added, since the click flow passes it on as
		// extendNum.
		text.text = masterData.usageOption_.ToString();

		// 消費
		text = phaseChildTrans.Find("Normal/Consume/TextCount").GetComponent<TextMeshProUGUI>();
		text.text = masterData.value_.ToString();

		var extendButton = phaseChildTrans.GetComponent<ExButton>();
		// The lambda captures this masterData, so each row's button acts on its own entry.
		extendButton.onClick.AddListener(() => ClickCallback(masterData));
	}

	//! クリックイベント
	private void ClickCallback(SpiritBallCostMasterData masterData)
	{
		if (isDoOperate_)
		{
			return;
		}

		isDoOperate_ = true;

		// Each accepted click adds a new coroutine component to Root to run the flow.
		var comp = Root.gameObject.AddComponent<MenuCoroutineComponent>();
		comp.SetCoroutine(new MenuCoroutineFunc<SpiritBallCostMasterData>(ClickCallbackCoroutine, masterData));
	}

	//! コルーチン：クリックイベント
	private IEnumerator ClickCallbackCoroutine(SpiritBallCostMasterData masterData)
	{
		isDoOperate_ = true;

		// 男気キャンセルダイアログを表示
		// 指定したキャンセルフラグを受け取る
		var isCancel = false;
		// A true result from CheckShortageSpiritBall stops the flow before any dialog or request.
		isCancel = MenuCommonDialog.CheckShortageSpiritBall(masterData.value_);

		// チェック結果がfalseなら
		if (!isCancel)
		{
			yield return ExtendEquipmentCoroutine(masterData.usageOption_, masterData.value_);
		}

		// This is reached whatever the outcome, so the rows accept clicks again afterwards.
		isDoOperate_ = false;
		yield return null;
	}

	//! 箱拡張
	private IEnumerator ExtendEquipmentCoroutine(int extendNum, int needValue)
	{
		var playerData = Singleton<LoadUserData>.Instance.Data.Player;
		int resNo = 0;
		int equipmentLimit = Singleton<PlayerDataMaximum>.Instance.equipmentAddMaximum;
		// The cap is exceeded when the current limit plus extendNum is above equipmentAddMaximum.
		// For example, limit 90, extend 10 and maximum 95 give 100 > 95, so only the OK notice is
		// shown.
		bool isLimitOver = Singleton<LoadUserData>.Instance.Data.Player.EquipmentLimit + extendNum > equipmentLimit;

		// 上限判定
		if (isLimitOver)
		{
			var title = MixedTextMasterData.GetValue("MenuProductBoxExtendEquipment");
			var message = string.Format(MixedTextMasterData.GetValue("MenuBoxExtendEquipmentLimitOver"), equipmentLimit);
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(title, message, null, null);
		}

		// （今のリミット → 拡張リミットを表示）
		else
		{
			var title = MixedTextMasterData.GetValue("MenuProductBoxExtendEquipment");
			var message = string.Format(
				MixedTextMasterData.GetValue("MenuDialogBoxExtend"), playerData.EquipmentLimit, playerData.EquipmentLimit + extendNum, needValue);
			yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(title, message, (int no) => resNo = no, null, null, null);
		}

		// resNo stays 0 on the cap path and after a 0 answer, so the request is sent only when
		// ShowYesNo reported a nonzero choice.
		if (resNo != 0)
		{
			// 拡張リクエスト
			var request = new Web.RequestShopExtendEquipment();
			request.extend_num = extendNum;

			var webOp = new MenuWebUtility<Web.RequestShopExtendEquipment, Web.ResponseShopExtendEquipment>();
			yield return webOp.ExecuteCoroutine(request);

			// Only a Complete result updates the player; any other result ends the flow with no
			// change.
			if (webOp.Result == MenuWebUtility<Web.RequestShopExtendEquipment, Web.ResponseShopExtendEquipment>.ResultId.Complete)
			{
				// 男気消費更新
				// キャラリミット　→　上限数を反映
				playerData.EquipmentLimit = webOp.Response.equipment_limit;
				// Free balls are spent first. For example, a need of 30 with 20 free takes 10 from
				// paid balls and then zeroes the free balance.
				if (playerData.FreeSpiritBall >= needValue)
				{
					playerData.AddFreeSpiritBall(-needValue);
				}
				else
				{
					// The paid share is worked out from FreeSpiritBall before the free balance is
					// zeroed, so these two calls must stay in this order.
					playerData.AddValueSpiritBall(-(needValue - playerData.FreeSpiritBall));
					playerData.AddFreeSpiritBall(-(playerData.FreeSpiritBall));
				}


				// データ書き戻し
				Singleton<LoadUserData>.Instance.Data.Player = playerData;

				// 拡張完了ダイアログ
				var title = MixedTextMasterData.GetValue("MenuTitleShopBoxExpand");
				// The success message shows the limit returned by the server, not the locally
				// added sum.
				var message = string.Format(MixedTextMasterData.GetValue("ExtendEquipmentSuccess"), playerData.EquipmentLimit);
				yield return MenuCommonDialog.ShowOkDialog(title, message);
			}
		}

		yield return null;
	}

	//自作FadeIn
	public override IEnumerator FadeIn()
	{
		milestone_.SetActive(true);

		yield return base.FadeIn();
	}

	//自作FadeOut
	public override IEnumerator FadeOut()
	{
		milestone_.SetActive(false);

		yield return base.FadeOut();
	}
}
