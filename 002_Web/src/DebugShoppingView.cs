using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ショッピングView
/// </summary>
public abstract class DebugShoppingView<T> : DebugPage
{
	/// <summary>
	/// Subclasses supply the items listed and the name shown for each.
	/// </summary>
	protected abstract IEnumerable<T> GetShoppingItems();
	protected abstract String GetItemName( T item );

	/// <summary>
	/// アイテムを購入する
	/// </summary>
	/// <param name="shoppingBox">Key:ショッピングアイテム/Value:購入数のディクショナリ</param>
	protected virtual void OnBuyItem( Dictionary<T, int> shoppingBox )
	{
	}

	/// <summary>
	/// アイテム名称がタッチされた
	/// </summary>
	/// <param name="item">タッチされたアイテム</param>
	protected virtual void OnTextClick( T item )
	{
	}
}
