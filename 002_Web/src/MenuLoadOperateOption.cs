/*
 * Loads the option screen by running a player info update operation and waiting for it to finish.
 */
using System.Collections;


/// <summary>
/// オプション画面ロード.
/// </summary>
public class MenuLoadOperateOption : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		// プレイヤー情報取得している.
		var webOp = new MenuPlayerInfoUpdateOperate();
		yield return webOp.Execute();
	}
}
