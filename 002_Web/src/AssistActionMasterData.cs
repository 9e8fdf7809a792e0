/*
 * Holds one assist action row: the target type it watches, a transition and comparison type with a
 * condition value, a rate percent, a count limit, a priority and the assist command id it uses.
 * Rows are fetched by id through AssistActionMasterDataBundle. That bundle also checks the
 * condition value, the target and transition pairing, and that CommandId resolves in the assist
 * command table.
 */
using UnityEngine;
using System;


[Serializable]
public class AssistActionMasterData
{
    [SerializeField] [MasterDataField] private string id_;
    [SerializeField] [MasterDataField] private AssistTarget.TargetType targetType_;
    [SerializeField] [MasterDataField] private AssistTransaction.TransactionType transitionType_;
    [SerializeField] [MasterDataField] private AssistComparison.ComparisonType comparisonType_;
    /// <summary>
    /// When ComparisonType is Mod0 the bundle rejects 0 here, and its failure message reports a
    /// division by zero.
    /// </summary>
    [SerializeField] [MasterDataField] private int conditionValue_;
    [SerializeField] [MasterDataField] private int ratePercent_;
    [SerializeField] [MasterDataField] private int countLimit_;
    [SerializeField] [MasterDataField] private int priority_;
    [SerializeField] [MasterDataField] private string commandId_;
    [SerializeField] [MasterDataField] private string description_;

    public string Id { get { return id_; } }



    public AssistTarget.TargetType TargetType { get { return targetType_; } }

    public AssistTransaction.TransactionType TransitionType { get { return transitionType_; } }

    public AssistComparison.ComparisonType ComparisonType { get { return comparisonType_; } }



    //! Comparison::HPなどの値
    public int ConditionValue { get { return conditionValue_; } }



    public int RatePercent { get { return ratePercent_; } }



    public int CountLimit { get { return countLimit_; } }



    //! 優先順.
    public int Priority { get { return priority_; } }



    public string CommandId { get { return commandId_; } }

    public string Description { get { return description_; } }

    /// <summary>
    /// Returns null without loading anything when UniqueMasterData.IsValidId rejects the id.
    /// </summary>
    public static AssistActionMasterData Load(string id)
    {
        return AssistActionMasterDataBundle.Load(id);
    }
}
