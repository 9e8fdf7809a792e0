/*
 * Holds an enemy command table: an int id and an array of actions, each pairing a turn number with
 * a command id. CommandTableUnitMasterData pairs one id with a single action.
 */
using System;


[Serializable]
public class EnemyActionData
{
    /// <summary>
    /// A turnNo_ of 0 makes validation look up commandId_ in the counter table instead of the
    /// Aragami command table.
    /// </summary>
    [MasterDataField]
    public int turnNo_;
    [MasterDataField]
    public string commandId_;
}

public class CommandTableUnitMasterData
{
    [MasterDataField]
    public int id_;
    [MasterDataField]
    public EnemyActionData action_;
}


[Serializable]
public class CommandTableMasterData
{
    [MasterDataField]
    public int id_;
    [MasterDataField]
    public EnemyActionData[] table_;

    public static CommandTableMasterData Load(int id)
    {
        return CommandTableMasterDataBundle.Load(id);
    }
}
