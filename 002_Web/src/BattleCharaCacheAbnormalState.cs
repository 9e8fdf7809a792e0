/*
 * Serializable snapshot of one abnormal state on a battle character, keeping its id, option value,
 * permanent flag and time so the state can be stored and rebuilt later. One constructor copies all
 * four values from a live state. The other builds the record from master data and an explicit
 * option value.
 */
using System;
using UnityEngine;

[Serializable]
public class BattleCharaCacheAbnormalState
{
    [SerializeField]
    private string abnormalStateId_;
    [SerializeField]
    private int optionValue_;
    [SerializeField]
    private bool permanent_;
    [SerializeField]
    private SerializableDateTime time_;

    public BattleCharaCacheAbnormalState(AbnormalState state)
    {
        AbnormalStateId = state.Data.Id;
        OptionValue = state.AddedOptionValue;
        Permanent = state.Permanent;
        Time = state.Time;
    }

    /// <summary>
    /// Built from master data, this record is never permanent and never sets a time, so the Time
    /// getter fills it with the current clock on its first read.
    /// </summary>
    public BattleCharaCacheAbnormalState(AbnormalStateMasterData state, int optionValue)
    {
        AbnormalStateId = state.id_;
        OptionValue = optionValue;
        Permanent = false;
    }

    public string AbnormalStateId { get { return abnormalStateId_; } private set { abnormalStateId_ = value; } }
    public int OptionValue { get { return optionValue_; } private set { optionValue_ = value; } }
    /// <summary>
    /// 残り時間を持たない
    /// </summary>
    public bool Permanent { get { return permanent_; } private set { permanent_ = value; } }
    /// <summary>
    /// The getter creates the stored time lazily when it is missing, so a record without a time
    /// reports the moment it was first read and keeps that value afterwards.
    /// </summary>
    public DateTime Time { get { if (time_ == null) time_ = new SerializableDateTime(DateTime.Now); return time_.DateTime; } private set { time_ = new SerializableDateTime(value); } }
}
