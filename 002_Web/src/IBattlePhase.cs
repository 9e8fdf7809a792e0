/*
 * Base class for phases; the default Execute waits one frame.
 */
using System.Collections;

public abstract class IBattlePhase<T> where T : IBattleAvatarModel<T>
{
	protected IBattlePhase()
	{
	}

	public virtual IEnumerator Execute(TurnInfo<T> turnInfo)
	{
		yield return null;
	}
}
