/*
 * Splits a command-table master's rows into counter actions and per-turn command lists for one
 * aragami avatar. Rows with turn number 0 become counter actions, and rows with turn numbers
 * 1..MaxTurn are stored at index turnNo-1. The current turn index is kept in the avatar's data,
 * not in this object. TurnCommand reads that shared index and AddTurn advances it, wrapping around
 * the table length.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// アラガミのコマンドテーブル
/// </summary>
public class AragamiCommandTable<T> where T : IBattleAvatarModel<T>
{
  public class CommandList : List<BattleCommandData<AragamiCommandData>> {}

  #region プロパティ

  /// <summary>
  /// 対象アバター
  /// </summary>
  private BattleAragamiAvatar<T> Owner { get; set; }

  /// <summary>
  /// ID
  /// </summary>
  public int Id { get; private set; }

  /// <summary>
  /// カウンターアクション
  /// </summary>
  public List<CounterActionData<T>> CounterAction { get; private set; }

  /// <summary>
  /// 現在のターンのコマンド
  /// </summary>
  public List<BattleCommandData<AragamiCommandData>> TurnCommand
  {
    get
    {
      if (IEnumerableEx.IsNullOrEmpty(CommandTable))
      {
        return null;
      }

      // Indexes by the avatar's stored turn number, which the TurnNo setter keeps within
      // 0..Length-1.
      return CommandTable[this.TurnNo];
    }
  }

  private int TurnNo
  {
    get { return this.Owner.Data.TurnNo; }
    // Wraps modulo the table length, and Mathf.Max(1, ...) keeps an empty table from causing a
    // modulo by zero. Example: with 3 turns, AddTurn from 2 gives 3 % 3 = 0, back to the first
    // turn.
    set { this.Owner.Data.TurnNo = value % Mathf.Max(1, CommandTable.Length); }
  }

  private CommandList[] CommandTable { get; set; }


  #endregion プロパティ

  /// <summary>
  /// コンストラクタ
  /// </summary>
  /// <param name="master"> コマンドテーブル </param>
  /// <param name="avatar"> 対象アバター </param>
  public AragamiCommandTable(AragamiCommandTableMaster master, BattleAragamiAvatar<T> avatar)
  {
    this.Owner = avatar;
    this.Id = master.Id;

    this.CounterAction = new List<CounterActionData<T>>();
    // Turn number 0 marks counter rows; they go to CounterAction and never into the turn table.
    var couterList = master.MasterData.table_.Where(param => param.turnNo_ == 0).ToList();
    foreach (var couter in couterList)
    {
      var counterData = new CounterActionData<T>(avatar, CounterMasterData.Load(couter.commandId_));
      this.CounterAction.Add(counterData);
    }

    // Sized by the highest turn number in the master, so every row with turnNo_ of 1 or more has a
    // slot. Each slot starts as an empty list, so a turn without rows yields an empty list rather
    // than null.
    CommandTable = new CommandList[master.MaxTurn];
    for (int index = 0; index < CommandTable.Length; ++index)
    {
      CommandTable[index] = new CommandList();
    }

    var commandList = master.MasterData.table_.Where(param => param.turnNo_ != 0).ToList();
    foreach (var command in commandList)
    {
      var avatarData = avatar.Data;
      // Master turn numbers are 1-based: turnNo_ 1 lands at index 0.
      int turnIndex = command.turnNo_ - 1;
      CommandTable[turnIndex].Add(BattleCommandData.LoadAragami(Owner.Data, AragamiCommandData.LoadAragami(command.commandId_, avatarData.AragamiData)));
    }
  }

  /// <summary>
  /// コマンドテーブル
  /// </summary>
  public IEnumerable<List<BattleCommandData<AragamiCommandData>>> ICommandTable { get { return this.CommandTable; } }

  /// <summary>
  /// ターンを変える
  /// </summary>
  public void AddTurn() { this.TurnNo++; }
}
