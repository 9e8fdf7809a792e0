/*
 * A menu step run as a single coroutine through Execute.
 */
using System.Collections;

public interface IMenuCoroutine
{
	IEnumerator Execute();
}
