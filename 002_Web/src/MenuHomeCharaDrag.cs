/*
 * Turns the swipe component's per-frame state into one result per frame. A long press without
 * movement asks for the detail view, and a release with no movement and a zero rate is a tap that
 * asks for a voice. Anything else while released asks for rate control. isDragging_ holds the
 * previous frame's drag state, and isMoved_ latches movement for the current drag.
 */
using UnityEngine;

public class MenuHomeCharaDrag {
	public enum Result {
		None = 0,
		ShowDetail,
		ControlRate,
		PlayVoice,
	}

	/// <summary>ドラッグ中.</summary>
	private bool isDragging_;

	/// <summary>スワイプ操作中にMove状態になったことがあるか.</summary>
	private bool isMoved_;
	
	private readonly MenuSwipeComponent swipe_;

	private readonly ExButton exButton_;

	private Result resId_;

	public MenuHomeCharaDrag ( ExButton exButton, MenuSwipeComponent swipe ) {
		swipe_ = swipe;
		exButton_ = exButton;
		isDragging_ = false;
		isMoved_ = false;
		resId_ = Result.None;
	}

	public Result ResultId {
		get {
			return resId_;
		}
	}

	public void Update() {
		resId_ = Result.None;
		
		// スワイプ状態に応じた処理.
		if (swipe_.IsDragOn) {
			UpdateOnDrag();
		} else {
			UpdateOffDrag();
		}
		
		isDragging_ = swipe_.IsDragOn;
	}
	
	/// <summary>
	/// ドラッグ中.
	/// </summary>
	private void UpdateOnDrag() {
		if (isMoved_) {
			// 既にMove状態になったことがある.
			return;
		}
		
		// Move状態になったことがあるか.
		if (swipe_.IsMove) {
			isMoved_ = true;
		}
		
		// レート移動中.
		if (isMoved_) {
			return;
		}

		// isDragging_ requires that the drag started on an earlier frame.
		if (isDragging_ && swipe_.DragSecond >= exButton_.LongPressSecond) {
			// 押し込み.
			resId_ = Result.ShowDetail;
		}
	}
	
	/// <summary>
	/// ドラッグしていない.
	/// </summary>
	private void UpdateOffDrag() {
		// Releasing clears the movement latch for the next drag.
		isMoved_ = false;
		
		// 入力した方向にレートが傾きはじめたか.(反対方向の入力は1フレームラグがあるものとする).
		if (!swipe_.IsMove && swipe_.Rate.x == 0f) {
			// ボタンを押したか.
			if (isDragging_) {
				resId_ = Result.PlayVoice;
			}
		} else {
			// レート移動中.
			resId_ = Result.ControlRate;
		}
	}
	
	public void Clear() {
		isDragging_ = false;
		isMoved_ = false;
		resId_ = Result.None;
	}
}
