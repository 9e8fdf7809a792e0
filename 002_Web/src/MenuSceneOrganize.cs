/*
 * Creates an "OrganizeRoot" under the parent, attaches MenuOrganizeManager to it, and forwards
 * both fade coroutines to that manager.
 */
using System.Collections;
using starling;
using UnityEngine;
using UnityEngine.UI;

//! 編成シーン表示画面クラス
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneOrganize : MenuSceneBase
{
    //! 実行クラス
    private MenuOrganizeManager manager_;

    //! コンストラクタ
    public MenuSceneOrganize(Transform parent)
	{
		Create( parent, "OrganizeRoot" );

		manager_ = Root.gameObject.AddComponent<MenuOrganizeManager>();
	}

	public override IEnumerator FadeIn()
	{
		yield return manager_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return manager_.FadeOut();
	}
}
