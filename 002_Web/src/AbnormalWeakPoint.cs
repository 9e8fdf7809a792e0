/*
 * Turn-limited weak-point state that exposes a WeakPointMarkerController's weak window and
 * visibility. SetMarker must run first, because IsWeak and Enable read controller_.
 */
using UnityEngine;

public class AbnormalWeakPoint : AbnormalStateTurn<AbnormalWeakPoint>
{
	WeakPointMarkerController controller_;

	public AbnormalWeakPoint(AbnormalStateData data, int turn) : base(data, turn)
	{
	}

	public bool IsWeak { get { return controller_.IsWeak; } }

	public bool Enable
	{
		get { return controller_.IsActive; }
		set { controller_.IsActive = value; }
	}

	public void SetMarker()
	{
		controller_ = CharaEffect.AddComponent<WeakPointMarkerController>();
	}
}
