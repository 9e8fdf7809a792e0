/*
 * Builds the character sort under this object's child "Pos", passing the initial sort type and the
 * save callback to MenuYaorozuSort.
 */
using UnityEngine;
using UnityEngine.UI;


using System;
/// <summary>
/// 全ての武将のソート
/// </summary>
public class MenuYaorozuSortComponent : MenuSortBase {
	public override void Initialize(MenuProperty.SortType type, Action<MenuProperty.SortType> action) {
		//コンポーネントが張り付いてるオブジェクトのPosがルートになります
		Transform root = transform.Find("Pos");
		Sort = new MenuYaorozuSort(root, type, action);
	}
}
