/*
 * Debug shop page offering every map item master record, labelled id-name, e.g. id 12 shows as
 * "12-" followed by its name. Buying adds each chosen count to the current game data, or does
 * nothing when there is none.
 */
using System.Collections.Generic;

public class MapDebugMapItem : DebugShoppingView<MapItemMasterData>
{
	public override string Name => "マップアイテム";

	protected override IEnumerable<MapItemMasterData> GetShoppingItems()
	{
		return MapItemMasterDataBundle.Load().values_;
	}

	protected override string GetItemName(MapItemMasterData item)
	{
		return "{0}-{1}".Formats(item.id_, item.Name);
	}

	protected override void OnBuyItem(Dictionary<MapItemMasterData, int> shoppingBox)
	{
		QuestGameData game = MapBody.GetGameData();
		if (game == null)
			return;
		foreach (var pair in shoppingBox)
		{
			game.AddItem(ItemType.MapItem, pair.Key.id_, pair.Value);
		}
	}
	
	protected override void OnTextClick(MapItemMasterData item)
	{
		
	}
}
