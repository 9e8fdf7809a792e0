/*
 * Acts as the entry point of the sortie scene. On Start it hides the header and footer, stops the
 * BGM, hides all top dialogs and reads the parameter delivered by MenuManager. A BaseSelect starts
 * a single-player coroutine, a MultiQuestSelect starts a multiplayer one, and either is picked by
 * quest or free map type. Any other parameter, or an unknown type, loads the main Menu scene
 * instead.
 */
using UniRx;
using UnityEngine;

/// <summary>
/// 出撃画面クラス
/// </summary>
public class MenuSally : MonoBehaviour
{
	#region プライベートメンバー変数

	/// <summary>
	/// 遷移先情報オブジェクト
	/// </summary>
	private object param_ = null;

	#endregion

	#region 公開メソッド

	/// <summary>
	/// 開始関数
	/// </summary>
	private void Start()
	{
		Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.GameQuest);
		if (SingletonBehaviour<MenuManager>.IsValid)
		{
			SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(false);
		}
		AudioManager.StopBgm();
		SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();

		//次シーンで使用する情報
		param_ = SingletonBehaviour<MenuManager>.Instance.DeliverObject;
		// QuestSelect and FreeMapSelect both derive from BaseSelect, while MultiQuestSelect does
		// not, so it falls through to the else branch.
		var singleParam = param_ as MenuSallyParam.BaseSelect;
		if (singleParam != null)  //シングルはクエスト選択からの遷移だった
		{
			StartSingle(singleParam);
		}
		else //マルチはバトル受付画面・召喚受付画面からの遷移だった
		{
			var multiParam = param_ as MenuSallyParam.MultiQuestSelect;

			//不正な引数で遷移してきたので、戻る
			if (multiParam == null)
			{
				ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu).Subscribe();
				return;
			}

			StartMulti(multiParam);
		}
	}

	#endregion

	#region プライベートメソッド

	/// <summary>
	/// シングル出撃開始
	/// </summary>
	/// <param name="param">選択クエスト情報</param>
	private void StartSingle(MenuSallyParam.BaseSelect param)
	{
		switch (param.ParamType)
		{
			// クエスト
			case MenuSallyParam.Type.QuestSelect:	
				//デッキ選択後の処理
				MenuSallyStartBase executeQuest = new MenuSallyStartQuest(param as MenuSallyParam.QuestSelect);
				// The coroutine is hosted by this MonoBehaviour, so it stops if this object is
				// destroyed.
				StartCoroutine(executeQuest.Execute());
				break;
			// フリーマップ
			case MenuSallyParam.Type.FreeMapSelect:
				//デッキ選択後の処理
				MenuSallyStartBase executeFreeMap = new MenuSallyStartFreeMap(param as MenuSallyParam.FreeMapSelect);
				StartCoroutine(executeFreeMap.Execute());
				break;
			default:
				ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu).Subscribe();
				return;
		}
	}

	/// <summary>
	/// マルチ出撃開始
	/// </summary>
	/// <param name="param">マルチクエスト選択情報</param>
	private void StartMulti(MenuSallyParam.MultiQuestSelect param)
	{
		switch (param.ParamType)
		{
			// クエスト
			case MenuSallyParam.Type.QuestSelect:
				//デッキ選択後の処理
				MenuSallyStartBase executeQuest = new MenuSallyStartMultiQuest(param);
				StartCoroutine(executeQuest.Execute());
				break;
			// フリーマップ
			case MenuSallyParam.Type.FreeMapSelect:
				//デッキ選択後の処理
				MenuSallyStartBase executeFreeMap = new MenuSallyStartMultiFreeMap(param);
				StartCoroutine(executeFreeMap.Execute());
				break;
			default:
				ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu).Subscribe();
				return;
		}
	}

	#endregion
}
