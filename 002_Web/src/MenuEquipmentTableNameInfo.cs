/*
 * Name part of a plate. After the base class builds the "Name" object from the prefab, the entry's
 * name is written into its text, and this is the only place that sets the text.
 */
using UnityEngine;
using TMPro;

public class MenuEquipmentTableNameInfo : MenuEquipmentTableInfo
{
    private TextMeshProUGUI str_;

    public MenuEquipmentTableNameInfo(Transform parent, MenuEquipmentInfo equipmentInfo)
            : base(parent, equipmentInfo)
    { }

    public void CreateObject(GameObject origin, Vector2 size)
    {
        base.CreateObject(origin, "Name", size);
        GameObject table = GetObject();
        str_ = table.transform.Find("Layout/Text").GetComponent<TextMeshProUGUI>();
        str_.text = EquipmentInfo.EquipmentData.Data.Name;
    }
}
