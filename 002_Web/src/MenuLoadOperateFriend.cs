/*
 * Before the friend screen opens, requests the friend application count and sets the menu
 * manager's state to Error if the request failed, or None otherwise.
 */
using System.Collections;
using Web;


/// <summary>
/// フレンド申請画面ロード.
/// </summary>
public class MenuLoadOperateFriend : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		// 内部状態をロード中にする.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;
		
		// 申請フレンドの人数を取得.
		var op = new MenuWebUtility<RequestFriendGetFriendCount, ResponseFriendGetFriendCount>();
		var request = new RequestFriendGetFriendCount();
		// The coroutine waits here until the request's Result is set.
		yield return op.ExecuteCoroutine(request);
		
		var response = op.Response;

		// 内部状態を変える.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = op.HasError ? MenuManager.Operate.Error : MenuManager.Operate.None;

		// これが残ってたら駄目.
		if (SingletonBehaviour<MenuManager>.Instance.IsOperate != MenuManager.Operate.Error)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
		}
	}
}
