/*
 * Tracks a row of page indicators and lights the one for the current page. Symbols are added in
 * order, and Update selects a page index that wraps past either end. With one page or none, every
 * indicator is hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class MenuPageSymbol
{
	public MenuPageSymbol()
	{
		Symbol = new List<MenuPageSymbolControl>();
		SymbolIndex = 0;
	}

	public int SymbolIndex { get; private set; }

	public List<MenuPageSymbolControl> Symbol { get; private set; }

	public void Add(MenuPageSymbolControl symbol)
	{
		// A new symbol starts lit only if its position equals SymbolIndex; for example, the first
		// symbol added while the index is 0 is lit.
		symbol.LightOn(SymbolIndex == Symbol.Count);
		Symbol.Add(symbol);
	}

	public MenuPageSymbolControl Add(Transform parent, GameObject origin)
	{
		GameObject copy = MenuInstantiateObject.Instantiate(parent, origin, "Page" + Symbol.Count);
		copy.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		copy.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

		MenuPageSymbolControl symbol = new MenuPageSymbolControl(copy.transform, "Light", "Base");
		Add(symbol);
		return symbol;
	}

	public void Update(int index)
	{
		if(Symbol.Count <= 1)
		{
			// 1ページ以下はシンボル不要
			foreach (var symbol in Symbol)
			{
				symbol.SetDeactive();
			}
			return;
		}

		// Any negative index becomes the last page and any index at or past the count becomes the
		// first; with 3 symbols, -1 becomes 2 and 3 becomes 0.
		if(index < 0)
		{
			index = Symbol.Count - 1;
		}
		else if(index >= Symbol.Count)
		{
			index = 0;
		}

		SymbolIndex = index;
		int count = 0;
		foreach(var symbol in Symbol)
		{
			symbol.LightOn(SymbolIndex == count);
			count++;
		}
	}
}
