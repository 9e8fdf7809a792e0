/*
 * In-use cover of a plate. CreateObject builds the "InUse" object, stores a fully transparent
 * color and a copy of the given disable color, and starts with the transparent tint. SetInfo shows
 * the cover with localized text only when the equipment is in use. SetDisable switches the cover
 * image's tint and whether the image receives raycasts.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class MenuEquipmentTableUseInfo : MenuEquipmentTableInfo
{
    private GameObject cover_;
    private TextMeshProUGUI str_;
    private Image img_;
    private Color able_;
    private Color disable_;

    public MenuEquipmentTableUseInfo(Transform parent, MenuEquipmentInfo equipInfo) : base(parent, equipInfo)
    { }

    public void CreateObject(GameObject origin, Vector2 size, Color disableColor)
    {
        base.CreateObject(origin, "InUse", size);
        GameObject table = GetObject();
        able_ = new Color(0, 0, 0, 0);
        // The disable color is copied component by component into a new Color value.
        disable_ = new Color(disableColor.r, disableColor.g, disableColor.b, disableColor.a);
        cover_ = table;
        str_ = cover_.transform.Find("Text").GetComponent<TextMeshProUGUI>();
        img_ = cover_.transform.Find("Plate").GetComponent<Image>();
        img_.color = able_;
        SetInfo();
    }

    public void SetInfo()
    {
        EquipmentData data = EquipmentInfo.EquipmentData.Data;
        bool useFlag = false;
        if (data.InUse)
        {
            str_.text = MixedTextMasterData.GetValue("MenuMessageInUse");
            useFlag = true;
        }
        // When the equipment is not in use, the cover is hidden and its text is left as it was.
        cover_.SetActive(useFlag);
    }

    public void SetDisable(bool isDisable)
    {
        // When disabled, the image becomes a raycast target and takes the disable tint. When
        // enabled, it turns transparent and stops receiving raycasts.
        img_.raycastTarget = isDisable;
        img_.color = isDisable ? disable_ : able_;
    }
}
