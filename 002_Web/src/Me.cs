/// <summary>
/// Enum of nine named entries, numbered zero to eight in order.
/// </summary>
public enum Me
{
	MBattledefeat = 0,
	MBattlefanfare = 1,
	MClearfanfare = 2,
	MGameover = 3,
	MPinch = 4,
	MStay = 5,
	MTreasureget = 6,
	MYaoyorozuget = 7,
	MYaoyorozugetrare = 8
}
