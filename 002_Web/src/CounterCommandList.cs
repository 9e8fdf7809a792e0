/*
 * Stores counter commands, each with an optional copy of its target avatars, in one list per
 * counter type, and exposes one of those lists as Current. Add applies a rule per type: one entry
 * only for Asphyxial, availability and duplicate checks for Act and State, and a plain append for
 * PreEmptive. The Has* methods report whether a type has entries. SetCurrent must be called before
 * Current is read, since construction and Clear leave it null, and Current is the table's own
 * list, so later Add calls for that type show through it.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// カウンターコマンドのデータ管理用
/// </summary>
public class CounterCommandList<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// カウンターコマンド＋対象アバターのデータ
    /// </summary>
    public class CommandTarget
    {
        /// <summary>
        /// カウンターで作用するコマンドのデータ
        /// </summary>
        public BattleCommandData command_ = null;

        /// <summary>
        /// カウンターで作用する対象アバターリスト(null:効果対象自身)
        /// </summary>
        public List<BattleAvatar<T>> targets_ = null;

        /// <summary>
        /// コマンドと対象アバター結び付け
        /// </summary>
        public CommandTarget(BattleCommandData command, List<BattleAvatar<T>> targets)
        {
            // targets is stored as given, without copying; Add passes either null or a new list
            // built with ToList, so entries created there never share a list with the counter's
            // requirement.
            command_ = command;
            targets_ = targets;
        }
    }

    /// <summary>
    /// コマンドと対象アバターのデータ
    /// </summary>
    private Dictionary<CommandProperty.CounterType, List<CommandTarget>> CommandTargetTable
    { get; set; }

    /// <summary>
    /// 現在のコマンドと対象アバター
    /// </summary>
    public List<CommandTarget> Current
    { get; private set; }

    /// <summary>
    /// カウンターデータリストの初期化
    /// </summary>
    public CounterCommandList()
    {
        CommandTargetTable = new Dictionary<CommandProperty.CounterType, List<CommandTarget>>();
        // Every enum value gets its own empty list here, so indexing CommandTargetTable in
        // HasCounter, SetCurrent and Add never meets a missing key for a defined CounterType.
        foreach (CommandProperty.CounterType key in System.Enum.GetValues(typeof(CommandProperty.CounterType)))
        {
            CommandTargetTable[key] = new List<CommandTarget>();
        }

        // Current stays null until SetCurrent runs, so reading it before then gives null, not an
        // empty list.
        Current = null;
    }

    /// <summary>
    /// カウンターデータリストのクリア
    /// </summary>
    public void Clear()
    {
        // Lists are emptied in place rather than replaced, so the table keeps one list object per
        // type for its whole life; Current is also reset to null, so SetCurrent is needed again
        // after a Clear.
        foreach (var elements in CommandTargetTable.Values)
        {
            elements.Clear();
        }

        Current = null;
    }

    /// <summary>
    /// カウンターの種類ごとにデータのセットアップ
    /// </summary>
    public void SetCurrent(CommandProperty.CounterType type)
    {
        // Current is assigned the table's own list, not a copy: entries added later for this type
        // appear in it, and a reference a caller kept from Current is emptied by Clear.
        Current = CommandTargetTable[type];
    }

    /// <summary>
    /// 「アクション」と「ステート」ののカウンターを持っているか?
    /// </summary>
    public bool HasNormalCounter()
    {
        // Act and State are checked separately, and an entry in either one makes this true.
        return HasCounter(CommandProperty.CounterType.Act)
            || HasCounter(CommandProperty.CounterType.State);
    }

    /// <summary>
    /// 「窒息」カウンターを持っているか?
    /// </summary>
    public bool HasAsphxialCounter()
    {
        return HasCounter(CommandProperty.CounterType.Asphyxial);
    }

    /// <summary>
    /// 「先制」カウンターを持っているか?
    /// </summary>
    public bool HasFirstCounter()
    {
        return HasCounter(CommandProperty.CounterType.PreEmptive);
    }

    /// <summary>
    /// 対象の種類のカウンターを持っているか?
    /// </summary>
    private bool HasCounter(CommandProperty.CounterType type)
    {
        // True once Add has stored at least one entry for the type; the list itself exists from
        // construction on.
        return !CommandTargetTable[type].IsNullOrEmpty();
    }

    /// <summary>
    /// 対象の種類のカウンターを登録
    /// </summary>
    public void Add(CommandProperty.CounterType type, CounterActionData<T> counter)
    {
        //カウンターが対象を持つようであれば、対象リストをコピーして保持する
        var validTargets = counter.IsTarget ? counter.Requirement.GetTargetList().ToList() : null;

        // For any type value without a case below, nothing is stored.
        switch (type)
        {
            case CommandProperty.CounterType.Asphyxial:
                //「窒息」攻撃カウンターは一つだけ持つことが出来る。
                if (!HasAsphxialCounter())
                {
                    // Only the first Asphyxial counter is kept; later ones are dropped even if
                    // their command or targets differ, and counter.Available is neither checked
                    // nor changed on this path.
                    CommandTargetTable[type].Add(new CommandTarget(counter.Command, validTargets));
                }
                break;

            case CommandProperty.CounterType.Act:
            case CommandProperty.CounterType.State:
                // A counter whose Available is false is skipped with no change; a once-only
                // counter that was stored below reaches this point with Available false on its
                // next Add.
                if (counter.Available)
                {
                    //「アクション」対象や「ステート」対象が重複しないようにする
                    var targetCountarList = CommandTargetTable[type];
                    // The duplicate check compares target lists element by element, so a
                    // matching command Id with the same targets in the same order, or with both
                    // lists null, counts as a duplicate.
                    if (targetCountarList.Find(data => data.command_.Data.Id == counter.Command.Data.Id
                        && (data.targets_ == validTargets
                            || (data.targets_ != null && validTargets != null && data.targets_.SequenceEqual(validTargets)))) == null)
                    {
                        // Example: an Act counter with command Id X and targets [A, B] is stored;
                        // a second Add with Id X and [A, B] is dropped, while Id X with [B, A] is
                        // stored as a separate entry.
                        targetCountarList.Add(new CommandTarget(counter.Command, validTargets));
                        // Available is only updated when an entry is actually stored, so a
                        // once-only counter rejected as a duplicate stays available.
                        counter.Available = !counter.IsOnce; //一度限りタイプのものであれば次Turnは利用できない
                    }
                }
                break;

            case CommandProperty.CounterType.PreEmptive:
                //「先制」。
                CommandTargetTable[type].Add(new CommandTarget(counter.Command, validTargets));
                // PreEmptive entries are appended without availability or duplicate checks, so the
                // same counter added twice gives two entries.
                break;
        }
    }
}
