/*
 * Moves one home-screen character between three slots, Left, Center and Right, as a rate runs from
 * -1 to 1. Each slot's resting position, scale and colours come from the owning MenuHomeChara.
 * Positive rates head for the slot RightPosId gives, and negative rates head for the slot
 * LeftPosId gives. Position and scale follow a curve through a cached midpoint for each direction,
 * while the two image colours blend in a straight line. The midpoints depend on the current slot,
 * so SetPosId rebuilds them, and Update calls it itself once the rate reaches ±1.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuHomeCharaMove
{
	//-------------------------------------------------------------
	public MenuHomeCharaMove(MenuHomeChara homeChara, Transform obj, Image chara, Image circle, MenuHomeChara.Pos id)
	{
		obj_ = obj;
		chara_ = chara;
		circle_ = circle;
		homeChara_ = homeChara;
		leftMiddle_ = new MenuHomeChara.DefParam();
		rightMiddle_ = new MenuHomeChara.DefParam();
		SetPosId(id);
	}

	//-------------------------------------------------------------
	public void Update(float rate)
	{
		// centerId holds the slot reached at rate -1 and leftId the slot reached at rate +1; from
		// Center these are Left and Right.
		MenuHomeChara.Pos centerId = LeftPosId(posId_);
		MenuHomeChara.Pos leftId = RightPosId(posId_);
		MenuHomeChara.DefParam param = homeChara_.GetDefParam(posId_);
		// The direction is picked from the sign before clamping, and rate 0 counts as the positive
		// side; at t 0 either choice gives the start values.
		MenuHomeChara.DefParam endParam = (rate >= 0.0f) ? homeChara_.GetDefParam(leftId) : homeChara_.GetDefParam(centerId);
		MenuHomeChara.DefParam middleParam = (rate >= 0.0f) ? rightMiddle_ : leftMiddle_;

		rate = Mathf.Clamp(rate, -1.0f, 1.0f);
		// Reaching ±1 commits the move by switching slot, which also rebuilds both midpoints. The
		// curve lands exactly on the end values at t 1, so the rebuilt midpoint does not change
		// this frame's result.
		if(rate >= 1.0f)
		{
			SetPosId(leftId);
		}
		else if(rate <= -1.0f)
		{
			SetPosId(centerId);
		}

		// Both directions share the same 0..1 parameter; the sign only chose the target and the
		// midpoint.
		float t = Mathf.Abs(rate);
		Vector3 pos = Move(param.position_, middleParam.position_, endParam.position_, t);
		Vector2 scale = Move(param.scale_, middleParam.scale_, endParam.scale_, t);
		// Colours take a straight blend rather than the curve, so they stay between the two slot
		// values.
		Vector4 chara = Vector4.Lerp(param.character_, endParam.character_, t);
		Vector4 circle = Vector4.Lerp(param.circle_, endParam.circle_, t);

		obj_.position = pos;
		// Only x and y scale are driven; z is kept from the current transform.
		obj_.localScale = new Vector3(scale.x, scale.y, obj_.localScale.z);
		chara_.color = chara;
		circle_.color = circle;
	}

	//-------------------------------------------------------------
	public void SetPosId(MenuHomeChara.Pos id)
	{
		// The midpoints belong to one slot, so they are rebuilt after every slot change.
		posId_ = id;
		SetupLeftMiddleParam();
		SetupRightMiddleParam();
	}

	//=============================================================
	// 非公開メンバ関数
	//=============================================================

	//-------------------------------------------------------------
	private void SetupLeftMiddleParam()
	{
		MenuHomeChara.Pos oppoId = LeftPosId(posId_);
		MenuHomeChara.DefParam defParam = homeChara_.GetDefParam(posId_);
		MenuHomeChara.DefParam oppoParam = homeChara_.GetDefParam(oppoId);

		// The midpoint sits halfway between this slot and the slot reached at rate -1, shifted by
		// the offset's x and y, with its halfway scale multiplied by the offset's z; a halfway
		// scale of 1.0 on a Left–Right pass becomes 0.75.
		Vector3 offset = CurveOffset(posId_, oppoId);
		leftMiddle_.position_ = Vector3.Lerp(defParam.position_, oppoParam.position_, 0.5f);
		leftMiddle_.position_ += new Vector3(offset.x, offset.y, 0.0f);
		leftMiddle_.scale_ = Vector2.Lerp(defParam.scale_, oppoParam.scale_, 0.5f) * offset.z;
	}

	//-------------------------------------------------------------
	private void SetupRightMiddleParam()
	{
		// Mirror of the left setup for the slot reached at rate +1, feeding rightMiddle_.
		MenuHomeChara.Pos oppoId = RightPosId(posId_);
		MenuHomeChara.DefParam defParam = homeChara_.GetDefParam(posId_);
		MenuHomeChara.DefParam oppoParam = homeChara_.GetDefParam(oppoId);

		Vector3 offset = CurveOffset(posId_, oppoId);
		rightMiddle_.position_ = Vector3.Lerp(defParam.position_, oppoParam.position_, 0.5f);
		rightMiddle_.position_ += new Vector3(offset.x, offset.y, 0.0f);
		rightMiddle_.scale_ = Vector2.Lerp(defParam.scale_, oppoParam.scale_, 0.5f) * offset.z;
	}

	//-------------------------------------------------------------
	private static Vector3 Move(Vector3 s, Vector3 m, Vector3 e, float t)
	{
		t = Mathf.Clamp(t, 0.0f, 1.0f);

		Vector3 p = s;
		// This is a quadratic that passes through s at t 0, m at t 0.5 and e at t 1, so m is a
		// point on the path rather than a control point. For example, s 0, m 3 and e 2 give a -8
		// and b 10, and t 0.5 yields -2 + 5 + 0 = 3.
		Vector3 a = (e + s) * 2.0f - m * 4.0f;
		Vector3 b = m * 4.0f - e - s * 3.0f;
		Vector3 position = a * (t * t) + b * t + p;
		return position;
	}

	//-------------------------------------------------------------
	private static Vector2 Move(Vector2 s, Vector2 m, Vector2 e, float t)
	{
		// The 2D overload pads to z 0, reuses the 3D curve, then drops z again.
		Vector3 pos = Move(new Vector3(s.x, s.y), new Vector3(m.x, m.y), new Vector3(e.x, e.y), t);
		return new Vector2(pos.x, pos.y);
	}

	//-------------------------------------------------------------
	private static MenuHomeChara.Pos LeftPosId(MenuHomeChara.Pos posId)
	{
		// Cycles Left→Right→Center→Left, the inverse of RightPosId; any other value is returned
		// unchanged.
		var id = posId;
		switch(id)
		{
		case MenuHomeChara.Pos.Left:
			id = MenuHomeChara.Pos.Right;
			break;
		case MenuHomeChara.Pos.Right:
			id = MenuHomeChara.Pos.Center;
			break;
		case MenuHomeChara.Pos.Center:
			id = MenuHomeChara.Pos.Left;
			break;
		}
		return id;
	}

	//-------------------------------------------------------------
	private static MenuHomeChara.Pos RightPosId(MenuHomeChara.Pos posId)
	{
		// Cycles Left→Center→Right→Left, undoing LeftPosId; any other value is returned unchanged.
		var id = posId;
		switch(id)
		{
		case MenuHomeChara.Pos.Left:
			id = MenuHomeChara.Pos.Center;
			break;
		case MenuHomeChara.Pos.Right:
			id = MenuHomeChara.Pos.Left;
			break;
		case MenuHomeChara.Pos.Center:
			id = MenuHomeChara.Pos.Right;
			break;
		}
		return id;
	}

	//-------------------------------------------------------------
	private Vector3 CurveOffset(MenuHomeChara.Pos from, MenuHomeChara.Pos to)
	{
		// Defaults to the front curve offset at full scale, kept for any pair that is not Left
		// with Right or Left with Center.
		float x = homeChara_.frontCurvePos.x;
		float y = homeChara_.frontCurvePos.y;
		float z = 1.0f;

		if(from == MenuHomeChara.Pos.Left || to == MenuHomeChara.Pos.Left)
		{
			// A Left–Right pass, in either direction, uses the back curve and shrinks the midpoint
			// scale to 0.75.
			if(to == MenuHomeChara.Pos.Right || from == MenuHomeChara.Pos.Right)
			{
				x = homeChara_.backCurvePos.x;
				y = homeChara_.backCurvePos.y;
				z = 0.75f;
			}
			else if(to == MenuHomeChara.Pos.Center || from == MenuHomeChara.Pos.Center)
			{
				// A Left–Center pass mirrors the front offset horizontally, so it bends the other
				// way from a Center–Right pass.
				x = -x;
			}
		}

		return new Vector3(x, y, z);
	}

	//-------------------------------------------------------------
	private Transform obj_ = null;
	private Image chara_= null;
	private Image circle_ = null;
	private MenuHomeChara homeChara_ = null;
	/// <summary>
	/// Current slot; the two middle params below are only valid for this slot.
	/// </summary>
	private MenuHomeChara.Pos posId_;
	private MenuHomeChara.DefParam leftMiddle_ = null;
	private MenuHomeChara.DefParam rightMiddle_ = null;

} // MenuHomeCharaMove
