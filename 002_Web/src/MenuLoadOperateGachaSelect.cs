/*
 * Fetches the viewable gacha list before the gacha screen shows. The state ends as None, with a
 * DeliverParam built from the gacha ids, only when the request succeeds and returns at least one
 * entry. A failed request, a null response or an empty list all end in Error.
 */
using System.Collections;
using Web;


public class MenuLoadOperateGachaSelect : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		// 内部状態をロード中にする.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;

		// 通信完了まで表示しないようにする.
		var webOp = new MenuWebUtility<RequestGachaGetViewableGachaList, ResponseGachaGetViewableGachaList>();
		var request = new RequestGachaGetViewableGachaList();
		yield return webOp.ExecuteCoroutine(request);
		
		var response = webOp.Response;
		
		if (webOp.Result == MenuWebUtility<RequestGachaGetViewableGachaList, ResponseGachaGetViewableGachaList>.ResultId.Error)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
		}
		else
		{
			// 受け渡し用のデータを作る.
			var param = new MenuGachaManager.DeliverParam();

			// If there is no error but the response is null, the state becomes Error.
			if (response != null)
			{
				// 表示可能なものが無いとガチャ表示をしてはいけないので、無い場合はエラー状態にする.
				if (0 < response.viewable_gachas.Length)
				{
					// マテリアルリストを作る.
					param.materialList_.SetGachaId(response.viewable_gachas);
					
					// データを直接セットしてどうにか値を渡す.
					SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
					
					// 内部状態を残す.
					SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
				}
				else
				{
					// Example: an empty viewable_gachas array with Length 0 lands here, and
					// DeliverObject keeps its previous value.
					SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
				}
			}
			else
			{
				SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
			}
		}
	}
}
