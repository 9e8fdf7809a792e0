/*
 * Debug page that shows a "leave room" button and one kick button for every other player in the
 * current multiplayer session, and enables each kick button only while this client is host and
 * that player is still in the room. Buttons are made once per player id and kept in kickButtons_
 * across enables, so each OnEnable adds rows only for players not seen before.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

public class CommonDebugMultiHost : DebugPage
{
	protected DebugScrollView table_;
	Dictionary<int, DebugScrollViewColumnButton> kickButtons_ = new Dictionary<int, DebugScrollViewColumnButton>();

	public override string Name { get { return "ホスト"; } }

	protected override void OnEnable()
	{
		base.OnEnable();

		var multi = MapBody.GetMultiController();
		if (multi == null) { return; }

		if (table_ == null) { CreateTable(); }
		// Skips this client's own id and ids that already have a button, so a repeated OnEnable
		// never adds a duplicate row.
		foreach (var p in multi.Players.WhereOrEmpty(x => x.Key != multi.PlayerId && !kickButtons_.ContainsKey(x.Key)))
		{
			var title = $"Kick Player Id={p.Key}, MonobitId={p.Value.MonobitId}, Name={p.Value.PlayerName}";
			var button = table_.ADD_BUTTON(title, () => { Kick(p.Key); });
			kickButtons_.Add(p.Key, button);
		}

		foreach (var p in kickButtons_)
		{
			// Buttons for players who have gone stay in the table but are disabled.
			var interactable = MapBody.IsMultiHost && multi.Players.ContainsKey(p.Key) && multi.Players[p.Key].InRoom;
			p.Value.Column.interactable = interactable;
		}
	}

	protected virtual void CreateTable()
	{
		if (table_ != null) { return; }
		table_ = DebugScrollView.Create(this.transform);
		table_.ADD_BUTTON("ルームから退室", () => { AlneTec.NormerelNetwork.LeaveRoom(); });
	}

	void Kick(int playerId)
	{
		var multi = MapBody.GetMultiController();
		if (multi == null || multi.Players == null || !multi.Players.ContainsKey(playerId)) { return; }
		var player = multi.Players[playerId];
		// Finds the network player whose ID equals the game player's MonobitId; if there is no
		// match, nothing is kicked.
		var monobitPlayer = AlneTec.NormerelNetwork.playerList.FirstOrDefault(p => p.ID == player.MonobitId);
		if (monobitPlayer != null) { AlneTec.NormerelNetwork.Kick(monobitPlayer); }
	}
}
