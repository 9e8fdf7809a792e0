/*
 * Loads skill icon sprites from the Root folder through the int-keyed MenuImageHolder.
 * ConvSkillPairInfo encodes the button type in the thousands and the element in the units,
 * building the numeric key and the sprite name side by side.
 */
using UnityEngine;

public class MenuIconSkillHolder : MenuImageHolder<int>
{
    public MenuIconSkillHolder() : base()
    {

    }

    public MenuImageHolderData GetIconSkill(Element element, CommandProperty.ButtonType type, MenuImageLoadType typeId)
    {
        // Example: Heal with Water gives key 1000 + 5 = 1005 and the path
        // ".../IconSkillHealWater".
        Pair<int, string> temp = ConvSkillPairInfo(element, type);
        string path = "UI/_Common/Textures/Icon/Skill/IconSkill" + temp.Second;
        return base.GetImage(temp.First, path, typeId);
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

    private Pair<int, string> ConvSkillPairInfo(Element element, CommandProperty.ButtonType type)
    {
        var temp = new Pair<int, string>();

        temp.First = 0;
        temp.Second = string.Empty;

        switch(type)
        {
        case CommandProperty.ButtonType.Atk:
            temp.First += 0;
            temp.Second += "Atk";
            break;
        case CommandProperty.ButtonType.Heal:
            temp.First += 1000;
            temp.Second += "Heal";
            break;
        case CommandProperty.ButtonType.Sup:
            temp.First += 2000;
            temp.Second += "Sup";
            break;
        // Any other button type adds nothing to the key or the name, so it shares the Atk key
        // range but its path has no type part.
        default:
            break;
        }

        switch(element)
        {
        case Element.Dark:
            temp.First += 1;
            temp.Second += "Dark";
            break;
        case Element.Fire:
            temp.First += 2;
            temp.Second += "Fire";
            break;
        case Element.Leaf:
            temp.First += 3;
            temp.Second += "Leaf";
            break;
        case Element.Light:
            temp.First += 4;
            temp.Second += "Light";
            break;
        case Element.Water:
            temp.First += 5;
            temp.Second += "Water";
            break;
        // None and Void both add 6 and no name, so they share one key per button type; with Atk
        // they load ".../IconSkillAtk".
        case Element.None:
            temp.First += 6;
            break;
        case Element.Void:
            temp.First += 6;
            break;
        default:
            break;
        }

        return temp;
    }
}
