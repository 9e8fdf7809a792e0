/*
 * Creates a "BodyCaller" root under the parent and attaches MenuSally to it. Fade-in only hides
 * the header/footer two levels above the root, when present, and waits one frame. Fade-out just
 * waits one frame.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! サリー画面管理(syncScene終了まで)
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneSally : MenuSceneBase
{
	//! 生成
	public MenuSceneSally(Transform parent)
	{
		Create(parent, "BodyCaller");

		Root.gameObject.AddComponent<MenuSally>();
	}

	public override IEnumerator FadeIn()
	{
		// ヘッダーフッターを非表示
		var headerFooter = Root.parent.parent.Find("HeaderFooterPref");
		if (headerFooter != null)
		{
			headerFooter.GetComponent<MenuHeaderFooter>().SetActive(false);
		}

		yield return null;
	}

	public override IEnumerator FadeOut()
	{
		yield return null;
	}
}
