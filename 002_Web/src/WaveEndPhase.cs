

/*
 * Wave-end phase that keeps the base one-frame Execute.
 */
using UnityEngine;

public class WaveEndPhase<T> : IBattlePhase<T> where T : IBattleAvatarModel<T>
{
	public WaveEndPhase() : base()
	{
	}
}
