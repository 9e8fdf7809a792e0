using System.Collections;

/// <summary>
/// Battle point fought by the party of the standby room: the battle data is the single battle's,
/// the point is solved when the room's battle says so.
/// </summary>
public class MapActionMultiBattleImpl : MapActionBattleImpl
{
    public MapActionMultiBattleImpl( MapActionData data, MapAction owner ) : base( data, owner )
    {
    }

    public override IEnumerator Action()
    {
        AddActionCount();
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            yield return WaitForSpawnFog();
            yield return OnMultiBattle( BattleData.id_, BattleData.enemyGroupId_, null, () => Solve() );
        }
        Owner.AddRestorePoint();
    }
}
