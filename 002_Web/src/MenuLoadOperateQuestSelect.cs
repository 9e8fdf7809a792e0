/*
 * Loads the quest select screen. Execute raises the network indicator and the Running state, and
 * refreshes helper info when local data allows it. It then waits for GPS, requests the quests
 * viewable from that position and stores them in a DeliverParam. The two protected coroutines
 * report failure by setting the menu manager's state to Error, which is how Execute and the free
 * map subclass decide whether to continue.
 */
using System.Collections;
using UnityEngine;
using Web;


public class MenuLoadOperateQuestSelect : IMenuLoadOperate
{
	public virtual IEnumerator Execute()
	{
		// インジケーターを表示する.
		NetworkIndicator.SetActive(true);

		// 内部状態をロード中にする.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;
		
		yield return GetViewableHelperOperation();
		
		if (SingletonBehaviour<MenuManager>.Instance.IsOperate != MenuManager.Operate.Error)
		{
			// クエスト情報を取る.
			var response = new Ref<ResponseQuestGetViewable>();
			yield return GetViewableQuestOperation(response);
			if (response.V != null)
			{
				// マスターリストを作る.
				var param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuQuestSelect.DeliverParam;
				if (param == null)
				{
					param = new MenuQuestSelect.DeliverParam();
				}
				// The existing EventMasterData is passed back in, so only the master list is
				// rebuilt from the new quest ids.
				param.Setup(new MenuQuestMasterList(response.V.quest_id), param.EventMasterData);

				// クエストスロットの数が無かったらエラー.
				SingletonBehaviour<MenuManager>.Instance.IsOperate = param.MasterList.QuestData.HasAny() ? MenuManager.Operate.None : MenuManager.Operate.Error;
				SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
			}
		}
		
		// インジケーターを非表示にする.
		NetworkIndicator.SetActive(false);
	}

	protected IEnumerator GetViewableHelperOperation()
	{
		// When updating is not permitted, the request is skipped and the state is left untouched.
		if (Singleton<MenuLocalDataUtility>.Instance.IsPermitUpdateHelperInfo())
		{
			var helperSelectOp = new MenuWebUtility<RequestHelperSelect, ResponseHelperSelect>();
			yield return helperSelectOp.ExecuteCoroutine(new RequestHelperSelect());
			var response = helperSelectOp.Response;
				
			if (helperSelectOp.Result != MenuWebUtility<RequestHelperSelect, ResponseHelperSelect>.ResultId.Error &&
				response != null)
			{
				Singleton<MenuLocalDataUtility>.Instance.SetHelperInfo(response.helper_info);
			}
			else
			{
				// 取得できない場合はエラー.
				SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
			}
		}
	}
	
	protected IEnumerator GetViewableQuestOperation(Ref<ResponseQuestGetViewable> result)
	{
		// GPS計測を行う.
		var success = new Ref<Geometry.GpsInitResult>();
		var location = new Ref<Location>();
		yield return Geometry.WaitForInitGpsWithDialog(success, location, 5.0f, "RetryDiagBtnText", "MenuMessageBack");
		// Any result other than Success ends the step without sending the quest request.
		if (success.V != Geometry.GpsInitResult.Success)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
			result.Set(null);
			yield break;
		}
		
		// クエスト情報を取る.
		var getViewableOp = new MenuWebUtility<RequestQuestGetViewable, ResponseQuestGetViewable>();
		// The request carries the position measured above as its start coordinates.
		var request = new RequestQuestGetViewable()
		{
			start_latitude = location.V.latitude_,
			start_longitude = location.V.longitude_,
		};
		yield return getViewableOp.ExecuteCoroutine(request);
		
		var response = getViewableOp.Response;
		
		// 取得できない場合はエラー.
		if (getViewableOp.HasError || response == null)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Error;
			result.Set(null);
			yield break;
		}
		else
		{
			// Every path sets result, to null on failure or to the response here, so callers can
			// test it for null.
			result.Set(response);
		}
	}
}
