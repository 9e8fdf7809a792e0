/*
 * Shows the items of an ISortableDataHolder in a grid, ordered and hidden according to the
 * holder's Sort and Filter results. Scrolling switches between clamped and elastic depending on
 * whether the content fits.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SortableGridView : GridView {

	ISortableDataHolder holder_ = null;
	public void Initialize(ISortableDataHolder holder)
	{
		holder_ = holder;

		// Gridの子を事前にクリアしておく
		while (CachedGrid.transform.childCount != 0) {
			var child = CachedGrid.transform.GetChild(0);
			// Detaching before Destroy is needed because Destroy runs at the end of the frame;
			// without it childCount would never drop and the loop would not end.
			child.SetParent(null);
			GameObject.Destroy(child.gameObject);
		}

		holder_.Load();

		foreach (var it in holder_) {
			it.GameObject.transform.SetParent(CachedGrid.transform, false);
		}

		ReArray();
	}

	private void Update() 
	{
		// 中身が収まるなら指で動かさない
		if (CachedRectTransform.rect.height >= CachedScrollRect.content.rect.height) {
			if (CachedScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Elastic) {
				CachedScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Clamped;
			}
		} else {
			if (CachedScrollRect.movementType == UnityEngine.UI.ScrollRect.MovementType.Clamped) {
				CachedScrollRect.movementType = UnityEngine.UI.ScrollRect.MovementType.Elastic;
			}
		}
	}

	public void ReArray()
	{
		if (holder_ == null) {
			return;
		}
		

		holder_.Sort();
		holder_.Filter();

		foreach (var it in holder_) {
			it.GameObject.SetActive(it.IsVisible);
			// Moving each item to the end in enumeration order makes the sibling order, and so the
			// layout order, match the holder.
			it.GameObject.transform.SetAsLastSibling();
		}
	}

}
