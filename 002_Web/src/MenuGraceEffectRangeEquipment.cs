/*
 * Tracks grace effect totals per equipment category and writes a left-aligned range label plus a
 * right-aligned effect value for every category whose total is nonzero. Categories are seeded once
 * in the constructor; both Add overloads sum into those entries and never create new ones.
 */
using UnityEngine;
using TMPro;

public class MenuGraceEffectRangeEquipment : MenuGraceEffectRangeTypeValue<EquipmentCategory>
{
    public MenuGraceEffectRangeEquipment()
    : base(GraceEffectRange.Equipment)
    {
        var data = GetDataList();

        // List order here, with None last, is the order the rows appear in, because DataList
        // preserves it.
        data.Add(new Data(EquipmentCategory.Katana));
        data.Add(new Data(EquipmentCategory.Polearm));
        data.Add(new Data(EquipmentCategory.Fighting));
        data.Add(new Data(EquipmentCategory.Throwing));
        data.Add(new Data(EquipmentCategory.Ritual));
        data.Add(new Data(EquipmentCategory.Book));
        data.Add(new Data(EquipmentCategory.Firearm));
        data.Add(new Data(EquipmentCategory.HeavyCloth));
        data.Add(new Data(EquipmentCategory.LightCloth));
        data.Add(new Data(EquipmentCategory.None));
    }

    public void Add(EquipmentCategory type, int val)
    {
        var list = GetDataList();

        var data = list.Find(item => item.Type == type);
        // Unseeded categories are skipped rather than added.
        if (data == null)
            return;

        data.AddValue(val);
    }

    public void Add(int type, int val)
    {
        // An integer outside the defined categories still converts, then finds no entry and is
        // discarded.
        var typeEnum = (EquipmentCategory)System.Enum.ToObject(typeof(EquipmentCategory), type);
        Add(typeEnum, val);
    }

    public void CreateMessage(Transform parent, GameObject rangeOrg, GameObject effectOrg, MenuEquipmentFixedSentenceData equipment, string rangeMsg, string effectMsg)
    {
        // DataList is a filtered copy, so entries at zero, such as untouched categories, produce
        // no rows, while a negative total still does.
        var dataList = DataList;
        
        foreach (var data in dataList)
        {
            //範囲
            {
                var rangeObj = MenuInstantiateObject.Instantiate(parent, rangeOrg, "GraceEffectRangeObject");
                TextMeshProUGUI rangeTMP = rangeObj.GetComponent<TextMeshProUGUI>();
                rangeTMP.text = string.Format(rangeMsg, equipment.GetFormat(data.Type));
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
