/*
 * Builds runtime command objects from command master data. Each command carries animation, effect,
 * abnormal-state and ability data, plus a linked chain of follow-up commands. The constructor
 * builds the whole NextCommand chain recursively. Every link shares the same basic command and
 * move list, and the first chase command after this one is cached. The generic subclass re-exposes
 * Data as its concrete command type, and its static loaders return null when the loaded data is
 * missing or of another type. Extension methods read a command's data, animation or effect and
 * tolerate a null command.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BattleCommandData
{
    /// <summary>
    /// 通常攻撃基本コマンド情報
    /// </summary>
    public BattleCommandData(
        CommandData data,
        BattleCommandData basicCommand,
        Dictionary<MoveType,MoveMotionMasterData> moveList
        )
    {
        Data = data;
        BasicCommand = basicCommand;
        // LoadBasic passes a null basic command, so the basic command's animation and effect
        // defaults are read through the OrDefault extensions, not by direct member access.
        AnimationData = CommandAnimationData.Load(
            data.MasterData,
            BasicCommand.GetAnimationDataOrDefault(),
            moveList);
        EffectData = new CommandEffectData(Data, BasicCommand.GetEffectDataOrDefault());
        AbnormalState = AbnormalStateData.Load(Data.AbnormalData);
        BattleAbility =  AbilityData.Load(Data.AbilityData) as BattleAbilityData;
        if (Data.NextCommand != null) {
            // Recursion builds the whole chain at once, so every NextCommand link is complete
            // before ChaseCommand is searched for below.
            NextCommand = new BattleCommandData(Data.NextCommand, basicCommand, moveList);
        }
        // The search starts at NextCommand, not at this command. So ChaseCommand is the first
        // chase command further down the chain, or null if there is none.
        ChaseCommand = GetChaseCommand(NextCommand);
    }

    /// <summary>
    /// 基本マスターデータ
    /// </summary>
    public CommandData Data { get; private set; }


    /// <summary>
    /// Effect登録リスト。再生前にロードすること
    /// </summary>
    public CommandEffectData EffectData { get; private set; }

    /// <summary>
    /// Anim再生リスト
    /// </summary>
    public CommandAnimationData AnimationData { get; private set; }

    /// <summary>
    /// ベースの基本コマンド情報
    /// </summary>
    public BattleCommandData BasicCommand { get; private set; }

    /// <summary>
    /// 次のコマンド情報(剣舞用)
    /// </summary>
    public BattleCommandData NextCommand { get; private set; }

    /// <summary>
    /// このコマンドの追撃情報。基本攻撃: CHASE_ATTACK_NORMAL/剣舞: CHASE_ATTACK_KENBU
    /// </summary>
    public BattleCommandData ChaseCommand { get; private set; }

    /// <summary>
    /// 状態異常情報
    /// </summary>
    public AbnormalStateData AbnormalState { get; private set; }

    /// <summary>
    /// 特性データ
    /// </summary>
    public BattleAbilityData BattleAbility { get; private set; }

    /// <summary>
    /// データを指定の型にキャストしたもの。
    /// 基本攻撃はNormalCommandData、特殊攻撃はSkillCommandData
    /// 荒御魂はAragamiCommnadData、支援キャラはAssistCommandData
    /// 無効の場合にはnullを返す。
    /// </summary>
    public T DataAs<T>() where T : CommandData
    {
        return Data as T;
    }

    public IEnumerable<BattleCommandData> GetAllCommands(bool includeChase)
    {
        // Walks this command and its NextCommand links. Without includeChase it stops at the first
        // chase command. For example, a chain normal → normal → chase yields two commands, or all
        // three when includeChase is true.
        for (var ret = this; ret != null && (includeChase || !ret.Data.IsChase); ret = ret.NextCommand) {
            yield return ret;
        }
    }

    static BattleCommandData GetChaseCommand(BattleCommandData command)
    {
        // Returns the first command in the chain whose data is marked as chase, or null if none is
        // found.
        while (command != null && !command.Data.IsChase) {
            command = command.NextCommand;
        }
        return command;
    }

    public override string ToString()
    {
        return Data.ToString();
    }

    public static BattleCommandData<AssistCommandData> LoadAssist(AssistCommandData data)
    {
        // Assist commands have no acting character, so they are built without a basic command or a
        // move list.
        return BattleCommandData<AssistCommandData>.LoadNoActorCommand(data);
    }

    public static BattleCommandData<AragamiCommandData> LoadAragami(BattleAragamiData owner, AragamiCommandData data)
    {
        return BattleCommandData<AragamiCommandData>.LoadAragamiImpl(owner, data);
    }

    /// <summary>
    /// 特殊コマンドを作成する。指定のコマンドIDがSkillでない場合はnull
    /// </summary>
    public static BattleCommandData<SkillCommandData> LoadSkill(string id, BattleCommandData basicCommand, BattleCharacterData user)
    {
        // Returns null when the loaded data is not a SkillCommandData, because the generic Load
        // casts to the requested type.
        return BattleCommandData<SkillCommandData>.Load(id, CommandProperty.CommandType.Skill, basicCommand, user);
    }

    /// <summary>
    /// 指定のタイプのコマンドを作成する。
    /// </summary>
    public static BattleCommandData Load(
        string id,
        CommandProperty.CommandType type,
        BattleCommandData basicCommand, BattleCharacterData user)
    {
        // Uses the CommandData base type, so any command type that loads successfully is accepted.
        // The result is null only when loading itself yields null.
        return BattleCommandData<CommandData>.Load(id, type, basicCommand, user);
    }

    /// <summary>
    /// 元となる通常攻撃情報
    /// </summary>
    public static BattleCommandData LoadBasic(
        CommandData data,
        Dictionary<MoveType, MoveMotionMasterData> moveMotions)
    {
        return new BattleCommandData(data, null, moveMotions);
    }

    protected static T CastWithLog<T>(CommandData data) where T : CommandData
    {
        if (data == null) {
            return null;
        }
        // The "as" cast turns data of the wrong type into null, so callers must handle null for
        // both missing and mismatched data.
        var ret = data as T;

        return ret;

    }
}

public class BattleCommandData<T> : BattleCommandData where T : CommandData
{
    public BattleCommandData(
        T data,
        BattleCommandData basicCommand,
        Dictionary<MoveType, MoveMotionMasterData> moveList) :
        base(data, basicCommand, moveList)
    { }

    /// <summary>
    /// Passes null for both the basic command and the move list. Only LoadNoActorCommand uses this
    /// constructor.
    /// </summary>
    protected BattleCommandData(T data) : base(data, null, null) { }

    /// <summary>
    /// Hides the base Data and returns it as T. Because of the "as" cast, the result is null if the
    /// stored data is not a T.
    /// </summary>
    new public T Data     { get { return base.Data as T; } }

    /// <summary>
    /// ステート参照先のキャラがいないCommandData（支援）へのCastを行う。
    /// Nullのときは無効データとしてNullを返す。
    /// </summary>
    public static BattleCommandData<T> LoadNoActorCommand(T data)
    {
        if(data == null) {
            return null;
        }
        return new BattleCommandData<T>(data);
    }

    /// <summary>
    /// ステート参照先のあるコマンドを作る。
    /// </summary>
    public static BattleCommandData<T> Load(
        string id, CommandProperty.CommandType type,
        BattleCommandData basicCommand, BattleCharacterData user)
    {
        // The user must be non-null, because both its character data and its motion pattern are
        // read here.
        var result = CastWithLog<T>(CommandData.Load(id, type, user.CharaData));
        if(result == null) {
            return null;
        }
        return new BattleCommandData<T>(result, basicCommand, user.MotionPattern.MoveMotionList);
    }

    /// <summary>
    /// キャラ依存ではない値のみでの通常攻撃Command生成
    /// </summary>
    /// <param name="id">スキルID、通常攻撃検証に使う</param>
    /// <param name="charaHitNum">キャラの出しうる最大Hit数</param>
    /// <param name="charaElement">キャラのエレメント</param>
    /// <param name="commandType">コマンドタイプ</param>
    /// <returns></returns>
    public static BattleCommandData<T> LoadNoActorCommand(string id, int charaHitNum, Element charaElement, CommandProperty.CommandType commandType)
    {
        // A null result, or one that is not a T, falls through to the overload below and returns
        // null.
        var result = CastWithLog<T>(SkillCommandData.LoadNoActorCommand(id, charaHitNum, charaElement, commandType));

        return LoadNoActorCommand(result);
    }

    public static BattleCommandData<AragamiCommandData> LoadAragamiImpl(
        BattleAragamiData owner,
        AragamiCommandData data)
    {

        // Always builds an AragamiCommandData command, whatever T is. The owner supplies the basic
        // command and move list and must not be null.
        return new BattleCommandData<AragamiCommandData>(data, owner.BasicCommand, owner.MotionPattern.MoveMotionList);
    }
}

public static class BattleCommandDataEx
{

    /// <summary>
    /// Dataを返す。nullの場合は null
    /// </summary>
    public static CommandData GetDataOrDefault(this BattleCommandData data)
    {
        return data.N(d => d.Data);
    }

    /// <summary>
    /// Dataを返す。nullの場合は null
    /// </summary>
    public static CommandAnimationData GetAnimationDataOrDefault(this BattleCommandData data)
    {
        return data.N(d => d.AnimationData);
    }

    /// <summary>
    /// Dataを返す。nullの場合は null
    /// </summary>
    public static CommandEffectData GetEffectDataOrDefault(this BattleCommandData data)
    {
        return data.N(d => d.EffectData);
    }

}
