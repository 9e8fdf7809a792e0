/*
 * Single-player quest select. The base constructor builds the SelectQuest root from the cached
 * prefab, then MenuSingleQuestSelect is attached to that root and runs both fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! シーン階層化分離型クエスト選択
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneSingleQuestSelect : MenuSceneQuestSelect
{
	//! (SINGLE)クエスト選択画面
	MenuSingleQuestSelect select_;
	
	//! 生成
	public MenuSceneSingleQuestSelect(Transform parent) : base(parent)
	{
		select_ = Root.gameObject.AddComponent<MenuSingleQuestSelect>();
	}

	public override IEnumerator FadeIn()
	{
		yield return select_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return select_.FadeOut();
	}
}
