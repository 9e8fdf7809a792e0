/*
 * Keeps one running total for the all-targets grace effect range and turns it into a pair of text
 * rows: a left-aligned range label and a right-aligned effect line. Add sums values into the total
 * through the base class's protected setter.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeAll : MenuGraceEffectRangeValue
{
    public MenuGraceEffectRangeAll()
    : base(GraceEffectRange.All)
    {
    }

    public void Add(int val)
    {
        SetValue(Value + val);
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, string rangeMsg, string effectMsg)
    {
        // Only a positive total produces rows, so a total of zero or below shows nothing.
        if (Value > 0)
        {
            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                rangeTMP.text = rangeMsg;
                rangeTMP.alignment = TextAlignmentOptions.Left;
            }
            //効果
            {
                var effObj = MenuInstantiateObject.Instantiate(parent, effectOrg, "GraceEffectObject");
                TextMeshProUGUI effectTMP = effObj.GetComponent<TextMeshProUGUI>();
                effectTMP.text = string.Format(effectMsg, Value);
                effectTMP.alignment = TextAlignmentOptions.Right;
            }
        }
    }
}
