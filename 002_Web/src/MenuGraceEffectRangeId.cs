/*
 * Shows grace effects aimed at single entries of the Yaorozu master, keyed by master id. Each
 * nonzero total becomes a range/effect text pair, and rows follow the order in which ids were
 * first added.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeId : MenuGraceEffectRangeInt
{
    public MenuGraceEffectRangeId()
    : base(GraceEffectRange.Id)
    {
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, string rangeMsg, string effectMsg)
    {
        var dataList = DataList;

        foreach (var data in dataList)
        {
            // The key is looked up in the Yaorozu master, and the label shows the name of that
            // entry's character_ rather than a field of the entry itself.
            var val = MenuResidentData.YaorozuMaster.Get(data.Type);

            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                rangeTMP.text = string.Format(rangeMsg, val.character_.name_);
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
