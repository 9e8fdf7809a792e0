/// <summary>
/// Extension forms of UniqueMasterData.IsValidId.
/// </summary>
public static class UniqueMasterDataEx
{
	public static bool IsValidId( this int id ) { return UniqueMasterData.IsValidId( id ); }
	public static bool IsValidId( this string id ) { return UniqueMasterData.IsValidId( id ); }
}
