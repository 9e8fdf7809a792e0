/*
 * Creates an "OptionRoot" under the parent and instantiates the cached UI/Option/Option prefab
 * beneath it as "Option". It then attaches MenuOptionManager to the root, and both fades are
 * handed to that manager.
 */
using starling;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! Option 画面・表示に関するクラス
// 継承クラスであるMenuSceneBaseのusing関係によるコンパイルエラー回避のためnamespaceは使わないようにします
public class MenuSceneOption : MenuSceneBase
{
	private MenuOptionManager option_;
	private CachedGameObject cachedObject_ = new CachedGameObject("UI/Option/Option");

	//! コンストラクタ
	public MenuSceneOption(Transform parent)
	{
		Create(parent, "OptionRoot");

		MenuInstantiateObject.Instantiate(Root, cachedObject_.I, "Option");
		option_ = Root.gameObject.AddComponent<MenuOptionManager>();
	}

	public override IEnumerator FadeIn()
	{
		yield return option_.FadeIn();
	}

	public override IEnumerator FadeOut()
	{
		yield return option_.FadeOut();
	}
}
