/*
 * A gacha gift handler that takes its gift through Initialize and runs Start as a coroutine.
 */
using System.Collections;

public interface IMenuGachaGift
{
	void Initialize(MenuGachaGift gift);
	IEnumerator Start();
}
