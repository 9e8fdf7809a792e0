/*
 * Routes a command to its targeting logic. The command's TargetType picks a BattleTargetAI that
 * shapes the selection (self, single or entire), and its EffectType picks a BattleCommandTargetAI
 * that ranks the candidates; that ranker is handed to the BattleTargetAI's GetTarget. GetTargets
 * picks the lookup by the user's team: Ally users read the Yaorozu effect table, while others read
 * the Aragami table first and fall back to the Yaorozu one. All tables are built once in the
 * constructor and only read after that.
 */
using System.Collections.Generic;

/// <summary>
/// 各種TargetAIをまとめて持ち、管理しているクラス
/// コマンドの効果からターゲットを取得する
/// </summary>
public class BattleTargetAIHolder<T> where T : IBattleAvatarModel<T>
{
    /// <summary>
    /// The field initializers create empty dictionaries that the constructor immediately replaces
    /// with the results of the Create methods.
    /// </summary>
    private Dictionary<CommandProperty.TargetType, BattleTargetAI<T>> targetTypeTable_ = new Dictionary<CommandProperty.TargetType, BattleTargetAI<T>>();
    private Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>> yaorozuEffectTypeTarget_ = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>>();
    private Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>> aragamiEffectTypeTarget_ = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>>();
    /// <summary>
    /// Fallback ranker for effect types missing from both tables; it makes every avatar
    /// untargetable.
    /// </summary>
    private BattleCommandTargetAI<T> effectTypeNoTarget_ = new BattleCommandTargetAINone<T>();
    
    /// <summary>
    /// The Create methods are virtual and called from this constructor, so an override in a derived
    /// class runs before that class's constructor body and must not depend on state set there.
    /// </summary>
    public BattleTargetAIHolder()
    {
        targetTypeTable_ = CreateTargetTypeTable();
        yaorozuEffectTypeTarget_ = CreateYaorozuEffectTypeTable();
        aragamiEffectTypeTarget_ = CreateAragamiEffectTypeTable();
    }

    /// <summary>
    /// ターゲットのタイプに対するAIのテーブルを作る
    /// </summary>
    protected virtual Dictionary<CommandProperty.TargetType, BattleTargetAI<T>> CreateTargetTypeTable()
    {
        // RandomAlly, RandomEnemy and the Tag and PrevHit variants reuse the Single and Entire
        // AIs, and AlignmentOrderFix is handled as Entire. Each entry gets its own instance.
        return new Dictionary<CommandProperty.TargetType, BattleTargetAI<T>>()
        {
            {CommandProperty.TargetType.Self            , new BattleTargetAISelf<T>()},
            {CommandProperty.TargetType.SingleAlly      , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.RandomAlly      , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.EntireAlly      , new BattleTargetAIEntire<T>()},
            {CommandProperty.TargetType.SingleEnemy     , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.RandomEnemy     , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.EntireEnemy     , new BattleTargetAIEntire<T>()},
            {CommandProperty.TargetType.SingleTag       , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.EntireTag       , new BattleTargetAIEntire<T>()},
            {CommandProperty.TargetType.SinglePrevHit   , new BattleTargetAISingle<T>()},
            {CommandProperty.TargetType.EntirePrevHit   , new BattleTargetAIEntire<T>()},
            {CommandProperty.TargetType.AlignmentOrderFix, new BattleTargetAIEntire<T>()},
        };
    }

    /// <summary>
    /// 効果対象のテーブルを作る
    /// </summary>
    protected virtual Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>> CreateYaorozuEffectTypeTable()
    {
        var result = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>>();

        // One instance serves all five attack-style effect types. The ranker classes shown keep no
        // fields, so sharing an instance carries no per-command state.
        var attackHp = new BattleCommandTargetAIAttackHp<T>();
        result[CommandProperty.EffectType.EffectOnly ] = attackHp;
        result[CommandProperty.EffectType.ReplaceHp  ] = attackHp;
        result[CommandProperty.EffectType.AttackRate ] = attackHp;
        result[CommandProperty.EffectType.AttackFixed] = attackHp;
        result[CommandProperty.EffectType.Attack     ] = attackHp;
        
        var healHp = new BattleCommandTargetAIHealHp<T>();
        result[CommandProperty.EffectType.HealRely] = healHp;
        result[CommandProperty.EffectType.Heal    ] = healHp;
        
        result[CommandProperty.EffectType.HealSp        ] = new BattleCommandTargetAIHealSp<T>();
        result[CommandProperty.EffectType.HealCondition ] = new BattleCommandTargetAIHealCondition<T>();
        result[CommandProperty.EffectType.EraseCondition] = new BattleCommandTargetAIEraseCondition<T>();
        result[CommandProperty.EffectType.ShieldBreak   ] = new BattleCommandTargetAIShildBreak<T>();
        // Ally-side condition attacks use their own ranking, not the enemy-side one (hate then
        // random order).
        result[CommandProperty.EffectType.AttackCondition] = new BattleCommandTargetAIAttackCondition<T>();
        // Revive replaces the base check with IsDead, so living avatars are never its candidates.
        result[CommandProperty.EffectType.Revive        ] = new BattleCommandTargetAIRevive<T>();
        
        return result;
    }

    /// <summary>
    /// 効果対象のテーブルを作る
    /// </summary>
    protected virtual Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>> CreateAragamiEffectTypeTable()
    {
        var result = new Dictionary<CommandProperty.EffectType, BattleCommandTargetAI<T>>();
        
        // Aragami attacks, AttackSp included, rank by Hate in random tie order; the Aragami
        // AttackCondition ranker applies the condition filters first.
        var attackHp = new BattleCommandTargetAIAragamiAttackHp<T>();
        result[CommandProperty.EffectType.AttackSp   ] = attackHp;
        result[CommandProperty.EffectType.ReplaceHp  ] = attackHp;
        result[CommandProperty.EffectType.AttackFixed] = attackHp;
        result[CommandProperty.EffectType.Attack     ] = attackHp;
        result[CommandProperty.EffectType.AttackCondition] = new BattleCommandTargetAIAragamiAttackCondition<T>();

        // Terminate, ChangeCommandTable and Escape get a ranker that passes every avatar through
        // unranked.
        var noTarget = new BattleCommandTargetAINoFilter<T>();
        result[CommandProperty.EffectType.Terminate       ] = noTarget;
        result[CommandProperty.EffectType.ChangeCommandTable] = noTarget;
        result[CommandProperty.EffectType.Escape          ] = noTarget;
        
        return result;
    }

    /// <summary>
    /// ターゲットTypeからAIを取得する
    /// </summary>
    private BattleTargetAI<T> GetTargetAI(CommandProperty.TargetType type)
    {
        // An unknown TargetType falls back to the Self AI, so the Self entry has to stay in the
        // table or the indexer throws KeyNotFoundException.
        if (targetTypeTable_.ContainsKey(type))
        {
            return targetTypeTable_[type];
        }
        return targetTypeTable_[CommandProperty.TargetType.Self];
    }
    
    /// <summary>
    /// 効果対象タイプからAIを取得する
    /// </summary>
    private BattleCommandTargetAI<T> GetCommandTargetAI(CommandProperty.EffectType type)
    {
        if (yaorozuEffectTypeTarget_.ContainsKey(type))
        {
            return yaorozuEffectTypeTarget_[type];
        }
        // Effect types with no Yaorozu entry get the None ranker, which yields no candidates.
        return effectTypeNoTarget_;
    }
    
    /// <summary>
    /// 効果対象タイプからAIを取得する
    /// </summary>
    private BattleCommandTargetAI<T> GetAragamiTargetAI(CommandProperty.EffectType type)
    {
        if (aragamiEffectTypeTarget_.ContainsKey(type))
        {
            return aragamiEffectTypeTarget_[type];
        }
        // Effect types missing from the Aragami table use the Yaorozu ranker; e.g. an Aragami Heal
        // gets BattleCommandTargetAIHealHp and EffectOnly gets BattleCommandTargetAIAttackHp. Only
        // types absent from both tables end at the None ranker.
        return GetCommandTargetAI(type);
    }

    /// <summary>
    /// プレイヤー側がターゲットとなるアバターを取得する
    /// </summary>
    public IEnumerable<BattleAvatar<T>> GetTargetFromForYaorozu(
        BattleAvatar<T> user,
        CommandData command,
        IEnumerable<BattleAvatar<T>> allies,
        BattleAvatar<T> allyTarget,
        IEnumerable<BattleAvatar<T>> enemies,
        BattleAvatar<T> enemyTarget,
        IEnumerable<BattleAvatar<T>> historyTargetList
        )
    {
        // TargetType decides the shape of the targeting and EffectType the ranking. GetTarget
        // receives the ranker together with both sides' lists, the current ally and enemy targets,
        // and the target history.
        var targetAI = GetTargetAI(command.TargetType);
        var avatarAI = GetCommandTargetAI(command.EffectType);
        return targetAI.GetTarget(
            user, command, avatarAI, 
            allies, allyTarget, enemies, enemyTarget,
            historyTargetList);
    }
    /// <summary>
    /// Works like the Yaorozu variant, except that the ranker lookup tries the Aragami table first
    /// and null is passed for both current targets.
    /// </summary>
    public IEnumerable<BattleAvatar<T>> GetTargetFromForAragami(
        BattleAvatar<T> user,
        CommandData command,
        IEnumerable<BattleAvatar<T>> allies,
        IEnumerable<BattleAvatar<T>> enemies,
        IEnumerable<BattleAvatar<T>> historyTargetList
        )
    {
        var targetAI = GetTargetAI(command.TargetType);
        var avatarAI = GetAragamiTargetAI(command.EffectType);
        return targetAI.GetTarget(
            user, command, avatarAI, 
            allies, null, enemies, null,
            historyTargetList);
    }
    
    /// <summary>
    /// 敵側がターゲットとなるアバターを取得する
    /// </summary>
    public IEnumerable<BattleAvatar<T>> GetTargetForAragami(
        BattleRuler<T> ruler,
        BattleAvatar<T> user,
        CommandData command,
        IEnumerable<BattleAvatar<T>> historyTargetList
        )
    {
        // The lists are taken relative to the Enemy team, so the allies here are the Aragami side
        // and the enemies are the player side.
        BattleInfo.Team team = BattleInfo.Team.Enemy;
        return GetTargetFromForAragami(user, command, 
            ruler.Members.GetIAllies(team), ruler.Members.GetIEnemies(team), historyTargetList);
    }
    
    /// <summary>
    /// プレイヤー側がターゲットとなるアバターを取得する
    /// </summary>
    public IEnumerable<BattleAvatar<T>> GetTargetForYaorozu(
        BattleRuler<T> ruler,
        BattleAvatar<T> user,
        CommandData command,
        IEnumerable<BattleAvatar<T>> historyTargetList
        )
    {
        // The player side also supplies the members' current ally and enemy targets from
        // ruler.Members.
        BattleInfo.Team team = BattleInfo.Team.Ally;
        return GetTargetFromForYaorozu(user, command, 
            ruler.Members.GetIAllies(team), ruler.Members.GetTargetAlly(team), 
            ruler.Members.GetIEnemies(team), ruler.Members.GetTargetEnemy(team),
            historyTargetList);
    }
    
    /// <summary>
    /// ターゲットとなるアバターを取得する
    /// </summary>
    public IEnumerable<BattleAvatar<T>> GetTargets(
        BattleRuler<T> ruler,
        BattleAvatar<T> user,
        CommandData command,
        IEnumerable<BattleAvatar<T>> historyTargetList
    )
    {
        // Any team other than Ally, not just Enemy, takes the Aragami path.
        return user.Team == BattleInfo.Team.Ally
            ? GetTargetForYaorozu( ruler, user, command, historyTargetList)
            : GetTargetForAragami( ruler, user, command, historyTargetList);
    }
}
