/*
 * Follows the same pattern as the character icon holder, but loads the ChaItem sprite for a
 * character id from the Character folder. A non-positive id gives an empty path, which both load
 * hooks replace with the shared blank character icon from the Root folder.
 */
using UnityEngine;

public class MenuIconEquipCharaHolder : MenuImageHolder<int>
{
    public MenuIconEquipCharaHolder() : base()
    {

    }

    public MenuImageHolderData GetIconEquipmentChara(int id, MenuImageLoadType typeId)
    {
        string path = string.Empty;

        if(id > 0)
        {
            // Id 123 gives "00123/Textures/ChaItem00123". The format sets a minimum width, so ids
            // above 99999 print more than five digits.
            string str = string.Format("{0:d5}", id);
            path = str + "/Textures/ChaItem" + str;
        }

        return base.GetImage(id, path, typeId);
    }

    protected override void LoadImage(string path, System.Action<Sprite> action)
    {
        if(path == string.Empty)
        {
            Sprite defImg = ResourceLoader.Load<Sprite>("UI/_Common/Textures/Icon/Cha/IconChaBlank", ResourceLoader.DataFolder.Root);
            action.Invoke(defImg);
            return;
        }
        Sprite sprite = ResourceLoader.Load<Sprite>(path, ResourceLoader.DataFolder.Character);
        action.Invoke(sprite);
    }
    protected override void LoadImageAsync(string path, System.Action<Sprite> action)
    {
        if(path == string.Empty)
        {
            ResourceLoader.LoadAsync<Sprite>("UI/_Common/Textures/Icon/Cha/IconChaBlank", action, ResourceLoader.DataFolder.Root);
            return;
        }
        ResourceLoader.LoadAsync<Sprite>(path, action, ResourceLoader.DataFolder.Character);
    }
}
