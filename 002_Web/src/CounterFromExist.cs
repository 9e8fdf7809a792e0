/*
 * Checks allies on the owner's team by alignment order or tag number, matched against Option. The
 * queries are lazy and are evaluated anew each time IsExecute or GetTargetList enumerates them, so
 * they reflect the conditions at that moment.
 */
using System.Collections.Generic;
using System.Linq;

public class CounterFromExist<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    public CounterFromExist(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : base(owner, condition)
    {
        Option = option;
    }

    private int Option { get; set; }

    // -------------------------------------------
    public override bool IsExecute()
    {
        switch (this.Condition)
        {
			case CommandProperty.CounterCondition.NotExistNo:
				// Fires when some ally with this alignment order is dead or asphyxial.
				return this.GetDeadAlliesWithOrder().Any();

			case CommandProperty.CounterCondition.NotExistTag:
				return this.GetDeadAlliesWithTag().Any();

			case CommandProperty.CounterCondition.NotExistTagAll:
				// Fires when no living ally has this tag, including when the team has no living
				// allies at all.
				return	this.GetAliveAlliesWithTag().IsNullOrEmpty();
        }
        return false;
    }

    // -------------------------------------------
	// 死亡している (鬼道が) いずれか
    private IEnumerable<BattleAvatar<T>> GetDeadAlliesWithOrder()
    {
        // Draws from all allies, not just living ones, because dead or asphyxial members are the
        // ones sought.
        return Owner.ruler_.Members.GetIAllies(Owner.Team)
            .Where(p => p.Data.AlignmentOrder == this.Option
                && (p.Condition == BattleCharacterProperty.Condition.Death || p.Condition == BattleCharacterProperty.Condition.Asphyxial));
    }

	// 生きている (鬼道が) いずれか
	private	IEnumerable<BattleAvatar<T>>	GetAliveAlliesWithTag()
	{
        return Owner.ruler_.Members.GetIAliveAllies(Owner.Team)
            .Where(p => p.Data.TagNumber == this.Option);
	}

	// 死亡している (鬼道が) いずれか
	private IEnumerable<BattleAvatar<T>> GetDeadAlliesWithTag()
    {
        return Owner.ruler_.Members.GetIAllies(Owner.Team)
            .Where(p => p.Data.TagNumber == this.Option
                && (p.Condition == BattleCharacterProperty.Condition.Death || p.Condition == BattleCharacterProperty.Condition.Asphyxial));
    }

    // -------------------------------------------
    public override IEnumerable<BattleAvatar<T>> GetTargetList()
    {
        switch (this.Condition)
        {
            case CommandProperty.CounterCondition.NotExistNo:
                return this.GetDeadAlliesWithOrder();
        }

        // Only NotExistNo supplies targets; the tag conditions fire with an empty list.
        return Enumerable.Empty<BattleAvatar<T>>();
    }
}
