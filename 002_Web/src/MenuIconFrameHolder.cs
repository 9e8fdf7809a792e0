/*
 * Loads character frame and plate sprites from the Root folder through the int-keyed
 * MenuImageHolder. Because the key is an int, each request is encoded as a number. ConvType2Int
 * gives a thousands-range base from the private Type enum, and element and rarity add offsets to
 * it. A parallel string builds the sprite's file name at the same time.
 */
using UnityEngine;

public class MenuIconFrameHolder : MenuImageHolder<int>
{
    /// <summary>
    /// Picks the key base in ConvType2Int, which keeps character frame keys (base 0) apart from
    /// character plate keys (base 4000).
    /// </summary>
    private enum Type
    {
        Chara,
        Equipment,
        Material,
        MaterialPlate,
        CharaPlate,
    }

    public MenuIconFrameHolder() : base()
    {

    }

    public MenuImageHolderData GetIconCharaFrame(Element element, RarityValue.Type rarity, MenuImageLoadType typeId)
    {
        // Example: Fire with SR gives key 0 + 20 + 2 = 22 and the path ".../IconFrameChaFire02".
        Pair<int, string> temp = ConvFramePairInfo(element, rarity, Type.Chara);
        string path = "UI/_Common/Textures/Icon/Cha/IconFrameCha" + temp.Second;
        return base.GetImage(temp.First, path, typeId);
    }

    public MenuImageHolderData GetIconCharaPlate(RarityValue.Type rarity, MenuImageLoadType typeId)
    {
        var temp = ConvType2Int(Type.CharaPlate);
        string str = "IconChaPlate";

        // SR and UR share key 4001 and the rare plate, and R gives 4002 and the normal plate. N,
        // None and any other rarity keep key 4000 and the plain "IconChaPlate".
        switch(rarity)
        {
        case RarityValue.Type.SR:
        case RarityValue.Type.UR:
            temp += 1;
            str = "IconChaPlateRare";
            break;
        case RarityValue.Type.R:
            temp += 2;
            str = "IconChaPlateNormal";
            break;
        }

        string path = "UI/_Common/Textures/Icon/Cha/" + str;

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

    private Pair<int, string> ConvFramePairInfo(Element element, RarityValue.Type rarity, Type frame)
    {
        var temp = new Pair<int, string>();

        temp.First = ConvType2Int(frame);
        temp.Second = string.Empty;

        switch(element)
        {
        case Element.Dark:
            temp.First += 10;
            temp.Second += "Dark";
            break;
        case Element.Fire:
            temp.First += 20;
            temp.Second += "Fire";
            break;
        case Element.Leaf:
            temp.First += 30;
            temp.Second += "Leaf";
            break;
        case Element.Light:
            temp.First += 40;
            // Second is still empty at this point, so assigning gives the same "Light" that
            // appending would.
            temp.Second = "Light";
            break;
        case Element.Water:
            temp.First += 50;
            temp.Second += "Water";
            break;
        case Element.Void:
            temp.First += 60;
            temp.Second += "Void";
            break;
        // None adds 70 to the key but no name, so a None-element N frame has key 70 and loads
        // ".../IconFrameCha00".
        case Element.None:
            temp.First += 70;
            break;
        default:
            break;
        }

        // Rarity adds 0 to 3 in the units place while element uses the tens, so the two never
        // overlap: Water with UR becomes 53 and "Water03". None rarity adds neither a number nor
        // digits.
        switch(rarity)
        {
        case RarityValue.Type.N:
            temp.First += 0;
            temp.Second += "00";
            break;
        case RarityValue.Type.R:
            temp.First += 1;
            temp.Second += "01";
            break;
        case RarityValue.Type.SR:
            temp.First += 2;
            temp.Second += "02";
            break;
        case RarityValue.Type.UR:
            temp.First += 3;
            temp.Second += "03";
            break;
        case RarityValue.Type.None:
        default:
            break;
        }

        return temp;
    }

    private int ConvType2Int(Type type)
    {
        // Any type not in the switch falls back to 0, the same base as Chara.
        int result = 0;

        switch(type)
        {
        case Type.Chara:
            result = 0;
            break;
        case Type.Equipment:
            result = 1000;
            break;
        case Type.Material:
            result = 2000;
            break;
        case Type.MaterialPlate:
            result = 3000;
            break;
        case Type.CharaPlate:
            result = 4000;
            break;
        default:
            break;
        }

        return result;
    }
}
