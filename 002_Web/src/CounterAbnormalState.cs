/*
 * Base for counters keyed on an abnormal state type. The option is accepted only if it names a
 * defined AbnormalType; otherwise IsValid stays false and Type keeps its default.
 */
using System;


public abstract class CounterAbnormalState<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    public CounterAbnormalState(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : base(owner, condition)
    {
        this.IsValid = Enum.IsDefined(typeof(CommandProperty.AbnormalType), option);
        if (this.IsValid)
        {
            this.Type = (CommandProperty.AbnormalType)option;
        }
    }

    protected bool IsValid { get; private set; }

    protected CommandProperty.AbnormalType Type { get; private set; }
}
