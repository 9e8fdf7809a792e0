using System.Collections;

/// <summary>
/// Character point: the conversation is the point's script; the action itself only counts and
/// solves the point.
/// </summary>
public class MapActionNpcImpl : MapActionImpl
{
    public MapActionNpcImpl( MapActionData data, MapAction owner ) : base( data, owner )
    {
    }

    public override IEnumerator Action()
    {
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();
            Solve();
        }
        yield break;
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        return "NPC";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Scenario;
    }
}
