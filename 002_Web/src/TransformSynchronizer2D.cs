/*
 * Each frame, copies a 2D position, a scale and a Z rotation onto its own transform. Each value is
 * combined with an inspector offset, and each can be switched on or off. Here the sources return
 * neutral values (zero position, unit scale, zero angle), so derived classes override Position,
 * LocalScale and Rotate to supply what is followed. After each sync, observable subscribers are
 * notified first, then the OnSynced delegate.
 */
using System;
using UnityEngine;
using UniRx;
/// <summary>
/// 位置同期
/// </summary>
public class TransformSynchronizer2D : MonoBehaviour
{
	// Inspectorで調整できるように
	[SerializeField]
	private float	offsetRotate_;
	[SerializeField]
	private Vector2	offsetPos_ = Vector2.zero;
	[SerializeField]
	private Vector3	offsetScale_ = Vector3.one;
	[SerializeField]
	bool	syncPos_ = true;
	[SerializeField]
	bool	syncScale_ = true;
	[SerializeField]
	bool	syncRotate_ = true;

#region 追加プロパティ
	public Vector2 OffsetPos
	{
		get
		{
			return offsetPos_;
		}
		set
		{
			offsetPos_ = value;
		}
	}
	public float OffsetRotate
	{
		get
		{
			return offsetRotate_;
		}
		set
		{
			offsetRotate_ = value;
		}
	}
	public Vector3 OffsetScale
	{
		get
		{
			return offsetScale_;
		}
		set
		{
			offsetScale_ = value;
		}
	}

	public virtual bool SyncPos
	{
		get
		{
			return syncPos_;
		}
		set
		{
			syncPos_ = value;
		}
	}
	public virtual bool SyncScale
	{
		get
		{
			return syncScale_;
		}
		set
		{
			syncScale_ = value;
		}
	}
	public virtual bool SyncRotate
	{
		get
		{
			return syncRotate_;
		}
		set
		{
			syncRotate_ = value;
		}
	}

	/// <summary>
	/// Write-only. It goes through the virtual setters, so overrides of those setters still run.
	/// </summary>
	public virtual bool SyncAll
	{
		set
		{
			SyncPos = SyncScale = SyncRotate = value;
		}
	}
#endregion

#region 同期用プロパティ
	/// <summary>
	/// 位置
	/// </summary>
	public virtual Vector2 Position
	{
		get
		{
			return Vector2.zero;
		}
	}
	/// <summary>
	/// スケール
	/// </summary>
	public virtual Vector3 LocalScale
	{
		get
		{
			return Vector3.one;
		}
	}
	/// <summary>
	/// 角度
	/// </summary>
	public virtual float Rotate
	{
		get
		{
			return 0.0f;
		}
	}
#endregion

	/// <summary>
	/// 同期完了時のイベント
	/// </summary>
	public Action	OnSynced
	{
		get;
		set;
	}

#region UniRxのイベント
	private Subject<TransformSynchronizer2D>	onAfterSynced_ = new Subject<TransformSynchronizer2D>();
	/// <summary>
	/// 同期完了時のイベント
	/// </summary>
	public IObservable<TransformSynchronizer2D>	OnAfterSyncedAsObservable()
	{
		return onAfterSynced_.AsObservable();
	}
#endregion

	/// <summary>
	/// 同期
	/// </summary>
	protected virtual void Sync()
	{
		if(SyncPos)
		{
			// Source position plus offset. For example, (3,1) plus (0,0.5) gives (3,1.5).
			transform.SetPos2D(Position + OffsetPos);
		}
		if(SyncScale)
		{
			// Multiplied component by component: an offset of (2,2,1) and a source of (1,0.5,1)
			// give (2,1,1).
			transform.localScale = Vector3.Scale(OffsetScale, LocalScale);
		}
		if(SyncRotate)
		{
			// 角度はtransform.localEulerAnglesのほうが簡単
			transform.localEulerAngles = Vector3.forward*(OffsetRotate + Rotate);
		}

		// UniRx
		onAfterSynced_.OnNext(this);
		// 同期完了
		if(OnSynced != null)
		{
			OnSynced();
		}
	}
	void Update()
	{
		// Sync is virtual, so a subclass's override runs every frame.
		Sync();
	}
}
