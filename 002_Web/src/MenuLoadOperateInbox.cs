/*
 * Fetches the viewable message list before the inbox shows. The menu manager stays in Running
 * during the request, then becomes Error on failure or None on success, and the message list is
 * passed on through a MenuInbox.DeliverParam.
 */
using System.Collections;
using Web;


public class MenuLoadOperateInbox : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		// 通信成功前提で、表示は成功後に行う.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;

		// 共通ウェブ通信.
		var webOp = new MenuWebUtility<RequestMessageBoxGetViewableMessageList, ResponseMessageBoxGetViewableMessageList>();
		var request = new RequestMessageBoxGetViewableMessageList();
		yield return webOp.ExecuteCoroutine(request);
		if (webOp.Result == MenuWebUtility<RequestMessageBoxGetViewableMessageList, ResponseMessageBoxGetViewableMessageList>.ResultId.Error)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
		}
		else
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
			
			// レスポンスが無い場合はNULLの状態で渡す.
			if (webOp.Response != null)
			{
				// Skipped when the response is null, leaving DeliverObject as it was.
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuInbox.DeliverParam(webOp.Response.message_list);
			}
		}

		yield return null;
	}
}
