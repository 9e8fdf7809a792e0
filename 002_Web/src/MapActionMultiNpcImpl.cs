/// <summary>
/// Character point talked to by the party of the standby room.
/// </summary>
public class MapActionMultiNpcImpl : MapActionNpcImpl
{
    public MapActionMultiNpcImpl( MapActionData data, MapAction owner ) : base( data, owner )
    {
    }
}
