/*
 * Declares two internal wrappers, one around a Toggle that carries a list of command data and one
 * around a GameObject with a Setup entry point, plus an empty DebugPage subclass.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Stores;
using UnityEngine.Serialization;


class DebugEnemyCommandTableColumn : ActivatableObject<Toggle>
{
	public DebugEnemyCommandTableColumn(Toggle tgl) : base(tgl)
	{
	}

	public List<BattleCommandData<AragamiCommandData>> Cmd { get; set; }
}

class DebugEnemyCommandTable : ActivatableGameObject
{
	public DebugEnemyCommandTable(GameObject table) : base(table)
	{
	}

	/// <summary>
	/// onValueOn receives a command table together with a command list of the same type a column's
	/// Cmd holds.
	/// </summary>
	public void Setup(AragamiCommandTable<BattleAvatarModel> table, ToggleGroup toggleGroup, System.Action<AragamiCommandTable<BattleAvatarModel>, List<BattleCommandData<AragamiCommandData>>> onValueOn)
	{
	}
}

public class DebugBattleEnemyCommandTable : DebugPage
{
}
