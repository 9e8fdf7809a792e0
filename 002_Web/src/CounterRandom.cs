/*
 * Fires by chance: each IsExecute call compares a fresh draw from the battle's random source with
 * Option, so repeated calls can differ.
 */
using System;

public class CounterRandom<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{

    public CounterRandom(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : base(owner, condition)
    {
        Option = option;
    }

    private int Option { get; set; }

    // -------------------------------------------
    public override bool IsExecute()
    {
        return Battle.Instance.Random.Range(0, 100) < this.Option;
    }
}
