/*
 * Runs an assist character's command as a coroutine for a self-typed avatar model.
 */
using System.Collections;
using UnityEngine;

public interface IBattleAssistModel<T> where T : IBattleAvatarModel<T>
{
	IEnumerator WaitForAssistCommand(BattleAssistCharacterData owner, BattleCommandData chara);
}
