/*
 * A debug page for owned items. Its table builder adds a button that grants 2000 of every entry in
 * five master data sets to LoadUserData.User. That builder is marked Conditional("FALSE"), and
 * Start is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;

public class MapDebugUserItemData : DebugPage {
	public override string Name {
		get{ return "所持アイテム"; }
	}

	void Start () {
	}

	/// <summary>
	/// Calls to this method are compiled in only when a symbol named FALSE is defined.
	/// </summary>
	[Conditional("FALSE")]
	void CreateTable(){
		DebugScrollView tableView = DebugScrollView.Create (transform);

		tableView.ADD_BUTTON("全アイテム+2000", () => {
			AddAllItem(2000);
		});
	}

	/// <summary>
	/// Each helper loads one master data set and adds num to the user's count for every id it
	/// lists. A set with no entries adds nothing.
	/// </summary>
	void AddAllItem(int num){
		AddAllMapItem (num);
		AddAllMaterial (num);
		AddAllPresentItem (num);
		AddAllWarTicket (num);
		AddLotteryCard (num);
	}

	void AddAllMaterial(int num){
		var data = MaterialMasterDataBundle.LoadAll ();
		foreach (var it in data) {
			LoadUserData.User.AddMaterial (it.id_, num);
		}
	}

	void AddAllMapItem(int num){
		var data = MapItemMasterDataBundle.Load ();
		foreach (var it in data.values_) {
			LoadUserData.User.AddMapItem (it.id_, num);
		}
	}

	void AddAllPresentItem(int num){
		var data = PresentItemMasterData.LoadAll ();
		foreach (var it in data) {
			LoadUserData.User.AddPresentItem (it.id_, num);
		}
	}

	void AddAllWarTicket(int num){
		var data = WarTicketMasterData.LoadAll ();
		foreach (var it in data) {
			LoadUserData.User.AddWarTicket (it.id_, num);
		}
	}

	void AddLotteryCard(int num){
		var data = LotteryCardMasterData.LoadAll ();
		foreach (var it in data) {
			LoadUserData.User.AddLotteryCard (it.id_, num);
		}
	}
}
