/*
 * Turns a grid inside a ScrollRect into a pager that snaps to one cell per page after each drag.
 * OnEndDrag picks a page from the content offset or the last drag delta. A coroutine then eases
 * the content there over 0.3 seconds, with SetAnchorPosition updating prevPageIndex each frame. In
 * loop mode the content is kept on page 1 by moving a child from one end of the sibling list to
 * the other after each move.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class PagingView
	: GridView
	, IBeginDragHandler
	, IEndDragHandler
{
	[SerializeField]
	private bool isLoop_ = false;

	/// <summary>
	/// The page the content sat on when the last move ended; it starts at 1 for loop mode, and
	/// Start resets it to 0 otherwise.
	/// </summary>
	private int prevPageIndex = 1;
	private IEnumerator coroutine_ = null;

	public bool IsLoop { get { return isLoop_; } }

	protected float PageWidth {
		// Negative because moving to a later page shifts content left: a cell of 300 plus spacing
		// of 20 gives -320, so an x offset of -640 is page 2.
		get { return -(CachedGrid.cellSize.x + CachedGrid.spacing.x); }
	}

	private void RotateRight()
	{
		CachedScrollRect.content.transform.GetChild(CachedGrid.transform.childCount - 1).SetAsFirstSibling();
	}

	private void RotateLeft()
	{
		CachedScrollRect.content.transform.GetChild(0).SetAsLastSibling();
	}

	protected virtual void Start()
	{
		SetupViewPadding();
		// Loop mode starts on page 1 and moves the last child to the front, so the first element
		// is shown with another one to its left.
		if (IsLoop) {
			CachedScrollRect.content.anchoredPosition =
				new Vector2(PageWidth, CachedScrollRect.content.anchoredPosition.y);
			RotateRight();
		} else {
			prevPageIndex = 0;
		}
	}

	// CellSizeとRectTransformのサイズから自動的にViewの余白を付ける
	private void SetupViewPadding()
	{
		var grid = CachedScrollRect.content.GetComponent<GridLayoutGroup>();
		// Centres one cell in the view: a width of 400 and a cell width of 300 give 50 units of
		// padding on each side.
		int x = Mathf.RoundToInt((CachedRectTransform.rect.width - grid.cellSize.x) / 2);
		int y = Mathf.RoundToInt((CachedRectTransform.rect.height - grid.cellSize.y) / 2);
		grid.padding = new RectOffset(x, x, y, y);
	}

	protected void SetAnchorPosition(Vector2 position)
	{
		CachedScrollRect.content.anchoredPosition = position;
		prevPageIndex =
			Mathf.RoundToInt(CachedScrollRect.content.anchoredPosition.x / PageWidth);
	}

	public virtual void OnBeginDrag(PointerEventData eventData)
	{
		// Stops a running snap so it does not fight the new drag.
		if (coroutine_ == null)
			return;

		StopCoroutine(coroutine_);
		coroutine_ = null;
	}

	public virtual void OnEndDrag(PointerEventData eventData)
	{
		CachedScrollRect.StopMovement();

		float pageWidth = PageWidth;
		int currentPageIndex =
			Mathf.RoundToInt(CachedScrollRect.content.anchoredPosition.x / pageWidth);
		// 同じページでドラッグ終了した場合差分値からページめくり
		if (currentPageIndex == prevPageIndex) {
			// A drag that did not cross half a page still turns it if the last frame moved at
			// least 4 units. A leftward delta gives a sign of +1 and so the next page.
			if (Mathf.Abs(eventData.delta.x) >= 4) {
				CachedScrollRect.content.anchoredPosition +=
					new Vector2(eventData.delta.x, 0);
				currentPageIndex += (int)Mathf.Sign(-eventData.delta.x);
			}
		}

		int maxPageIndex =
			IsLoop ? 2 : CachedGrid.transform.childCount - 1;
		currentPageIndex =
			Mathf.Max(Mathf.Min(maxPageIndex, currentPageIndex), 0);

		prevPageIndex = currentPageIndex;

		var dest = new Vector2(currentPageIndex * pageWidth,
							   CachedScrollRect.content.anchoredPosition.y);
		var start = CachedScrollRect.content.anchoredPosition;

		// Any earlier snap is stopped so only one coroutine drives the content.
		if (coroutine_ != null) {
			StopCoroutine(coroutine_);
		}
		coroutine_ = AutoMoving(start, dest);
		StartCoroutine(coroutine_);
	}

	IEnumerator AutoMoving(Vector2 start, Vector2 dest)
	{
		// The curve keys are in absolute Time.time, rising from 0 to 1 over 0.3 seconds and
		// flattening at the end, so the loop can evaluate the curve with the current time.
		var keyFrame1 = new Keyframe(Time.time, 0.0f, 0.0f, 1.0f);
		var keyFrame2 = new Keyframe(Time.time + 0.3f, 1.0f, 0.0f, 0.0f);
		var animationCurve = new AnimationCurve(keyFrame1, keyFrame2);

		while (Time.time < animationCurve[animationCurve.length - 1].time) {
			SetAnchorPosition(start +
							  (dest - start) * animationCurve.Evaluate(Time.time));
			yield return null;
		}

		// After a loop-mode move to page 2, the front child goes to the end; after a move to page
		// 0, the last child comes to the front. Snapping back to page 1 then shows the same
		// element, with a neighbour on both sides.
		if (IsLoop) {
			if (prevPageIndex == 2) {
				RotateLeft();
			} else if (prevPageIndex == 0) {
				RotateRight();
			}
			SetAnchorPosition(
				 new Vector2(PageWidth, CachedScrollRect.content.anchoredPosition.y));

		} else {
			SetAnchorPosition(dest);
		}
		yield return 1;
	}

	public int PageCount { get { return CachedGrid.transform.childCount; } }

	public List<GameObject> GetPageElements(int pageIndex)
	{
		// Each grid child is a page; an index out of range gives null rather than an empty list.
		if (pageIndex < 0 || pageIndex >= PageCount)
			return null;

		var page = CachedGrid.transform.GetChild(pageIndex);
		var list = new List<GameObject>();
		for (var i = 0; i < page.childCount; i++)
			list.Add(page.GetChild(i).gameObject);
		return list;
	}
}
