/*
 * Asset holding the command test settings: the enemy group, up to four ally masters, which member
 * acts, and the command id and type. ActTeam is the enemy team for Aragami commands and the ally
 * team otherwise. GetCommand loads the command by id and type for the given character and also
 * passes that character's basic command.
 */
using System;
using UnityEngine;

[Serializable]
public class CommandTestParameter : ScriptableObject
{
	[SerializeField]
	public EnemyGroupMasterData enemy_;
	[SerializeField]
	public int actOrder_;
	[SerializeField]
	private CommandProperty.CommandType commandType_;
	[SerializeField]
	public string commandId_;
	[SerializeField]
	public YaorozuMasterData[] yaorozu_ = new YaorozuMasterData[4];

	public CommandProperty.CommandType CommandType { get { return commandType_; } }
	public string CommandId { get { return commandId_; } }

	public BattleInfo.Team ActTeam
	{
		get { return commandType_ == CommandProperty.CommandType.Aragami ? BattleInfo.Team.Enemy : BattleInfo.Team.Ally; }
	}

	public BattleCommandData GetCommand(BattleCharacterData yaorozu)
	{
		return BattleCommandData.Load(commandId_, commandType_, yaorozu.BasicCommand, yaorozu);
	}
}
