/// <summary>
/// Basic command kinds: physical moves, projectiles, elements and five laser variants.
/// </summary>
public enum BasicCommandType
{
	Slash,
	Stab,
	Chop,
	Punch,
	Hammer,
	Claw,
	Bite,
	Tackle,
	Assassinate,
	Arrow,
	Pistol,
	Shuriken,
	Fire,
	Water,
	Leaf,
	Light,
	Dark,
	Wind,
	Sound,
	Bubble,
	Heart,
	Ice,
	LaserFire,
	LaserWater,
	LaserLeaf,
	LaserLight,
	LaserDark,
}
