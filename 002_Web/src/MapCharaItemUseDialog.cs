/*
 * Item-use dialog that, during initialization, pairs each party member with the child at the same
 * index under the PartyChara container and exposes the resulting character icons.
 */
using UnityEngine;
using TMPro;
using System.Linq;

[System.Serializable]
public class MapCharaItemUseDialog : MapItemUseDialog
{
    protected override string DialogName { get { return "MapUseItemDialog"; } }

    public MapItemUseChara[] CharaIcons { get; private set; }

    protected override void OnInit()
    {
        base.OnInit();
        var iconList = ContentSpace.GetChildComponent<RectTransform>("PartyChara");

        // The index projection keeps party order aligned with child order; GetChild throws if the
        // container has fewer children than the party list.
        CharaIcons = MapBody.GetGameData().PartyList.Select((v,i) => new { v, i })
            .Select(chara => new MapItemUseChara(iconList.GetChild(chara.i).gameObject, chara.v)).ToArray();

    }


    protected override Animator CreateAnimator()
    {
        return ResourceLoader.LoadAndInstantiate<Animator>("Item/MapUseItemDialog", ResourceLoader.DataFolder.MapUI, transform, false, true);
    }

    protected override void OnCreateAnimator()
    {
        base.OnCreateAnimator();
    }
}
