/*
 * Wraps one assist-character master record as an ItemData, and every property forwards to the
 * record held in master_. Instances come only from Load, so any instance you hold has a record
 * behind it.
 */
using UnityEngine;

/// <summary>
/// アシストキャラクターのデータ
/// </summary>
public class AssistCharacterItemData:ItemData
{
    private readonly AssistCharacterMasterData master_;

    AssistCharacterItemData(AssistCharacterMasterData master)
    {
        master_ = master;
    }

    /// <summary>
    /// アシストキャラクターの名前
    /// </summary>
    public override string Name
    {
        get { return master_.Name; }
    }

    /// <summary>
    /// アシストキャラクターの説明文
    /// </summary>
    public override string Description
    {
        get { return master_.Description; }
    }
    
    /// <summary>
    /// レアリティ
    /// </summary>
    public override RarityValue.Type Rarity
    {
        get { return master_.Rarity; }
    }

    public int MasterId { get { return master_.Id; } }
 
    protected override void LoadIcon()
    {
        IconImpl = AssistCharacterMasterData.LoadIcon(master_.Id);
    }

    public static AssistCharacterItemData Load(int id)
    {
        AssistCharacterMasterData master = AssistCharacterMasterData.Load(id);
        // Returns null for an unknown id, so callers must check before using the result.
        if (master == null) return null;
        return new AssistCharacterItemData(master);
    }
}
