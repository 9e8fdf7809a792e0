/*
 * Wraps the array of enemy-group master records for one id as an ItemData with fixed name and
 * description text and no rarity.
 */
using UnityEngine;

public class EnemyGroupItemData : ItemData
{
    EnemyGroupItemData(EnemyGroupMasterData[] master)
    {
        Group = master;
    }

    public EnemyGroupMasterData[] Group { get; private set; }
    public override string Name
    {
        get { return "ミミック"; }
    }
    public override string Description
    {
        get { return "ミミック"; }
    }
    public override RarityValue.Type Rarity
    {
        get { return RarityValue.Type.None; }
    }
    public static EnemyGroupItemData Load(int id)
    {
        var master = EnemyGroupMasterData.LoadAll(id);
        // Unlike the other loaders there is no null check here, so whatever LoadAll returns gets
        // wrapped.
        return new EnemyGroupItemData(master);
    }
}
