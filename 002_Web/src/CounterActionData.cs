/*
 * Holds one aragami counter action: its master data, the command it runs, and up to two conditions
 * built from the master's condition types and option values. Construction with master data loads
 * everything at once. The master id and unique id are kept in serialized fields, and Bind rebuilds
 * the master data, command and conditions from the stored id. Each load sets the counter Available
 * again.
 */
using System;
using UnityEngine;

[Serializable]
public class CounterActionData<T> where T : IBattleAvatarModel<T>
{
  public CounterActionData(BattleAragamiAvatar<T> avatar, CounterMasterData masterData)
  {
    this.MasterData = masterData;
    this.Owner = avatar;

    // With no master data the constructor stops here. MasterId, Command and both conditions stay
    // unset, and Available stays false.
    if(this.MasterData == null)
    {
      return;
    }

    // Copies the id into the serialized field so Bind can reload the master data from it later.
    this.MasterId = this.MasterData.id_;
    this.LoadCommand();
  }

  #region プロパティ
  /// <summary>
  /// マスターデータ
  /// </summary>
  private CounterMasterData MasterData { get; set; }

  /// <summary>
  /// 対象アバター
  /// </summary>
  private BattleAragamiAvatar<T> Owner { get; set; }
  /// <summary>
  /// 条件式
  /// </summary>
  public CounterRequirement<T> Requirement { get; set; }
  /// <summary>
  /// 条件式２
  /// </summary>
  public CounterRequirement<T> AndRequirement { get; set; }
  /// <summary>
  /// ID。
  /// </summary>
  public string Id {
    get
    {
      return this.MasterData.id_;
    }
  }

  /// <summary>
  /// このカウンターが特定の勝利条件に使われるか。
  /// </summary>
  public bool IsTarget
  {
    get
    {
      return this.MasterData.isCounterTarget_;
    }
  }

  /// <summary>
  /// このカウンターが一度しかつかえないか。
  /// </summary>
  public bool IsOnce
  {
    get
    {
      return this.MasterData.onlyOnce_;
    }
  }

  /// <summary>
  /// このカウンター行動が可能か。
  /// </summary>
  public bool Available { get; set; }

  /// <summary>
  /// 対応するコマンド。
  /// </summary>
  public BattleCommandData Command { get; private set; }
  /// <summary>
  /// きれいにＳｅｒｉａｌｉｚｅするために必要だった・・・
  /// </summary>
  [SerializeField]
  private string masterId_;
  public string MasterId
  {
    get
    {
      return masterId_;
    }
    set
    {
      masterId_ = value;
    }
  }

  /// <summary>
  /// きれいにＳｅｒｉａｌｉｚｅするために必要だった・・・
  /// </summary>
  [SerializeField]
  private int uniqueId_;
  public int UniqueId
  {
    get
    {
      return uniqueId_;
    }
    set
    {
      uniqueId_ = value;
    }
  }

  #endregion プロパティ

  public void Bind()
  {
    // Reloads by the stored id. Owner must already be set, because LoadCommand reads Owner.Data.
    this.MasterData = CounterMasterData.Load(this.MasterId);
    LoadCommand();
  }

  /// <summary>
  /// コマンドの読み込み。
  /// </summary>
  private void LoadCommand()
  {
    var avatarData = Owner.Data;
    // Counter commands are always loaded as Aragami-type commands with the owner's data.
    Command = BattleCommandData<AragamiCommandData>.Load(this.MasterData.actionId_, CommandProperty.CommandType.Aragami, null, avatarData);
    Requirement = this.CreateRequirememt(this.MasterData.counterCondition0_, this.MasterData.optionValue0_);
    AndRequirement = this.CreateRequirememt(this.MasterData.counterCondition1_, this.MasterData.optionValue1_);
    // Loading resets Available to true, so calling Bind re-enables a counter that had been
    // switched off.
    Available = true;
  }

  /// <summary>
  /// カウンター行動に使う条件式の生成
  /// </summary>
  private CounterRequirement<T> CreateRequirememt(CommandProperty.CounterCondition condition, int option)
  {
    CounterRequirement<T> requirement = null;
    switch (condition)
    {
      case CommandProperty.CounterCondition.Asphyxial:
        requirement = new CounterAsphyxial<T>(Owner, condition);
        break;
      case CommandProperty.CounterCondition.Damaged:
        requirement = new CounterDamaged<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.LessHp:
        // LessHp and GreaterHp share one class that receives the condition to tell them apart. The
        // three NotExist conditions share CounterFromExist in the same way.
        requirement = new CounterConstantValue<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.GreaterHp:
        requirement = new CounterConstantValue<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.AbnormalStateSelf:
        requirement = new CounterAbnormalStateSelf<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.AbnormalStateAlly:
        requirement = new CounterAbnormalStateAlly<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.NotExistNo:
        requirement = new CounterFromExist<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.NotExistTag:
        requirement = new CounterFromExist<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.NotExistTagAll:
        requirement = new CounterFromExist<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.Random:
        requirement = new CounterRandom<T>(Owner, condition, option);
        break;
      case CommandProperty.CounterCondition.PreEmptive:
        // PreEmptive is built with the same class as Random and is told apart by the condition
        // passed in.
        requirement = new CounterRandom<T>(Owner, condition, option);
        break;
      default:
        // Any condition not listed, including None, gets the base requirement with condition None.
        requirement = new CounterRequirement<T>(Owner, CommandProperty.CounterCondition.None);
        break;
    }
    return requirement;
  }

  public override string ToString()
  {
    // Formats as the master id followed by the command data's id in parentheses.
    return StringExtensions.Formats("{0}({1})", MasterData.id_, Command.Data.Id);
  }
  

}
