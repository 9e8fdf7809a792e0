/*
 * Describes one challenge row: its texts, category and type, a clear condition id with its target
 * value, a reward given as item type, id and count, a view condition and a begin/end date range.
 * Every field carries both the master-data and SQL attributes, and lookup by id goes through
 * ChallengeMasterDataBundle.
 */
using System;
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用


[Serializable]
public class ChallengeMasterData
{
    [MasterDataField()]
    [SQLField()]
    public int id_;

    [MasterDataField()]
    [SQLField()]
    public string title_;

    [MasterDataField()]
    [SQLField]
    public string clearConditionDescription_;
    
    [MasterDataField()]
    [SQLField()]
    public string description_;

    [MasterDataField()]
    [SQLField()]
    public ChallengeCategory category_;

    [MasterDataField()]
    [SQLField()]
    public ChallengeType type_;

    [MasterDataField()]
    [SQLField()]
    public int clearConditionId_;

    [MasterDataField()]
    [SQLField()]
    public int clearConditionValue_;

    /// <summary>
    /// The three reward fields map to SQL columns named clear_reward_type, clear_reward_id and
    /// clear_reward_num instead of their field names.
    /// </summary>
    [MasterDataField()]    
    [SQLField()]
    [SQLFieldRename("clear_reward_type")]
    public ItemType itemType_;

    [MasterDataField()]
    [SQLField()]
    [SQLFieldRename("clear_reward_id")]
    public int itemId_;
    
    [MasterDataField()]
    [SQLField()]
    [SQLFieldRename("clear_reward_num")]
    public int itemNum_;

    [MasterDataField()]
    [SQLField()]
    public int viewConditionId_;

    [MasterDataField()]
    [SQLField()]
    public SerializableDateTime beginDate_;

    [MasterDataField()]
    [SQLField()]
    public SerializableDateTime endDate_;



    public static ChallengeMasterData Load(int id)
    {
        return ChallengeMasterDataBundle.Load(id);
    }
}
