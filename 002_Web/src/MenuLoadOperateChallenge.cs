/*
 * Fetches the viewable challenge list before the challenge screen shows. The menu manager stays in
 * Running during the request, then becomes Error on failure or None on success, and the challenges
 * are handed over through DeliverObject.
 */
using System.Collections;
using Web;


public class MenuLoadOperateChallenge : IMenuLoadOperate
{

	public IEnumerator Execute()
	{
		// 通信成功前提で、表示は成功後に行う.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;

		// 共通ウェブ通信.
		var webOp = new MenuWebUtility<RequestChallengeGetViewableChallengeList, ResponseChallengeGetViewableChallengeList>();
		var request = new RequestChallengeGetViewableChallengeList();
		yield return webOp.ExecuteCoroutine(request);

		if (webOp.Result == MenuWebUtility<RequestChallengeGetViewableChallengeList, ResponseChallengeGetViewableChallengeList>.ResultId.Error)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
		}
		else
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;

			// レスポンスが無い場合はNULLの状態で渡す.
			if (webOp.Response != null)
			{
				// When the response is null, the previous DeliverObject is left unchanged.
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuChallengeManager.DeliverParam(webOp.Response.challenges);
			}
		}

		yield return null;
	}
}
