/*
 * Tracks grace effect totals per element and writes one range/effect text pair for each element
 * whose total is nonzero. The constructor seeds a fixed set of elements, Add sums into them, and
 * CreateMessage reads the filtered list.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeElement : MenuGraceEffectRangeTypeValue<Element>
{
    public MenuGraceEffectRangeElement()
    : base(GraceEffectRange.Element)
    {
        var data = GetDataList();

        // The seeding order is also the display order, since DataList keeps list order.
        data.Add(new Data(Element.Fire));
        data.Add(new Data(Element.Water));
        data.Add(new Data(Element.Leaf));
        data.Add(new Data(Element.Dark));
        data.Add(new Data(Element.Light));
    }

    public void Add(Element type, int val)
    {
        var list = GetDataList();

        var data = list.Find(item => item.Type == type);
        // An element not seeded above has no entry, and its value is dropped.
        if (data == null)
            return;

        data.AddValue(val);
    }

    public void Add(int type, int val)
    {
        // Enum.ToObject does not check that the number is a defined member, so an unknown number
        // finds no entry below and is ignored.
        var typeEnum = (Element)System.Enum.ToObject(typeof(Element), type);
        Add(typeEnum, val);
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, MenuElementFixedSentenceData element, string rangeMsg, string effectMsg)
    {
        var dataList = DataList;
        
        foreach (var data in dataList)
        {
            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                rangeTMP.text = string.Format(rangeMsg, element.GetFormat(data.Type));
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
