/*
 * Map item debug page for obtained items; on purchase it fetches the current game data and stops
 * when none is loaded.
 */
using System.Collections.Generic;

/// <summary> フィールドに配置するマップアイテム系オブジェクトを表示するデバッグページ </summary>
public class MapDebugObtainedMapItem : MapDebugMapItem
{
    public override string Name
    {
        get { return "マップアイテム(獲得品)"; }
    }

    protected override void OnBuyItem(Dictionary<MapItemMasterData, int> shoppingBox)
    {
        QuestGameData data = MapBody.GetGameData();
        if (data == null)
            return;
    }
}
