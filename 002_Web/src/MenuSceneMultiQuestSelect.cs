/*
 * Creates a "MultiSelectQuest" root under the given parent, attaches MenuMultiQuestSelect to it,
 * and forwards fade-in and fade-out to that component.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! シーン階層化分離型クエスト選択
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneMultiQuestSelect : MenuSceneBase
{
	//! マルチプレイ時のクエスト選択画
	MenuMultiQuestSelect select_;

	//! 生成
	public MenuSceneMultiQuestSelect(Transform parent)
	{
		Create(parent, "MultiSelectQuest");
		select_ = Root.gameObject.AddComponent<MenuMultiQuestSelect>();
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
