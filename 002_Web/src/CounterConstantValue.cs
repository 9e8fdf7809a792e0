/// <summary>
/// Fires on an HP threshold in which Option is a percentage of MaxHp. For example, MaxHp 1000 and
/// Option 25 give 250, so LessHp fires at Hp 250 or below and GreaterHp at 250 or above. Integer
/// division truncates the threshold, and any other condition never fires.
/// </summary>
public class CounterConstantValue<T> : CounterRequirement<T> where T : IBattleAvatarModel<T>
{
    public CounterConstantValue(BattleAragamiAvatar<T> owner, CommandProperty.CounterCondition condition, int option) : base(owner, condition)
    {
        Option = option;
    }

    private int Option { get; set; }

    public override bool IsExecute()
    {
        bool val = false;

        switch (this.Condition)
        {
            case CommandProperty.CounterCondition.LessHp:
                {
                    val = this.IsLessHp();
                }
                break;
            case CommandProperty.CounterCondition.GreaterHp:
                {
                    val = this.IsGreaterHp();
                }
                break;
        }

        return val;
    }

    // -------------------------------------------
    private bool IsLessHp()
    {
        int requireHp = Owner.MaxHp * Option / 100;

        return Owner.Hp <= requireHp;
    }

    // -------------------------------------------
    private bool IsGreaterHp()
    {
        int requireHp = Owner.MaxHp * Option / 100;

        return Owner.Hp >= requireHp;
    }
}
