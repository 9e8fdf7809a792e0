/*
 * Two comparers for map action enums test equality directly and hash each value as its integer.
 */
using NorneRel;


public class MapActionGatheringTypeEqualityComparer : EnumIntEqualityComparer<MapActionGatheringTypeEqualityComparer, MapActionGatheringType>
{
	public override bool Equals( MapActionGatheringType x, MapActionGatheringType y )
	{
		return x == y;
	}

	public override int GetHashCode( MapActionGatheringType obj )
	{
		// Equal enum values give equal integers, so the hash stays consistent with Equals.
		return ( int )obj;
	}
}

public class MapActionQuizTypeEqualityComparer : EnumIntEqualityComparer<MapActionQuizTypeEqualityComparer, MapActionQuizType>
{
	public override bool Equals( MapActionQuizType x, MapActionQuizType y )
	{
		return x == y;
	}

	public override int GetHashCode( MapActionQuizType obj )
	{
		return (int)obj;
	}
}
