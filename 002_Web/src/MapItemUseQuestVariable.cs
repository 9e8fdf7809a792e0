/*
 * Item effect that passes the item's effect string and value to the current game's quest
 * variables.
 */
using System.Collections.Generic;
public class MapItemUseQuestVariable : MapItemUseBase
{
    protected override void ExecuteImpl(MapItemData item, IEnumerable<QuestCharacterData> party)
    {
        MapBody.GetGameData().N(g => g.QuestVariable.AddValue(item.MasterData.EffectStr, item.MasterData.EffectValue, true));
    }
}
