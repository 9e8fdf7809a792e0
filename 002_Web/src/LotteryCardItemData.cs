/*
 * Wraps a lottery-card master record as an ItemData, taking name, description and rarity from the
 * record. The icon sprite is loaded by the record's icon name on first access. Load returns null
 * when no record exists for the id.
 */
using UnityEngine;


public class LotteryCardItemData : ItemData
{
    private LotteryCardMasterData master_;

    LotteryCardItemData(LotteryCardMasterData master)
    {
        master_ = master;
    }
    public LotteryCardMasterData MasterData { get { return master_; } }

    public override string Name
    {
        get { return master_.name_; }
    }
    public override string Description
    {
        get { return master_.description_; }
    }
    public override RarityValue.Type Rarity
    {
        get { return master_.rarity_; }
    }
    protected override void LoadIcon()
    {
        IconImpl = ItemIconUtility.LoadItemSprite(master_.iconName_);
    }

    public static LotteryCardItemData Load(int id)
    {
        var master = LotteryCardMasterData.Load(id);
        if (master == null) return null;
        return new LotteryCardItemData(master);
    }
}
