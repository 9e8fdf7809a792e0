/*
 * Debug page that shows the local player id and the other player ids, joined with commas, from the
 * multi controller. The label refreshes when the page is built and each time it is re-enabled.
 */
using UnityEngine;

public class BattleDebugMulti : DebugPage
{
	DebugScrollView table_;
	DebugScrollViewColumnLabel label_;

	public override string Name { get { return "マルチ"; } }

	void Start()
	{
		table_ = DebugScrollView.Create(transform);
		label_ = table_.ADD_LABEL("PlayerIds");

		SetPlayerIdsLabel();
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		// OnEnable can run before Start has built the table, so the refresh is skipped until Start
		// does it.
		if (table_ == null)
		{
			return;
		}

		SetPlayerIdsLabel();
	}

	void SetPlayerIdsLabel()
	{
		var multi = Battle.GetMultiController();

		if (multi == null)
		{
			return;
		}

		label_.Label = "PlayerIds {0},   {1}".Formats(
			multi.PlayerId, multi.OtherPlayerIds.ToJoinedString(",")
		);
	}
}
