/// <summary>
/// Treats every item type except Yaorozu and Equip as stackable.
/// </summary>
public static class ItemTypeEx
{
	public static bool IsStackItemType(this ItemType self)
	{
		return self != ItemType.Yaorozu && self != ItemType.Equip;
	}
}
