/// <summary>
/// Lua-file-only action that never saves restore points or playing caches.
/// </summary>
public class TutorialBattleMapAction : MapAction
{
    public TutorialBattleMapAction(string luaFileName)
        : base(luaFileName)
    {

    }

    public override bool EnableSaveRestorePoint { get { return false; } }
}
