/*
 * Accumulates grace effect values per tribe and writes one range/effect pair of text objects for
 * each tribe whose sum is nonzero. The constructor seeds sixteen tribes, and both Add overloads
 * only update those entries; the integer overload converts to the enum first.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeTribe : MenuGraceEffectRangeTypeValue<Tribe>
{
    public MenuGraceEffectRangeTribe()
    : base(GraceEffectRange.Tribe)
    {
        var data = GetDataList();

        // Row order in the UI follows this seeding order, since DataList filters without sorting.
        data.Add(new Data(Tribe.Samurai));
        data.Add(new Data(Tribe.Entertainer));
        data.Add(new Data(Tribe.Artist));
        data.Add(new Data(Tribe.Scholar));
        data.Add(new Data(Tribe.Priest));
        data.Add(new Data(Tribe.Superman));
        data.Add(new Data(Tribe.Soldier));
        data.Add(new Data(Tribe.Ninja));
        data.Add(new Data(Tribe.Myth));
        data.Add(new Data(Tribe.Ogre));
        data.Add(new Data(Tribe.Yokai));
        data.Add(new Data(Tribe.Ghost));
        data.Add(new Data(Tribe.Beast));
        data.Add(new Data(Tribe.Fairy));
        data.Add(new Data(Tribe.Ryugu));
        data.Add(new Data(Tribe.Mechanism));
    }

    public void Add(Tribe type, int val)
    {
        var list = GetDataList();

        var data = list.Find(item => item.Type == type);
        // Tribes absent from the seeded list are ignored rather than appended.
        if (data == null)
            return;

        data.AddValue(val);
    }

    public void Add(int type, int val)
    {
        // No range check happens here, and an integer that is not a seeded tribe is discarded by
        // the lookup.
        var typeEnum = (Tribe)System.Enum.ToObject(typeof(Tribe), type);
        Add(typeEnum, val);
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, MenuTribeFixedSentenceData tribe, string rangeMsg, string effectMsg)
    {
        var dataList = DataList;
        
        foreach (var data in dataList)
        {
            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                // tribe.GetFormat supplies the label for {0} of rangeMsg, while the effect row
                // below formats the summed value; for example, "{0}" with 7 gives "7".
                rangeTMP.text = string.Format(rangeMsg, tribe.GetFormat(data.Type));
                rangeTMP.alignment = TextAlignmentOptions.Left;
            }
            //効果
            {
                var effObj = MenuInstantiateObject.Instantiate(parent, effectOrg, "GraceEffectObject");
                TextMeshProUGUI effectTMP = effObj.GetComponent<TextMeshProUGUI>();
                effectTMP.text = string.Format(effectMsg, data.Value);
                effectTMP.alignment = TextAlignmentOptions.Right;
            }
        }
    }
}
