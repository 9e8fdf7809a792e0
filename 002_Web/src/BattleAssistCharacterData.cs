/*
 * Battle state for an assist character: its assist commands loaded from the character's actions,
 * plus a string-to-int counter kept in a serializable dictionary so it can be cached. Restore
 * replaces the counter wholesale, falling back to an empty one when given null.
 */
using System;
using System.Linq;
using UnityEngine;

public class BattleAssistCharacterData
{
    [SerializeField]
    private CommandCount commandCounter_ = new CommandCount();

    [Serializable]
    public class CommandCount : SerializableCollections.SerializableDictionary<string, int> { }

    public BattleAssistCharacterData(AssistCharacterData chara)
    {
        CharaData = chara;
        // Each action is converted by BattleCommandData.LoadAssist, keeping the actions' order.
        AssistCommands = CharaData.Actions.Select(BattleCommandData.LoadAssist).ToArray();
    }

    public AssistCharacterData CharaData { get; private set; }

    public BattleCommandData<AssistCommandData>[] AssistCommands { get; private set; }

    public CommandCount AssistCommandCount
    {
        get { return commandCounter_; }
        private set { commandCounter_ = value; }
    }

    public void Restore(CommandCount count)
    {
        AssistCommandCount = count ?? new CommandCount();
    }
}
