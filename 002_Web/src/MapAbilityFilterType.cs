/// <summary>
/// These numbers do not match MapActionGatheringType, so convert by name, not by value.
/// </summary>
public enum MapAbilityFilterType
{
	None		= 0,
	FieldWork 	= 1,	// 捕獲能力持ち限定.
	Mining		= 2,	// 採掘.
	Fishing		= 3,	// 釣り.
	Catching	= 4,	// 虫取り.
	HoleDig		= 5,	// 穴掘り.
	Fee			= 6,	// 料金所.
	Blacksmith	= 7,	// 武器屋.
	Treasure	= 8,	// 謎の宝箱.
	MultiTreasureZenny	= 9,	// 集合宝箱
}
