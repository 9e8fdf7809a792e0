/*
 * Shows grace effects whose range is a specific event. Totals are keyed by event id through the
 * inherited Add, and each nonzero one becomes a text pair naming the event, in the order the ids
 * were first added.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeEvent : MenuGraceEffectRangeInt
{
    public MenuGraceEffectRangeEvent()
    : base(GraceEffectRange.Event)
    {
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, string rangeMsg, string effectMsg)
    {
        var dataList = DataList;
        
        foreach (var data in dataList)
        {
            // The stored int is the key into the event master, and that entry's name_ fills {0} of
            // rangeMsg.
            var val = MenuResidentData.EventMaster.Get(data.Type);

            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                rangeTMP.text = string.Format(rangeMsg, val.name_);
                rangeTMP.alignment = TextAlignmentOptions.Left;
            }
            //効果
            {
                var effObj = MenuInstantiateObject.Instantiate(parent, effectOrg, "GraceEffectObject");
                TextMeshProUGUI effectTMP = effObj.GetComponent<TextMeshProUGUI>();
                // For example, effectMsg "+{0}" with a total of 3 gives "+3".
                effectTMP.text = string.Format(effectMsg, data.Value);
                effectTMP.alignment = TextAlignmentOptions.Right;
            }
        }
    }
}
