/*
 * The notice list screen. On Awake it reads the information entries delivered through MenuManager
 * and builds one parameter and one plate for each entry. It then sizes the scroll content to fit
 * them and creates the title bar and the detail dialog. On Start, if the delivered object names a
 * notice ID, it opens the detail for that notice. Pressing a plate opens the detail through the
 * same ExecuteCallback, and the back button returns to home. FadeIn and FadeOut wait until Awake
 * has created the title bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Web;

public class MenuNotice : MonoBehaviour
{
	/// <summary>
	/// id_ chooses the notice to open on Start, and datas holds the entries to list.
	/// </summary>
	public class DeliverParam
	{
		public readonly int id_;
		public ResponseInformationGetViewable.Information[] datas;

		public DeliverParam(int id)
		{
			id_ = id;
			datas = null;
		}
	}

	#region ----- Variable & Class -----
	// ▼ オブジェクト管理
	private MenuMilestone		milestone_;
	private MenuInOutAnimator	animator_;
	private starling.CachedGameObject cachedList_ = new starling.CachedGameObject("UI/ListLine/ListLine");
	private starling.CachedGameObject cachedPart_ = new starling.CachedGameObject("UI/ListLine/Parts/InfomationPlate");
	private GameObject			listObj_;
	private List<MenuNoticePlate>	plate_;

	// ▼ 削る処理
	private MenuNoticeDialog		dialog_;

	// ▼ データ管理用
	private List<MenuNoticeParameter>	paramList_;
	#endregion

	#region ----- Function -----

	// ▼ Unityフック
	private void Awake()
	{
		RectTransform rt = cachedList_.I.transform as RectTransform;
		var obj = new MenuInstantiateObject(transform, cachedList_.I, "ListLine", rt.sizeDelta);
		listObj_ = obj.GetObject();
		animator_ = new MenuInOutAnimator(listObj_.GetComponent<Animator>());
		
		plate_ = new List<MenuNoticePlate>();
		var content = listObj_.transform.Find("List/Scroll View/Viewport/ListLayout") as RectTransform;
		var layout = content.GetComponent<VerticalLayoutGroup>();
		paramList_ = new List<MenuNoticeParameter>();

		float height = 0f;
		
		// Without a MenuManager or a DeliverParam with data, the list stays empty.
		if (SingletonBehaviour<MenuManager>.Instance != null && SingletonBehaviour<MenuManager>.Instance.DeliverObject is MenuNotice.DeliverParam param)
		{
			if (param.datas != null)
			{
				foreach(var data in param.datas)
				{
					//１つずつInformationのインスタンスを作って、データを引き受けさせていく
					var information = new MenuNoticeParameter();
					information.Setup(data);
					paramList_.Add(information);
					
					// One plate for each notice, keyed by its NoticeId.
					var sysPlate = new MenuNoticePlate(content, cachedPart_.I, information.NoticeId);
					sysPlate.Setup(information, ExecuteCallback);
					plate_.Add(sysPlate);
					
					height += sysPlate.Height;
				}
			}
		}

		// The content height is the sum of the plate heights plus spacing between plates. For
		// example, three plates of 100 with spacing 10 give 300 + 2 × 10 = 320. An empty list gets
		// no spacing, because Max clamps the gap count to 0.
		int num = Mathf.Max(0, plate_.Count - 1);
		content.sizeDelta = new Vector2(content.sizeDelta.x, height + layout.spacing * num);

		milestone_ = new MenuMilestone(transform, gameObject.name + "Milestone");
		milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleNotice");
		
		var commonFooter = MenuRoot.HeaderFooter.transform;
		dialog_ = new MenuNoticeDialog(transform, commonFooter);

		MenuManager.RegisterBackButtonAction(BackButtonCallback);
	}

	private void Start()
	{
		// 画面遷移記録
		Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuInfomationList);
		
		// With no MenuManager present, the screen fades itself in.
		if (SingletonBehaviour<MenuManager>.Instance == null)
		{
			// 親のシーンが取得できなかったり
			StartCoroutine(FadeIn());
		}
		else
		{
			// コールバックが返ってきて、なおかつ指定情報があるとき
			if (SingletonBehaviour<MenuManager>.Instance.DeliverObject is MenuNotice.DeliverParam deliverParam)
			{
				// Find returns null when no notice has that ID, and ExecuteCallback ignores null,
				// so nothing opens.
				var info = paramList_.Find(param => param.NoticeId == deliverParam.id_);
				ExecuteCallback(info);
			}
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
		}
	}

	private void BackButtonCallback()
	{
		MenuManager.LoadStart(MenuManager.Scene.Home);
	}

	// ▼ インアニメーション・アウトアニメーション
	public IEnumerator FadeIn()
	{
		// Waits until Awake has created the title bar.
		yield return new WaitWhile(() => milestone_ == null);
		milestone_.SetActive(true);
		animator_.In();
		// Returns once the animator's base layer is in the Show state.
		yield return new WaitWhile(() => !animator_.IsName(0, "Show"));
	}

	public IEnumerator FadeOut()
	{
		yield return new WaitWhile(() => milestone_ == null);
		milestone_.SetActive(false);
		animator_.Out();
		yield return new WaitWhile(() => !animator_.IsName(0, "Hide"));
	}

	// ▼ メニュー下部でボタンが押された時のコールバック
	private void ExecuteCallback(MenuNoticeParameter info)
	{
		if (info == null) { return; }
		dialog_.Setup(info);
	}

	#endregion
}
