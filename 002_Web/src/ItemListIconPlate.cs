/*
 * Wraps one item icon prefab instance for the item list. The constructor finds the icon image,
 * count label and button under it, and Setup or Redraw fill them. Deactivating a plate clears its
 * sprite, so a reused plate never shows a stale icon.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

public class ItemListIconPlate : ActivatableGameObject {
    public ItemListIconPlate(GameObject instance) : base(instance) {
        var icon = I.transform.Find("PosGetItemIcon/ItemIcon");
        Img = ItemIconUtility.GetIconComponent(icon);
        CountText = I.transform.GetChildComponent<TextMeshProUGUI>("Count");
        Btn = icon.GetComponent<Button>();
    }

    public Sprite Icon { get { return Img.N(i => i.sprite); } }

    protected Image Img { get; set; }
    protected TextMeshProUGUI CountText { get; set; }
    protected Button Btn { get; set; }

    public bool IsActive { get { return I.activeSelf; } }
    public override void SetActive(bool enable) {
        base.SetActive(enable);
        if (!enable) {
            Img.sprite = null;
        }
    }

    public void Setup(Sprite image, int count, Action<ItemListIconPlate> onClick) {
        SetActive(true);
        Img.sprite = image;
        // The count shown is clamped to between 0 and the stack maximum. With a maximum of 99, a
        // count of 120 shows as 99 and -3 shows as 0.
        CountText.text = Mathf.Clamp(count, 0, Singleton<PlayerDataMaximum>.Instance.stackItemMaximum).ToString();

        Btn.enabled = (onClick != null);
        Btn.onClick.RemoveAllListeners();
        if (onClick != null && count > 0) {
            Btn.onClick.AddListener(() => onClick(this));
        }
    }

    public void Redraw(int count) {
        SetActive(count > 0);
        CountText.text = count.ToString();
    }

}
