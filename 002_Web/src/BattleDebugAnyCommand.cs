/// <summary>
/// Debug page that adds no members of its own to DebugPage.
/// </summary>
public class BattleDebugAnyCommand : DebugPage
{
}
