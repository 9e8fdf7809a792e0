/*
 * Loads the free map select screen. It may refresh helper info, then reuses a FreeMapSelect
 * already nested in a MultiQuestSelect DeliverObject; otherwise it fetches viewable quests by GPS
 * to build a new one. Any state other than Error is set to None at the end.
 */
using System.Collections;
using Web;


public class MenuLoadOperateFreeMapSelect : MenuLoadOperateQuestSelect
{
	public override IEnumerator Execute()
	{
		// 内部状態をロード中にする.
		SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.Running;

		yield return GetViewableHelperOperation();
		
		// 前回のデータがあれば再利用する.
		var multi = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
		var free = multi == null ? null : multi.SelectData as MenuSallyParam.FreeMapSelect;
		
		// データが無い場合は取る.
		if (multi == null || free == null)
		{
			// A failed helper fetch has already set Error, so the GPS wait and the quest request
			// are skipped.
			if (SingletonBehaviour<MenuManager>.Instance.IsOperate != MenuManager.Operate.Error)
			{
				// クエスト情報を取る.
				var response = new Ref<ResponseQuestGetViewable>();
				yield return GetViewableQuestOperation(response);
				if (response.Get() != null)
				{
					var param = new MenuSallyParam.FreeMapSelect();
					param.MasterList.SetQuestId(response.Get().quest_id);
					
					// フリーマップはクエストリストでクエストが出ていない場合はローカルのマスターデータから直接取る.
					SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
					SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
				}
			}
		}

		// これが残ってたら駄目.
		if (SingletonBehaviour<MenuManager>.Instance.IsOperate != MenuManager.Operate.Error)
		{
			SingletonBehaviour<MenuManager>.Instance.IsOperate = MenuManager.Operate.None;
		}

		yield return null;
	}
}
