/*
 * Creates a "PictureBookRoot" under the parent, attaches MenuPictureBookManager to it, and
 * forwards fade-in and fade-out to that manager.
 */
using starling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! 図鑑シーン表示画面クラス
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuScenePictureBook : MenuSceneBase
{
    //! 実行クラス
    private MenuPictureBookManager manager_;

    //! コンストラクタ
    public MenuScenePictureBook(Transform parent)
	{
		Create( parent, "PictureBookRoot" );

		manager_ = Root.gameObject.AddComponent<MenuPictureBookManager>();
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
