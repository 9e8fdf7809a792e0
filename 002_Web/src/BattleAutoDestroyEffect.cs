/*
 * Plays a battle effect, then destroys it once its animation or particle time has run out. The
 * effect can be sped up, and it can be mirrored on one axis when it belongs to the other team.
 * ExecuteWithReverse mirrors the effect if needed and then hands off to Execute. Execute and
 * DirtyDestroy both read a duration from the inherited GetAnimatorOrParticleTime and wait in the
 * inherited WaitAndDestroy coroutine, which also receives the onFinished callback.
 */
using System;
using UnityEngine;

public class BattleAutoDestroyEffect : AutoDestroyEffect
{
	/// <summary>
	/// None matches no case in Reverse, so an effect set to None keeps its authored scale.
	/// </summary>
	private enum ReverseAxis
	{
		X,
		Y,
		Z,
		None
	}

	[SerializeField]
	private BattleAutoDestroyEffect.ReverseAxis reverseAxis_;

	public bool IsAutoDestroyAnimation
	{
		get;
		private set;
	}

	/// <summary>
	/// Negates the local scale on the chosen axis, which mirrors the effect. Calling it twice
	/// brings back the original scale.
	/// </summary>
	private void Reverse()
	{
		switch (this.reverseAxis_)
		{
		case BattleAutoDestroyEffect.ReverseAxis.X:
			base.transform.SetLocalScaleX(-base.transform.GetLocalScaleX());
			break;
		case BattleAutoDestroyEffect.ReverseAxis.Y:
			base.transform.SetLocalScaleY(-base.transform.GetLocalScaleY());
			break;
		case BattleAutoDestroyEffect.ReverseAxis.Z:
			base.transform.SetLocalScaleZ(-base.transform.GetLocalScaleZ());
			break;
		}
	}

	public virtual void Execute(Action onFinished = null, float speed = 1f)
	{
		// Children are changed only when speed differs from 1. Every child ParticleSystem and
		// Animator then gets the same factor, so 1 leaves the authored speeds as they are.
		if (speed != 1f)
		{
			ParticleSystem[] componentsInChildren = base.GetComponentsInChildren<ParticleSystem>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				ParticleSystem particle = componentsInChildren[i];
				particle.SetSimulationSpeed(speed);
			}
			Animator[] componentsInChildren2 = base.GetComponentsInChildren<Animator>();
			for (int j = 0; j < componentsInChildren2.Length; j++)
			{
				Animator animator = componentsInChildren2[j];
				animator.speed = speed;
			}
		}
		// If the measured time is zero or less, no coroutine starts and onFinished is not passed
		// on here. IsAutoDestroyAnimation records which of the two cases happened.
		float animatorOrParticleTime = this.GetAnimatorOrParticleTime(false);
		this.IsAutoDestroyAnimation = (animatorOrParticleTime > 0f);
		if (animatorOrParticleTime > 0f)
		{
			base.StartCoroutine(this.WaitAndDestroy(animatorOrParticleTime, onFinished));
		}
	}

	public virtual void ExecuteWithReverse(BattleInfo.Team baseTeam, BattleInfo.Team team, Action onFinished = null, float simulationSpeed = 1f)
	{
		// The effect is mirrored before Execute runs, and only when its team differs from
		// baseTeam.
		if (team != baseTeam)
		{
			this.Reverse();
		}
		this.Execute(onFinished, simulationSpeed);
	}

	public virtual void DirtyDestroy(Action onFinished = null)
	{
		// Unlike Execute, this starts the wait even when the measured time is zero, and it asks
		// for the time with the flag set to true.
		float animatorOrParticleTime = this.GetAnimatorOrParticleTime(true);
		base.StartCoroutine(this.WaitAndDestroy(animatorOrParticleTime, onFinished));
	}
}
