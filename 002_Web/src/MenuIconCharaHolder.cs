/*
 * Resolves a character's icon sprite by numeric id through the int-keyed MenuImageHolder and loads
 * it from the Character folder. An id of zero or less leaves the path empty. Both the sync and
 * async hooks then load the shared blank character icon from the Root folder, so callers receive a
 * placeholder sprite instead of null.
 */
using UnityEngine;

public class MenuIconCharaHolder : MenuImageHolder<int>
{
    public MenuIconCharaHolder() : base()
    {

    }

    public MenuImageHolderData GetIconChara(int id, MenuImageLoadType typeId)
    {
        string path = string.Empty;

        if(id > 0)
        {
            // Pads to five digits, so id 7 gives the path "00007/Textures/ChaIcon00007".
            string str = string.Format("{0:d5}", id);
            path = str + "/Textures/ChaIcon" + str;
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
