/*
 * Holds one counter row: two condition and option value pairs, a counter-target flag, a once-only
 * flag and an action id. CounterMasterDataBundle requires the action id to resolve as an Aragami
 * command.
 */
using System;


[Serializable]
public class CounterMasterData
{
    [MasterDataField] public string id_;
    [MasterDataField] public CommandProperty.CounterCondition counterCondition0_;
    /// <summary>
    /// The two option values are the only fields marked ManualConvert = true.
    /// </summary>
    [MasterDataField(ManualConvert = true)] public int optionValue0_;
    [MasterDataField] public CommandProperty.CounterCondition counterCondition1_;
    [MasterDataField(ManualConvert = true)] public int optionValue1_;
    [MasterDataField] public bool isCounterTarget_;
    [MasterDataField] public bool onlyOnce_;
    [MasterDataField] public string actionId_;

    public static CounterMasterData Load(string id)
    {
        return CounterMasterDataBundle.Load(id);
    }
}
