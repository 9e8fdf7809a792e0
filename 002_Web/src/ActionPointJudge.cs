/// <summary>
/// Decides whether an action point is shown, hidden or finished by checking the master's variable
/// thresholds. When the master has no valid hide variable id, the hide check is false, and when it
/// has no valid show variable id, the show check is true. A point is finished when its hide
/// condition is met, or when its variable is clear and the master allows hiding on completion.
/// Local types read the point's own variables, other types come from the game, and a null game
/// counts as not reached.
/// </summary>
public static class ActionPointJudge
{
  public static bool IsClearHideVariable( QuestGameData game, MapActionVariable mapVariable, ActionPointMasterData master)
  {
    if(VariableData.IsValidVariableId(master.HideVariableId) == false) { return false; }
    return IsClearVariable(game, mapVariable.Variables, master.HideVariableType, master.HideVariableId, master.HideAmount);
  }

  public static bool IsClearShowVariable( QuestGameData game, MapActionVariable mapVariable, ActionPointMasterData master)
  {
    if(VariableData.IsValidVariableId(master.ShowVariableId) == false) { return true; }
    return IsClearVariable(game, mapVariable.Variables, master.ShowVariableType, master.ShowVariableId, master.ShowAmount);
  }

  public static bool IsFinished( QuestGameData game, MapActionVariable mapVariable, ActionPointMasterData master)
  {
    return IsClearHideVariable(game, mapVariable, master) || (mapVariable.IsClear && master.hideActionCompleteEnable_);
  }

  static VariableData GetVariable(QuestGameData game, VariableData local, ActionVariableType type)
  {
    VariableData sharedVal=null;
    switch (type)
    {
      case ActionVariableType.Local: sharedVal=local; break;
      default: sharedVal=game==null ? null : game.GetVariable(type); break;
    }
    return sharedVal;
  }

  static bool IsClearVariable(QuestGameData game, VariableData local, ActionVariableType type, string id, int amount)
  {
    var variable = GetVariable(game, local, type);
    return variable != null && variable.IsVariableReachTo(id, amount);
  }
}
