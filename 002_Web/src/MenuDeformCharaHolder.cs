/*
 * Builds a character's SD sprite path from its numeric id and loads it from the CharacterSD
 * folder, keyed by that id in the int-keyed MenuImageHolder. A non-positive id leaves the path
 * empty, and then both load hooks report a null sprite.
 */
using UnityEngine;

public class MenuDeformCharaHolder : MenuImageHolder<int>
{
    public MenuDeformCharaHolder() : base()
    {

    }

    public MenuImageHolderData GetChara(int id, MenuImageLoadType typeId)
    {
        string path = string.Empty;

        if(id > 0)
        {
            // Pads to at least five digits, so id 42 gives the path "00042/Textures/ChaSd00042".
            string str = string.Format("{0:d5}", id);
            path = str + "/Textures/ChaSd" + str;
        }

        return base.GetImage(id, path, typeId);
    }

    protected override void LoadImage(string path, System.Action<Sprite> action)
    {
        if(path == string.Empty)
        {
            action.Invoke(null);
            return;
        }
        Sprite sprite = ResourceLoader.Load<Sprite>(path, ResourceLoader.DataFolder.CharacterSD);
        action.Invoke(sprite);
    }
    protected override void LoadImageAsync(string path, System.Action<Sprite> action)
    {
        if(path == string.Empty)
        {
            action.Invoke(null);
            return;
        }
        ResourceLoader.LoadAsync<Sprite>(path, action, ResourceLoader.DataFolder.CharacterSD);
    }
}
