/*
 * Lets a UI object be dragged by spawning a separate empty object under the root Canvas that
 * follows the pointer, while the source itself stays put. Begin-drag creates it, each drag event
 * moves it, and ending the drag, disabling the source or destroying it removes it. The object
 * lives in a static field shared by every instance and subclass, so at most one is tracked at a
 * time, and DecorateObject is where subclasses give it a look.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/** 
 * ドラッグするオブジェクト
 */
public class DragObject : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public static GameObject DraggingObject
	{
		get
		{
			return draggingObject_;
		}
	}

	/** 初期化 */
	protected virtual void Awake()
	{
		// A root object named Canvas must exist, since Find returning null makes the transform
		// access throw.
		canvasTran_ = GameObject.Find( "/Canvas" ).transform;
	}

	void OnDisable()
	{
		EndDrag();
	}

	void OnDestroy()
	{
		Destroy(draggingObject_);
	}

	/** ドラッグ開始 */
	public virtual void OnBeginDrag( PointerEventData pointerEventData )
	{
		if ( draggingObject_ == null )
		{
			CreateDragObject(); // ドラッグ対象のオブジェクトを生成
			draggingObject_.transform.position = pointerEventData.position;
		}
	}

	/// <summary>
	/// ドラッグ中の処理
	/// </summary>
	/// <param name="pointerEventData"></param>
	public virtual void OnDrag( PointerEventData pointerEventData )
	{
		if ( draggingObject_ )
		{
			draggingObject_.transform.position = pointerEventData.position;
		}
	}

	/** ドラッグ終了 */
	public virtual void OnEndDrag( PointerEventData pointerEventData )
	{
		EndDrag();
	}

	public void EndDrag()
	{
		if ( draggingObject_ != null )
		{
			Destroy( draggingObject_ );
			draggingObject_ = null;
		}
	}

	/** ドラッグ対象のオブジェクトを作成する */
	private void CreateDragObject ()
	{
		if ( draggingObject_ != null )
		{
			Destroy( draggingObject_ );
		}
		draggingObject_ = new GameObject( "Dragging Object" ); // 新規にオブジェクト作成
		draggingObject_.transform.SetParent( canvasTran_ );
		draggingObject_.transform.SetAsLastSibling(); // ヒエラルキー上一番下に配置する
		draggingObject_.transform.localScale = Vector3.one; // スケールを１に固定

		// CanvasGroupを一番上に表示されるため追加
		var canvasGroup = draggingObject_.AddComponent<CanvasGroup>();
		canvasGroup.blocksRaycasts = false;	// ブロックレイキャストをfalseに設定する

		DecorateObject( draggingObject_ );	// 外観を作る
	}

	protected virtual void DecorateObject( GameObject target ){}

	static protected GameObject draggingObject_	= null;	// ドラッグ中のオブジェクト
	private Transform canvasTran_				= null;	// キャンバスのトランスフォーム
}
