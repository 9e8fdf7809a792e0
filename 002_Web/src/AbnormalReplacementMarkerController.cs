/*
 * Moves a marker object from one avatar to another along an orbit, one position per frame, then
 * hides it. SetTarget must run first, since the coroutine reads Target for the end point, the
 * depth and the self check. Orbit and timing come from the effect manager's abnormal parameters.
 */
using System.Collections;
using UnityEngine;

public class AbnormalReplacementMarkerController : MonoBehaviour
{
	public BattleAvatar<BattleAvatarModel> Target { get; private set; }

	public void SetTarget(BattleAvatar<BattleAvatarModel> target)
	{
		Target = target;
	}

	public IEnumerator WaitForMoveBullet(BattleAvatar<BattleAvatarModel> beforeTarget)
	{
		((Component)this).gameObject.SetActive(true);
		BattleAbnormalEffectParameter param = Battle.GetEffectManager().AbnormalParam;
		// Depth sits in the bullet sort layer, offset by the lower z of the two models.
		float z = BattleModelSort.GetLocalZ(((Component)this).transform.GetPosY(), BattleModelSort.Order.Bullet) + Mathf.Min(((Component)Target.Model).transform.GetPosZ(), ((Component)beforeTarget.Model).transform.GetPosZ());
		((Component)this).transform.SetPosZ(z);
		Vector2 start = ((Component)beforeTarget.Model).transform.GetPos2D();
		Vector2 end = ((Component)Target.Model).transform.GetPos2D();
		float time = 1f;
		Orbit2D orbit = null;
		// A reference match means the marker flies back to the same avatar, so it takes the fixed
		// self time and looping orbit.
		if ((object)beforeTarget == Target)
		{
			time = param.ReplaceSelfTime;
			orbit = param.ReplaceSelfOrbit;
		}
		else
		{
			orbit = param.ReplaceOtherOrbit;
			// Flight time is distance over speed, e.g. 2 units at speed 0.5 take 4.
			time = (end - start).magnitude / param.ReplaceOtherSpeed;
		}
		AudioManager.PlaySe(Se.SPaper, 6);
		foreach (Vector2 p in orbit.Calc((OrbitEdge)new OrbitEdgeConstant(start, end), time))
		{
			((Component)this).transform.SetPos2D(p);
			yield return null;
		}
		((Component)this).gameObject.SetActive(false);
	}
}
