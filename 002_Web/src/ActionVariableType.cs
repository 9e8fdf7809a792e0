/// <summary>
/// Names three variable scopes: Local, Global and Quest.
/// </summary>
public enum ActionVariableType
{
	Local,
	Global,
	Quest,
}
