/*
 * Builds Root-folder sprite paths for item, status, element and grace icons and requests them
 * through the string-keyed MenuImageHolder. Every method uses the bare icon name as the key, and
 * only the folder in the path differs. The same name requested through two different methods
 * therefore uses one key even though the paths differ.
 */
using UnityEngine;

public class MenuIconItemHolder : MenuImageHolder<string>
{
    public MenuIconItemHolder() : base()
    {

    }

    public MenuImageHolderData GetIconMaterial(string iconName, MenuImageLoadType typeId)
    {
        // The icon name is used directly as the file name inside the Material folder.
        string path = "UI/_Common/Textures/Icon/Material/" + iconName;
        return base.GetImage(iconName, path, typeId);
    }

    public MenuImageHolderData GetIconConsumableItem(string iconName, MenuImageLoadType typeId)
    {
        // Consumable icons get an "IconItem" prefix, so "Potion" loads
        // ".../Icon/Item/IconItemPotion".
        string path = "UI/_Common/Textures/Icon/Item/IconItem" + iconName;
        return base.GetImage(iconName, path, typeId);
    }

    public MenuImageHolderData GetIconPresentItem(string iconName, MenuImageLoadType typeId)
    {
        // Same prefix as consumables but in the Communication folder, so the key alone cannot tell
        // a present icon from a consumable icon with the same name.
        string path = "UI/_Common/Textures/Icon/Communication/IconItem" + iconName;
        return base.GetImage(iconName, path, typeId);
    }

    public MenuImageHolderData GetIconStatus(string iconName, MenuImageLoadType typeId)
    {
        string path = "UI/_Common/Textures/Icon/Status/" + iconName;
        return base.GetImage(iconName, path, typeId);
    }

    public MenuImageHolderData GetIconElement(string iconName, MenuImageLoadType typeId)
    {
        string path = "UI/_Common/Textures/Icon/Element/" + iconName;
        return base.GetImage(iconName, path, typeId);
    }

    public MenuImageHolderData GetIconGrace(string iconName, MenuImageLoadType typeId)
    {
        string path = "UI/_Common/Textures/Icon/Grace/" + iconName;
        return base.GetImage(iconName, path, typeId);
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
}
