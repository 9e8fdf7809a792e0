/// <summary>
/// Equipment categories. None is 0 and means none.
/// </summary>
public enum EquipmentCategory
{
	None,          // なし
	Katana,        // 刀剣
	Polearm,       // 槍刃
	Fighting,      // 格闘
	Throwing,      // 投擲
	Ritual,        // 祓具
	Book,          // 書物
	Firearm,       // 射撃
	HeavyCloth,    // 重衣
	LightCloth,    // 軽衣
}
