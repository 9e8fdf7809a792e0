/*
 * Start builds a table whose dropdown and key field fill mission_ and key_, which the add and
 * cancel buttons send as requests; a label lists the current key and value pairs.
 */
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// フリーミッションへの追加や削除を行います。
/// </summary>
public class MapDebugFreeMission : DebugPage
{
	public override string Name => "フリーミッション";

	private MissionMasterData mission_;
	private string key_ = string.Empty;
	private DebugScrollViewColumnLabel label_;

	void Start()
	{
		var table = DebugScrollView.Create(transform);

		var missions = MissionMasterDataBundle.Load().values_.ToArray();
		table.ADD_DROPDOWN("ミッションId", x => mission_ = x, null, missions);
		table.ADD_FIELD("キー", x => key_ = x, () => key_, InputField.ContentType.Standard);
		table.ADD_BUTTON("追加", AddMission);
		table.ADD_BUTTON("キャンセル", CancelMission);
		label_ = table.ADD_LABEL(string.Empty, GetCurrentFreeMissionKeys);
	}

	protected override void OnEnable()
	{
		// OnEnable runs before Start on first activation, when label_ has not yet been created.
		label_.N(x => x.ReloadValue());
	}

	private void AddMission()
	{
		if (mission_ == null || MapBody.GetGameData() == null)
			return;
		// Adding needs both a selected mission and game data; the request carries key_, the
		// mission's Id and 0.
		MapBody.GetGameData().ChangeFreeMission(true, FreeMissionChangeRequest.SetRequest(key_, mission_.Id, 0));
	}

	private void CancelMission()
	{
		if ( MapBody.GetGameData() == null)
			return;
		MapBody.GetGameData().ChangeFreeMission(true, FreeMissionChangeRequest.DeleteRequest(key_));
	}

	private string GetCurrentFreeMissionKeys()
	{
		if ( MapBody.GetGameData() == null)
			return "No Mission";
		string match=MapBody.GetGameData().Missions.CurrentFreeMissionIds
			.Select(x => "(key:{0},value:{1})".Formats(x.Key, x.Value)).ToJoinedString(",");
		return "Key=[ " + match + " ]";
	}
}
