/*
 * Requests the shop product list and fills the MenuShopManager.DeliverParam that the caller
 * already put in DeliverObject. The state is set to Error first and changed to None only when the
 * request completes with a non-null response.
 */
using System.Collections;
using Web;


public class MenuLoadOperateShop : IMenuLoadOperate
{
	public IEnumerator Execute()
	{
		// 内部状態をロード中にする.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;

		// 通信完了まで表示しないようにする.
		var webOp = new MenuWebUtility<RequestShopGetProductList, ResponseShopGetProductList>();
		var request = new RequestShopGetProductList();
		yield return webOp.ExecuteCoroutine(request);

		// エラー状態から開始して指定のレスポンスであれば、成功させるように持って行く.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
		
		// Comparing with Complete rather than Error also treats a None result as failure.
		if (webOp.Result == MenuWebUtility<RequestShopGetProductList, ResponseShopGetProductList>.ResultId.Complete)
		{
			var param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuShopManager.DeliverParam;
			
			// エラーコードが無かったらレスポンスはプロダクトコード.
			if (webOp.Response != null)
			{
				param.SetProductList(webOp.Response);

				// 成功させる.
				SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
			}
		}

		yield return null;
	}
}
