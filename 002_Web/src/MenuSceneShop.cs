/*
 * Creates a "ShopRoot" under the parent, attaches MenuShopManager to it, and forwards fade-in and
 * fade-out to that manager.
 */
using starling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! ショップシーン表示画面クラス
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneShop : MenuSceneBase
{
    //! 実行クラス
    private MenuShopManager mngr_;

    //! コンストラクタ
    public MenuSceneShop(Transform parent)
	{
		Create(parent, "ShopRoot");

		mngr_ = Root.gameObject.AddComponent<MenuShopManager>();
	}

	public override IEnumerator FadeIn()
	{
		yield return mngr_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return mngr_.FadeOut();
	}
}
