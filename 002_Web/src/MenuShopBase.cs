/*
 * Abstract base for shop pages. The constructor stores the parent transform, and Create
 * instantiates a given prefab under it and sets Root. Subclasses must call Create before touching
 * Root, and they supply their own fades.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

//! ショップ表示の基幹シーンクラス
public abstract class MenuShopBase
{
	//! 親トランスフォーム
	private Transform parent_ = null;

	//! 表示処理
	public abstract IEnumerator FadeIn();

	//! 非表示処理
	public abstract IEnumerator FadeOut();

	//! コンストラクタ
	public MenuShopBase(Transform parent)
	{
		parent_ = parent;
	}

	//! ルートトランスフォーム
	public Transform Root { get; private set; }

	//! インスタンスを作成
	public void Create(GameObject origin, string name)
	{
		var obj = MenuInstantiateObject.Instantiate(parent_, origin, name);
		Root = obj.transform;
	}

}
