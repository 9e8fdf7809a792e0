/*
 * Turns a pointer drag over this object into a running rate per axis. OnPointerDown stores the
 * event and the starting position. Update then measures each frame's movement as a fraction of the
 * screen size and adds it to Rate, kept within ±0.98 by the step calculation. OnPointerUp ends the
 * drag. Other code reads Rate, AddRate, IsMove and the drag times, and may clear or set the rate.
 */
using UnityEngine;
using UnityEngine.EventSystems;


/// <summary>
/// スワイプ管理.
/// </summary>
public class MenuSwipeComponent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	/// <summary>ドラッグ情報.</summary>
	private PointerEventData eventData_ = null;
	
	/// <summary>ドラッグ時間.</summary>
	private float dragSec_ = 0.0f;
	
	/// <summary>最後のドラッグ時間.</summary>
	private float lastDragSec_ = 0.0f;
	
	/// <summary>動いた.</summary>
	private bool isMove_ = false;
	
	/// <summary>変化割合.</summary>
	private Vector2 rate_ = new Vector2(0.0f, 0.0f);
	
	/// <summary>フレーム変化割合.</summary>
	private Vector2 addRate_ = new Vector2(0.0f, 0.0f);
	
	/// <summary>保持位置.</summary>
	private Vector2 pointerPos_ = new Vector2(0.0f, 0.0f);

	/// <summary>スワイプと判定する割合.</summary>
	[SerializeField]
	public float swipeRange_ = 0.25f;
	
	
	/// <summary>有効フラグ.</summary>
	public bool IsEnable
	{
		get;
		set;
	}
	
	/// <summary>ドラッグ時間.</summary>
	public float DragSecond
	{
		get { return dragSec_; }
	}
	
	/// <summary>最後のドラッグ時間.</summary>
	public float LastDragSecond
	{
		get { return lastDragSec_; }
	}
	
	/// <summary>動いたか.</summary>
	public bool IsMove
	{
		get { return isMove_; }
	}
	
	/// <summary>ドラッグしているか.</summary>
	public bool IsDragOn
	{
		get { return eventData_ != null; }
	}

	/// <summary>変化割合.</summary>
	public Vector2 Rate
	{
		get { return rate_; }
	}
	
	/// <summary>フレーム変化割合.</summary>
	public Vector2 AddRate
	{
		get { return addRate_; }
	}
	
	
	/// <summary>ポインター位置.</summary>
	public Vector2 PointerPos
	{
		get { return pointerPos_; }
	}
	
	
	/// <summary>.</summary>
	private void Start()
	{
		eventData_ = null;
		IsEnable = true;
		rate_ = new Vector2(0.0f, 0.0f);
		addRate_ = new Vector2(0.0f, 0.0f);
		pointerPos_ = new Vector2(0.0f, 0.0f);
		
		// 初期値.
		isMove_ = false;
		dragSec_ = 0.0f;
		lastDragSec_ = 0.0f;
	}
	
	
	/// <summary>更新.</summary>
	private void Update()
	{
		// ドラッグ有効化.
		if (IsDragOn)
		{
			ProcUpdate();
			
			// lastDragSec_ follows dragSec_ during a drag and is not reset on release, so it still
			// holds the drag's length afterwards.
			dragSec_ += Time.deltaTime;
			lastDragSec_ = dragSec_;
		}
		else
		{
			dragSec_ = 0.0f;
			isMove_ = false;
		}
	}
	
	
	/// <summary>変化率クリア.</summary>
	public void ClearRate()
	{
		rate_ = new Vector2(0.0f, 0.0f);
	}
	
	/// <summary>変化率セット.</summary>
	/// <param name="x">X変化率.</param>
	/// <param name="y">Y変化率.</param>
	public void SetRate(float x, float y)
	{
		rate_.Set(x, y);
	}
	
	/// <summary>変化率加算.</summary>
	/// <param name="x">X変化率.</param>
	/// <param name="y">Y変化率.</param>
	public void SetAddRate(float x, float y)
	{
		addRate_.Set(x, y);
	}
	
	/// <summary>軸毎の変化率加算の計算.</summary>
	/// <param name="rate">現在の変化率.</param>
	/// <param name="speed">移動速度.</param>
	/// <param name="c">cos.</param>
	/// <returns>軸の変更率.</returns>
	private float CalcAddRate(float rate, float speed, float c)
	{
		var addRate = 0.0f;
		// Only a direction whose cosine with this axis exceeds swipeRange_ moves that axis. With
		// the default 0.25, a drag more than about 75.5 degrees off the axis leaves it unchanged.
		if (c > swipeRange_)
		{
			addRate = speed;
		}
		else if (c < -swipeRange_)
		{
			addRate = -speed;
		}

		var old = rate;
		rate = Mathf.Clamp(rate + addRate, -0.98f, 0.98f);
		// The returned step is what the clamp actually allowed. Example: rate 0.9, speed 0.2 and c
		// 0.5 give 1.1, which is clamped to 0.98, so 0.08 is returned.
		addRate = rate - old;
		if (rate == old)
		{
			addRate = 0.0f;
		}
		
		return addRate;
	}
	
	/// <summary>ポインターダウン.</summary>
	/// <param name="eventData">イベント情報.</param>
	public void OnPointerDown(PointerEventData eventData)
	{
		if (!IsEnable)
		{
			return;
		}
		
		// A second pointer pressed during a drag is ignored, as are all presses while IsEnable is
		// false.
		if (IsDragOn)
		{
			return;
		}
		
		this.eventData_ = eventData;
		
		SetAddRate(0.0f, 0.0f);
		dragSec_ = 0.0f;
		lastDragSec_ = dragSec_;
		pointerPos_ = eventData.position;
	}

	/// <summary>ポインターアップ.</summary>
	/// <param name="eventData">イベント情報.</param>
	public void OnPointerUp(PointerEventData eventData)
	{
		// Release is honoured even while IsEnable is false, so a drag in progress can always end.
		if (!IsDragOn)
		{
			return;
		}
		
		eventData_ = null;
		
		SetAddRate(0.0f, 0.0f);
		pointerPos_ = eventData.position;
	}
	
	/// <summary>更新.</summary>
	private void ProcUpdate()
	{
		// 変化割合計算.
		var diffPos = eventData_.position - PointerPos;
		// Example: on a 1000 pixel wide screen, a 50 pixel move to the right gives absRateX 0.05
		// and a cosine of 1 with the x axis, so Rate.x grows by 0.05.
		var absRateX = Mathf.Abs(diffPos.x) / Screen.width;
		var absRateY = Mathf.Abs(diffPos.y) / Screen.height;
		diffPos = diffPos.normalized;
		
		var addRateX = CalcAddRate(Rate.x, absRateX, Vector2.Dot(Vector2.right, diffPos));
		// Moving upward gives a positive step in the negated space, so Rate.y decreases by that
		// amount.
		var addRateY = CalcAddRate(-Rate.y, absRateY, Vector2.Dot(Vector2.up, diffPos));
		
		// Y is negated here, so CalcAddRate is given the negated rate for its clamp check.
		SetAddRate(addRateX, -addRateY);
		rate_ += addRate_;
		
		// 保持.
		pointerPos_ = eventData_.position;

		if (addRateX != 0.0f || addRateY != 0.0f)
		{
			isMove_ = true;
		}
	}
	
	public static bool IsMoveCheck(float absRate, float dragTime)
	{
		// Example: absRate 0.1 with dragTime 0.2 returns true, the same distance over 0.5 seconds
		// returns false, and absRate 0 always returns false.
		if (0 < absRate)
		{
			if (0.25f < absRate)
			{
				// 四分の一スライドしていたらそのまま進む.
				return true;
			}
			else if (dragTime <= 0.25f)
			{
				// 四分の一未満でも早い動きならそのまま進む.
				return true;
			}
		}

		return false;
	}
}
