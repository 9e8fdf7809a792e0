/*
 * Sums grace effect values per rarity and lays out a left-aligned rarity label and a right-aligned
 * effect line for every rarity with a nonzero total. Only the four rarities added in the
 * constructor can hold values.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeRarity : MenuGraceEffectRangeTypeValue<RarityValue.Type>
{
    public MenuGraceEffectRangeRarity()
    : base(GraceEffectRange.Rarity)
    {
        var data = GetDataList();

        // The seeding order N, R, SR, UR is also the row order.
        data.Add(new Data(RarityValue.Type.N));
        data.Add(new Data(RarityValue.Type.R));
        data.Add(new Data(RarityValue.Type.SR));
        data.Add(new Data(RarityValue.Type.UR));
    }

    public void Add(RarityValue.Type type, int val)
    {
        var list = GetDataList();

        var data = list.Find(item => item.Type == type);
        // A rarity with no seeded entry is ignored, so its value is lost.
        if (data == null)
            return;

        data.AddValue(val);
    }

    public void Add(int type, int val)
    {
        // Integers map onto RarityValue.Type without validation, so an undefined number reaches
        // the lookup above and is dropped there.
        var typeEnum = (RarityValue.Type)System.Enum.ToObject(typeof(RarityValue.Type), type);
        Add(typeEnum, val);
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, MenuRarityFixedSentenceData rarity, string rangeMsg, string effectMsg)
    {
        var dataList = DataList;
        
        foreach (var data in dataList)
        {
            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                // The rarity's fixed sentence text is formatted into {0} of rangeMsg.
                rangeTMP.text = string.Format(rangeMsg, rarity.GetFormat(data.Type));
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
