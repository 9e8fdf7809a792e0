/*
 * Sort-value part of a plate that shows the stat the list is sorted by. CreateObject builds the
 * "Info" object, hides its rank and skill-name parts, and caches the numeral and sentence texts.
 * SetInfo shows a colored number for the four stat sort types. The private SetInfo overloads and
 * SetSkillName each choose which of the numeral, the sentence and the skill name are visible.
 */
using UnityEngine;
using TMPro;

public class MenuEquipmentTableSortInfo : MenuEquipmentTableInfo
{
    private TextMeshProUGUI numeral_;
    private TextMeshProUGUI sentence_;

    private TextMeshProUGUI skillName_;

    private Transform skill_;
    private Transform layout_;

    public MenuEquipmentTableSortInfo(Transform parent, MenuEquipmentInfo equipmentInfo)
            : base(parent, equipmentInfo)
    { }

    public void CreateObject(GameObject origin, Vector2 size)
    {
        base.CreateObject(origin, "Info", size);
        GameObject sortInfo = GetObject();
        // The rank element is hidden as soon as the object is built.
        sortInfo.transform.Find("Rank").gameObject.SetActive(false);
        layout_ = sortInfo.transform.Find("Layout");

        sentence_ = layout_.Find("Sentence").GetComponent<TextMeshProUGUI>();
        numeral_ = layout_.Find("Numeral").GetComponent<TextMeshProUGUI>();
        skill_ = sortInfo.transform.Find("SkillName");
        skillName_ = skill_.Find("Text").GetComponent<TextMeshProUGUI>();
        skill_.gameObject.SetActive(false);
    }

    public void SetInfo(MenuProperty.SortType type)
    {
        // Id, Element, Rarity, Level, New and any other value change nothing, so whatever was
        // shown before stays.
        switch(type)
        {
        case MenuProperty.SortType.Id:
            break;
        case MenuProperty.SortType.Element:
            break;
        case MenuProperty.SortType.Rarity:
            break;
        case MenuProperty.SortType.Level:
            break;
        case MenuProperty.SortType.NativeStrength:
            // Each stat sort shows the raw value in a fixed color. For example, NativeHp shows Hp
            // in blue.
            SetInfo(EquipmentInfo.EquipmentData.Data.Strength, Color.cyan);
            break;
        case MenuProperty.SortType.NativeHp:
            SetInfo(EquipmentInfo.EquipmentData.Data.Hp, Color.blue);
            break;
        case MenuProperty.SortType.NativeSp:
            SetInfo(EquipmentInfo.EquipmentData.Data.Sp, Color.yellow);
            break;
        case MenuProperty.SortType.NativeHit:
            SetInfo(EquipmentInfo.EquipmentData.Data.HitNum, Color.magenta);
            break;
        case MenuProperty.SortType.New:
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Number-only layout, with the sentence and the skill name hidden.
    /// </summary>
    private void SetInfo(int num, Color col)
    {
        numeral_.color = col;
        numeral_.text = num.ToString();
        numeral_.gameObject.SetActive(true);
        sentence_.gameObject.SetActive(false);
        layout_.gameObject.SetActive(true);
        skill_.gameObject.SetActive(false);
    }

    private void SetInfo(string str, int num)
    {
        numeral_.color = Color.white;
        numeral_.text = num.ToString();
        numeral_.text = str.ToString();
        numeral_.gameObject.SetActive(true);
        sentence_.gameObject.SetActive(true);
        layout_.gameObject.SetActive(true);
        skill_.gameObject.SetActive(false);
    }

    /// <summary>
    /// Text-only layout, with the numeral and the skill name hidden.
    /// </summary>
    private void SetInfo(string str, Color col)
    {
        sentence_.color = col;
        sentence_.text = str;
        sentence_.gameObject.SetActive(true);
        numeral_.gameObject.SetActive(false);
        layout_.gameObject.SetActive(true);
        skill_.gameObject.SetActive(false);
    }

    /// <summary>
    /// The skill-name layout replaces the numeral/sentence layout entirely.
    /// </summary>
    private void SetSkillName(string str, Color col)
    {
        layout_.gameObject.SetActive(false);
        skill_.gameObject.SetActive(true);
        skillName_.color = col;
        skillName_.text = str;
    }
}
