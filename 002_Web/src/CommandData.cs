using System.Collections.Generic;

/// <summary>
/// 戦闘行動のデータ
/// </summary>
public class CommandData
{
  /// <summary> 基本の戦闘行動データ </summary>
  private CommandMasterData master_;

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="master"> 基本の戦闘行動データ </param>
  /// <param name="userStatus"> 使用者の状態 </param>
  public CommandData(CommandMasterData master, ICommandUserStatus userStatus, CommandProperty.CommandType commandType, bool ignoreNextCommand = false)
  {
    // master must not be null, because the checks below read MasterData at once.
    master_ = master;
    this.UserStatus = userStatus;
    this.CommandType = commandType;

    if (UniqueMasterData.IsValidId(MasterData.AbnormalStateId))
    {
      AbnormalData = AbnormalStateMasterData.Load(MasterData.AbnormalStateId);
    }

    if (UniqueMasterData.IsValidId(MasterData.AbilityId))
    {
      this.AbilityData = AbilityMasterData.Load(MasterData.AbilityId);
    }

    // 追加効果
    if (!ignoreNextCommand
      && UniqueMasterData.IsValidId(master.AdditionalCommandId)
      && master.AdditionalCommandId != Id)
    {
      // The follow-up keeps the same user status and command type, so a skill's additional command
      // is loaded as a skill.
      NextCommand = Load(master.AdditionalCommandId, userStatus, CommandType);
    }
  }

  /// <summary> 基本の戦闘行動データ </summary>
  public CommandMasterData MasterData { get { return master_; } }
  /// <summary> ID </summary>
  public string Id { get { return master_.Id; } }
  /// <summary> 名前 </summary>
  public string Name { get { return master_.Name; } }
  /// <summary> 説明 </summary>
  public string Description { get { return master_.Description; } }
  /// <summary> 固定値 </summary>
  public int Amount { get { return master_.Amount; } }
  /// <summary>コマンドで要求されるポイント数</summary>
  public virtual int NeedPoint { get { return 0; } }
  /// <summary> 成功率 </summary>
  public float SuccessRatePercent { get { return this.master_.SuccessRatePercent; } }
  /// <summary> 対象 </summary>
  public CommandProperty.TargetType TargetType { get { return master_.TargetType; } }
  /// <summary> 効果 </summary>
  public CommandProperty.EffectType EffectType { get { return master_.EffectType; } }
  /// <summary>追撃コマンドかどうか</summary>
  public virtual bool IsChase { get { return false; } }
  /// <summary>追加コマンド</summary>
  public CommandData NextCommand { get; protected set; }
  /// <summary>攻撃回数</summary>
  public int PlayNum { get { return master_.ReplayNum + 1; } }
  /// <summary>ヒット扱いの回数</summary>
  public int HitNum { get { return master_.CalcHitNum(this.UserStatus.UserHitNum); } }
  /// <summary>攻撃属性</summary>
  public Element Element { get { return (master_.Element == default(Element)) ? UserStatus.UserElement : master_.Element; } }
  /// <summary>攻撃用か回復用か補助用か</summary>
  public CommandProperty.CommandType CommandType { get; set; }
  /// <summary>セリフの種類</summary>
  public Voice VoiceType { get { return master_.VoiceType; } }

  public AbnormalStateMasterData AbnormalData { get; private set; }

  public AbilityMasterData AbilityData { get; private set; }

  private ICommandUserStatus UserStatus { get; set; }

  /// <summary>
  /// Walks the chain from this command. With includeChase false, the walk stops at the first chase
  /// command and drops it and everything after it.
  /// </summary>
  public IEnumerable<CommandData> GetAllCommands(bool includeChase)
  {
    var ret = this;
    while (ret != null && (includeChase || !ret.IsChase))
    {
      yield return ret;
      ret = ret.NextCommand;
    }
  }

  /// <summary>
  /// Returns the first chase command in the chain, or null if there is none.
  /// </summary>
  private static CommandData GetChaseCommand(CommandData command)
  {
    while (command != null && command.IsChase == false)
    {
      command = command.NextCommand;
    }
    return command;
  }

  public override string ToString()
  {
    return StringExtensions.Formats("{0}({1})", Name, Id);
  }
  

  /// <summary>
  /// 生成
  /// </summary>
  /// <param name="id"> ID </param>
  /// <param name="type"> 攻撃用か回復用か補助用か </param>
  /// <param name="user"> 使用者 </param>
  public static CommandData Load(string id, CommandProperty.CommandType type, ACharacterData user)
  {
    return Load(id, new CommandCharaStatus(user), type);
  }

  /// <summary>
  /// 基本コマンドを生成
  /// </summary>
  /// <param name="id"> ID </param>
  /// <param name="user"> 使用者 </param>
  public static CommandData LoadBasic(string id, ACharacterData user)
  {
    return LoadBasic(id, new CommandCharaStatus(user));
  }

  /// <summary>
  /// 基本コマンドを生成
  /// </summary>
  /// <param name="id"> ID </param>
  /// <param name="userStatus"> 使用者の状態 </param>
  private static CommandData LoadBasic(string id, ICommandUserStatus userStatus)
  {
    var master = CommandMasterData.LoadBasic(id);
    if (master == null) { return null; }
    return new CommandData(master, userStatus, CommandProperty.CommandType.Basic);
  }

  /// <summary>
  /// Uses a fixed element and hit count instead of a character, and never builds a follow-up
  /// command.
  /// </summary>
  protected static CommandData LoadNoActorBasic(string id, int charaHitNum, Element charaElement)
  {
    var master = CommandMasterData.LoadBasic(id);

    return new CommandData(master, new CommandNoUserStatus(charaElement, charaHitNum), CommandProperty.CommandType.Basic, true);
  }

  /// <summary>
  /// コマンドを生成
  /// </summary>
  /// <param name="id"> ID </param>
  /// <param name="userStatus"> 使用者の状態 </param>
  /// <param name="commandType"> 攻撃用か回復用か補助用か </param>
  private static CommandData Load(string id, ICommandUserStatus userStatus, CommandProperty.CommandType commandType)
  {
    // Command types without a case, such as Assist, return null.
    CommandData ret = null;

    switch (commandType)
    {
      case CommandProperty.CommandType.Aragami:
        ret = AragamiCommandData.LoadAragami(id, userStatus);
        break;
      case CommandProperty.CommandType.Skill:
        ret = SkillCommandData.LoadSkill(id, userStatus);
        break;
      case CommandProperty.CommandType.Special:
        ret = SkillCommandData.LoadSpecial(id, userStatus);
        break;
      case CommandProperty.CommandType.Basic:
        ret = LoadBasic(id, userStatus);
        break;
      default:
        break;
    }

    return ret;
  }
}
