/// <summary>
/// Builds command data for assist actions from an assist action master and its command master. It
/// shares one static user status with the Void element and a hit count of 1, so no character's
/// stats are involved. The base constructor is told to skip its own additional-command loading.
/// Instead, this constructor chains NextCommand by recursively loading the additional command as
/// another assist command, unless that id names the command itself. Load returns null when either
/// master is missing, and IsSatisfy hands the condition check to AssistTransaction.
/// </summary>
public class AssistCommandData : CommandData
{
  public AssistActionMasterData AssistData { get; private set; }

  private AssistCommandData(AssistActionMasterData master, CommandMasterData commandMaster)
    : base(commandMaster, assistUserStatus_, CommandProperty.CommandType.Assist, true)
  {
    AssistData = master;

    if (UniqueMasterData.IsValidId(MasterData.AdditionalCommandId)
      && MasterData.Id != MasterData.AdditionalCommandId)
    { // 追加効果
      NextCommand = Load(master, CommandMasterData.LoadAssist(MasterData.AdditionalCommandId));
    }
  }

  /// <summary>
  /// 条件を満たしているか
  /// </summary>
  /// <param name="turn"> ターン情報 </param>
  public bool IsSatisfy<T>(TurnInfo<T> turn) where T : IBattleAvatarModel<T>
  {
    return AssistTransaction.IsSatisfy(this.AssistData, turn);
  }

  public static AssistCommandData Load(string assistActionId)
  {
    var actionMaster = AssistActionMasterData.Load(assistActionId);

    return (actionMaster == null)
      ? null
      : Load(actionMaster);
  }

  /// <summary>
  /// 生成
  /// </summary>
  /// <param name="masterData"> アシストコマンドのマスター </param>
  public static AssistCommandData Load(AssistActionMasterData masterData)
  {
    var command = CommandMasterData.LoadAssist(masterData.CommandId);
    return Load(masterData, command);
  }
 
  /// <summary>
  /// 生成
  /// </summary>
  /// <param name="action">アシストアクションマスター</param>
  /// <param name="command">コマンドマスター</param>
  private static AssistCommandData Load(AssistActionMasterData action, CommandMasterData command)
  {
    if (action == null || command == null)
    {
      return null;
    }
    return new AssistCommandData(action, command);
  }

  private static readonly ICommandUserStatus assistUserStatus_
      = new CommandNoUserStatus(Element.Void, 1);

}
