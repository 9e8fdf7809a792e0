/*
 * Shows the quest result screen under "ResultRoot", with MenuQuestResultManager attached. The
 * shared header/footer is looked up as "HeaderFooterPref" two levels above the root. It is hidden
 * before the result fades in and shown again only after the fade-out finishes. If that object is
 * not found, the fades still run.
 */
using starling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! クエスト結果表示画面クラス
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneQuestResult : MenuSceneBase
{
    //! メニューシーン管理クラス
    private MenuQuestResultManager manager_;

    //! コンストラクタ
    public MenuSceneQuestResult(Transform parent)
	{
		Create(parent, "ResultRoot");

		// メニューシーンスクリプト
		manager_ = Root.gameObject.AddComponent<MenuQuestResultManager>();
	}

	public override IEnumerator FadeIn()
	{
		var headerFooter = Root.parent.parent.Find("HeaderFooterPref");
		if (headerFooter != null)
		{
			headerFooter.GetComponent<MenuHeaderFooter>().SetActive(false);
		}

		yield return manager_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return manager_.FadeOut();

		var headerFooter = Root.parent.parent.Find("HeaderFooterPref");
		if (headerFooter != null)
		{
			headerFooter.GetComponent<MenuHeaderFooter>().SetActive(true);
		}
	}
}
