/*
 * Fetches the viewable notices with the network indicator shown for the whole request. When a
 * response arrives, stores the notices in the DeliverParam already set in DeliverObject, or in a
 * new one, and sets the state to None.
 */
using System.Collections;
using Web;


/// <summary>
/// お知らせロード.
/// </summary>
public class MenuLoadOperateNotice : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		NetworkIndicator.SetActive(true);

		// 通信成功前提で、表示は成功後に行う.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;
		
		// お知らせリストを取得.
		var webOp = new MenuWebUtility<RequestInformationGetViewable, ResponseInformationGetViewable>();
		var request = new RequestInformationGetViewable();
		yield return webOp.ExecuteCoroutine(request);
		
		if (SingletonBehaviour<MenuManager>.Instance.IsOperate != MenuManager.Operate.Error)
		{
			var response = webOp.Response;

			if (response != null)
			{
				// Reusing the caller's DeliverParam keeps whatever it already carried; only datas
				// is replaced.
				var param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuNotice.DeliverParam;
				if (param == null)
				{
					param = new MenuNotice.DeliverParam(-1);
				}
				param.datas = response.informations;

				// 内部状態を残す.
				SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
			}
		}
		
		NetworkIndicator.SetActive(false);
	}
}
