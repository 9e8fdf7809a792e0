/*
 * A menu load operation performed as one coroutine through Execute.
 */
using System.Collections;


public interface IMenuLoadOperate
{
	IEnumerator Execute();
}
