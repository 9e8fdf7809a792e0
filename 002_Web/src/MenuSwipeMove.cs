/*
 * Coordinates a horizontal page swipe. The swipe component supplies the drag rate,
 * MenuHorizontalMove positions the front page, and the back page is placed one width beside it,
 * wrapping around. Initialize must run before Update. Each Update may start a move from the drag
 * direction, advances it, refreshes the page symbols and recomputes both positions. The callbacks
 * prepare the incoming page, commit the switch and show or hide the front and back objects. Page
 * symbols can also start a move when clicked.
 */
using UnityEngine;
using UnityEngine.Events;
using starling;
using System;


/// <summary>
/// 左右スワイプで移動を管理.
/// </summary>
public class MenuSwipeMove
{
	private MenuSwipeComponent swipe_;
	
	private MenuHorizontalMove move_;
	
	private MenuPageSymbol page_;
	
	/// <summary>
	/// Receives the index of the page about to come in, and may be called several times before a
	/// switch is committed.
	/// </summary>
	private Action<int> setupCB_;
	
	private Action<int> switchCB_;
	
	private Action<bool> frontSetActive_;
	
	private Action<bool> backSetActive_;

	private bool isMoving_;
	
	private bool isRestore_;

	private bool isCallSlideSe_;
	
	private int pageIndex_;
	
	private int pageNextIndex_;
	
	private CachedGameObject pageOrg_ = new CachedGameObject("UI/_Common/PageControl");
	
	
	/// <summary>コンストラクタ.</summary>
	public MenuSwipeMove(Action<int> setupCB, Action<int> switchCB, Action<bool> frontSetActive, Action<bool> backSetActive, int index)
	{
		// 情報をセット.
		setupCB_ = setupCB;
		switchCB_ = switchCB;
		frontSetActive_ = frontSetActive;
		backSetActive_ = backSetActive;
		
		page_ = new MenuPageSymbol();
		
		// とりあえず生成時点ではインスタンスは作らない.
		move_ = null;
		swipe_ = null;
		
		// インデックス登録.
		this.pageIndex_ = index;
		this.pageNextIndex_ = index;
		
		FrontPosition = Vector3.zero;
		BackPosition = Vector3.zero;
	}
	

	/// <summary>スワイプコンポーネント取得.</summary>
	public MenuSwipeComponent Swipe
	{
		get { return swipe_; }
	}
	
	/// <summary>移動コンポーネント取得.</summary>
	public MenuHorizontalMove Move
	{
		get { return move_; }
	}
	
	/// <summary>表の位置取得.</summary>
	public Vector3 FrontPosition
	{
		get;
		private set;
	}
	
	/// <summary>裏の位置取得.</summary>
	public Vector3 BackPosition
	{
		get;
		private set;
	}
	
	
	/// <summary>初期化.</summary>
	/// <param name="swipeObj">対象のオブジェクト.</param>
	/// <param name="basePos">基準位置.</param>
	/// <param name="width">横の幅.</param>
	public void Initialize(GameObject swipeObj, Vector3 basePos, float width)
	{
		// A second call returns early, keeping the first component and move.
		if (swipe_ != null)
		{
			return;
		}
		
		swipe_ = swipeObj.GetComponent<MenuSwipeComponent>();
		move_ = new MenuHorizontalMove(basePos, width, 0.5f);
		
		// 初期状態としてセット.
		isMoving_ = false;
		isRestore_ = true;
		isCallSlideSe_ = false;
		FrontPosition = basePos;
		BackPosition = basePos + new Vector3(width, 0.0f, 0.0f);
	}
	
	
	/// <summary>更新.</summary>
	/// <returns>動いたか.</returns>
	public bool Update()
	{
		var isMove = false;
		
		// ドラッグ方向取得.
		var dragDir = swipe_.Rate.x;
		
		// 移動セットアップ.
		SetupMove(dragDir);
		
		// 移動処理.
		if (isMoving_)
		{
			UpdateMoving();
			isMove = true;
		}

		// 移動しきったら止める.
		if (!swipe_.IsDragOn && swipe_.IsEnable)
		{
			// SetupMove disables the swipe, so isMoving_ stays true until the move ends and the
			// swipe is re-enabled.
			isMoving_ = false;
		}

		// ページネーション処理.
		page_.Update(pageIndex_);
		
		// ポジション更新.
		SetPosition();

		return isMove;
	}
	
	/// <summary>移動更新.</summary>
	private void UpdateMoving()
	{
		// ドラッグしてたら移動checkと移動.
		if (swipe_.IsDragOn)
		{
			var nextPage = pageNextIndex_;

			// Dragging left (negative Rate.x) while move_.Rate is not negative prepares the next
			// page, and the mirror case prepares the previous one, wrapping at both ends. setupCB_
			// runs only when that choice changes.
			if (swipe_.Rate.x < 0.0f && move_.Rate >= 0.0f)
			{
				// 右スワイプになったら右を切り替え.
				nextPage = pageIndex_ + 1;
				nextPage = PageCountWrap(nextPage);
			}
			else if (0.0f < swipe_.Rate.x && move_.Rate <= 0.0f)
			{
				// 左スワイプになったら左を切り替え.
				nextPage = pageIndex_ - 1;
				nextPage = PageCountWrap(nextPage);
			}

			if (pageNextIndex_ != nextPage)
			{
				pageNextIndex_ = nextPage;
				setupCB_(pageNextIndex_);
			}

			move_.SetPosition(swipe_.Rate.x);
		}
		else
		{
			// ドラッグしていなければ戻す.
			swipe_.ClearRate();
			// isRestore_ is false only for a move started from a page symbol click.
			move_.Update(isRestore_, swipe_.LastDragSecond);
			
			if (!move_.IsEnable)
			{
				if (move_.IsSwitch)
				{
					frontSetActive_(move_.IsMoving);
				}
				if (!move_.IsRestoring && !isCallSlideSe_)
				{
					// isCallSlideSe_ lets the slide sound play once per move; SetupMove clears it.
					isCallSlideSe_ = true;
					AudioManager.PlaySe("SSlide");
				}
			}
			else if (!swipe_.IsEnable)
			{
				// もう一個切り替え.
				swipe_.IsEnable = true;
				// Reached once move_ is enabled again while the swipe is still disabled, which
				// finishes a move. The swipe is re-enabled, the page index is committed if the
				// move switched, and the back page is hidden.
				isRestore_ = true;
				if (move_.IsSwitch)
				{
					pageIndex_ = pageNextIndex_;
					switchCB_(pageIndex_);
				}
				
				backSetActive_(false);
				
				// 次を次のじゃないものに.
				pageNextIndex_ = pageIndex_;
			}
		}
	}
	
	/// <summary>移動セットアップ.</summary>
	/// <param name="sign">符号.</param>
	/// <returns>動くか.</returns>
	public bool SetupMove(float sign)
	{
		var dir = 0;
		if (sign > 0.0f)
		{
			dir = 1;
		}
		else if (sign < 0.0f)
		{
			dir = -1;
		}
		
		// A positive sign targets the previous page and a negative one the next. With sign 0 the
		// target equals pageIndex_, so no move starts.
		return SetupMove(pageIndex_ - dir, sign);
	}
	
	/// <summary>移動セットアップ.</summary>
	/// <param name="pageIndex">.</param>
	/// <param name="sign">符号.</param>
	/// <returns>動くか.</returns>
	public bool SetupMove(int pageIndex, float sign)
	{
		if (page_ == null)
		{
			return false;
		}

		if (move_.IsEnable)
		{
			pageIndex = PageCountWrap(pageIndex);

			// A move starts only while move_.IsEnable is true, and only toward a page that is
			// neither the current one nor already prepared.
			if (pageIndex_ != pageIndex && pageNextIndex_ != pageIndex)
			{
				swipe_.IsEnable = false;
				isMoving_ = true;
				
				move_.SetSign(sign);
				pageNextIndex_ = pageIndex;
				setupCB_(pageNextIndex_);
				isCallSlideSe_ = false;
				
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>ページ番号ページクリックコールバック.</summary>
	private void PageClickCallback(int index)
	{
		// Example: on page 3, clicking symbol 1 passes sign 2, the same sign as a rightward drag
		// toward a lower page.
		var hoge = pageIndex_ - index;

		var result = SetupMove(index, hoge);
		if (result)
		{
			isRestore_ = false;
		}
	}
	
	/// <summary>ページング用UIセットアップ.</summary>
	public void SetupPageSymbol(Transform root, string lightPath, string blankPath, int index)
	{
		var symbol = new MenuPageSymbolControl(root, lightPath, blankPath);
		page_.Add(symbol);
		
		var clickComp = root.gameObject.AddComponent<MenuClickComponent>();
		clickComp.ClickEvent = () => { PageClickCallback(index); };
	}
	
	/// <summary>ページング用UIのプレハブを指定して作成.</summary>
	/// <param name="parent">親.</param>
	/// <param name="pageMax">最大ページ数.</param>
	public void CreatePageSymbol(Transform parent, int pageMax)
	{
		for (var i = 0; i < pageMax; ++i)
		{
			var idx = i;
			// idx is copied on each iteration so each click handler keeps its own page number.
			var symbol = page_.Add(parent, pageOrg_.I);
			
			var clickComp = symbol.Root.gameObject.AddComponent<MenuClickComponent>();
			clickComp.ClickEvent = () => { PageClickCallback(idx); };
		}
	}
	
	/// <summary>位置セット.</summary>
	private void SetPosition()
	{
		// 表のポジション.
		FrontPosition = move_.Position;

		// 裏のポジション.
		var pos = move_.Position.x + move_.Width;
		// Example: width 100 and front x 30 give 130, which is beyond the width, so the back page
		// goes to -70 on the left.
		if (pos < -move_.Width)
		{
			var over = Mathf.Abs(pos) - move_.Width;
			pos = move_.Width - over;
		}
		else if (pos > move_.Width)
		{
			var over = Mathf.Abs(pos) - move_.Width;
			pos = -move_.Width + over;
		}

		BackPosition = new Vector3(pos, move_.Position.y, move_.Position.z);
	}
	
	/// <summary>ページ数ラップ.</summary>
	private int PageCountWrap(int nowVal)
	{
		if (page_ == null)
		{
			return nowVal;
		}

		var countMax = page_.Symbol.Count - 1;
		// Example: with 3 symbols, -1 wraps to 2 and 3 wraps to 0; other values are returned
		// unchanged.
		return nowVal < 0 ? countMax : (nowVal > countMax ? 0 : nowVal);
	}
}
