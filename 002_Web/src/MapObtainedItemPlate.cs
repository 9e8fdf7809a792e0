/*
 * Plate showing one dropped item: a valid converted item is shown in its place, and the count is
 * blanked for item types that do not stack.
 */
using UnityEngine;

public class MapObtainedItemPlate : ItemListIconPlate
{
    public MapObtainedItemPlate(GameObject instance) : base(instance) { }

    public void Setup(DropItemData item)
    {
        Setup(item, item.Num);
    }

    public void Setup(DropItemData item, int num)
    {
        if (!Web.ItemInfoEx.IsNullOrInvalid(item.ConvertItem))
        {
            var convItem = item.ConvertItem.ToItemData();
            // A converted item shows its own item_num and ignores the num argument.
            Setup(item.ConvertItem.ItemType, convItem.Icon, item.ConvertItem.item_num);
        }
        else
        {
            Setup(item.Type, item.Icon, num);
        }
    }

    private void Setup(ItemType type, Sprite icon, int num)
    {
        Setup(icon, num, null);
        if (!type.IsStackItemType())
        {
            CountText.text = string.Empty;
        }
    }
}
