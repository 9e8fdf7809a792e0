/*
 * Builds Root-folder paths for equipment sprites and requests them through the string-keyed
 * MenuImageHolder. Item icons and item pictures share a per-item folder and differ only by an
 * "_Icon" or "_Pic" suffix. That suffix is also part of the key, so the two images of one item
 * stay under separate keys. Category icons use the category's name both as key and as the path
 * suffix.
 */
using UnityEngine;

public class MenuIconEquipItemHolder : MenuImageHolder<string>
{
    public MenuIconEquipItemHolder() : base()
    {

    }

    public MenuImageHolderData GetIconEquipment(string iconName, MenuImageLoadType typeId)
    {
        // For an icon name "Sword01" the key is "Sword01_Icon" and the path ends in
        // "Equip/Equip/Sword01/Sword01_Icon".
        string temp = iconName + "_Icon";
        string path = "UI/_Common/Textures/Icon/Equip/Equip/" + iconName + "/" + temp;

        return base.GetImage(temp, path, typeId);
    }

    public MenuImageHolderData GetIconEquipmentCategory(EquipmentCategory category, MenuImageLoadType typeId)
    {
        // Category keys never end in "_Icon" or "_Pic", so they cannot coincide with the item keys
        // built by the other two methods.
        string temp = Category2Name(category);
        string path = "UI/_Common/Textures/Icon/Equip/IconEquipItem" + temp;

        return base.GetImage(temp, path, typeId);
    }

    public MenuImageHolderData GetPicEquipment(string iconName, MenuImageLoadType typeId)
    {
        // Uses the same folder as GetIconEquipment, so "Sword01" loads
        // "Equip/Equip/Sword01/Sword01_Pic".
        string temp = iconName + "_Pic";
        string path = "UI/_Common/Textures/Icon/Equip/Equip/" + iconName + "/" + temp;

        return base.GetImage(temp, path, typeId);
    }

    protected override void LoadImage(string path, System.Action<Sprite> action)
    {
        Sprite sprite = ResourceLoader.Load<Sprite>(path, ResourceLoader.DataFolder.Root);
        action.Invoke(sprite);
    }
    protected override void LoadImageAsync(string path, System.Action<Sprite> action)
    {
        ResourceLoader.LoadAsync<Sprite>(path, action, ResourceLoader.DataFolder.Root);
    }

    /// <summary>
    /// Maps each listed category to its own name. Any value outside the switch returns an empty
    /// string, which gives an empty key and the path ".../IconEquipItem" with no suffix.
    /// </summary>
    private static string Category2Name(EquipmentCategory category)
    {
        string result = string.Empty;

        switch(category)
        {
        case EquipmentCategory.Katana:
            result = "Katana";
            break;
        case EquipmentCategory.Polearm:
            result = "Polearm";
            break;
        case EquipmentCategory.Fighting:
            result = "Fighting";
            break;
        case EquipmentCategory.Throwing:
            result = "Throwing";
            break;
        case EquipmentCategory.Ritual:
            result = "Ritual";
            break;
        case EquipmentCategory.Book:
            result = "Book";
            break;
        case EquipmentCategory.Firearm:
            result = "Firearm";
            break;
        case EquipmentCategory.HeavyCloth:
            result = "HeavyCloth";
            break;
        case EquipmentCategory.LightCloth:
            result = "LightCloth";
            break;
        case EquipmentCategory.None:
            result = "None";
            break;
        }

        return result;
    }
}
