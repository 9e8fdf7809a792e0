/// <summary>
/// Paths a bullet can follow, from direct and parabolic to wave and meteor.
/// </summary>
public enum BulletMoveType
{
	BasicMove,
	Direct,
	SmallParabola,
	BigParabola,
	SmallWave,
	BigWave,
	NoMove,
	Center,
	Meteor,
	RandomSmallParabora,
	RandomBigParabora,
}
