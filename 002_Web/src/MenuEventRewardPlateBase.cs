/*
 * Base for reward plates: the constructor only stores the parent and the info, and Initialize
 * creates the UI object from the prefab each subclass supplies. Until Initialize runs, Root is
 * null, IsActive is false and Height is 0.
 */
using UnityEngine;

public abstract class MenuEventRewardPlateBase
{
    Transform parent_ = null;
    GameObject object_ = null;
    MenuEventRewardPlateInfo info_ = null;
    float height_ = 0.0f;

    public MenuEventRewardPlateBase(Transform parent, MenuEventRewardPlateInfo info)
    {
        parent_ = parent;
        info_ = info;
        object_ = null;
        height_ = 0.0f;
    }

    public Transform Root
    {
        get { return object_ == null? null: object_.transform; }
    }

    public MenuGiftItem.ItemInfo ItemInfo { get { return info_.ItemInfo; } }
    public EventPointRewardMasterData MasterData { get { return info_.MasterData; } }
    public bool IsActive
    {
        get { return object_ == null? false: object_.activeSelf; }
    }

    public float Height { get { return height_; } }

    /// <summary>
    /// Subclasses override this; because the property is virtual, the base Initialize instantiates
    /// the most derived class's prefab.
    /// </summary>
    protected abstract GameObject OriginalObject { get; }

    public virtual void Initialize()
    {
        // The object is named from the reward id, so id 12 gives "PlateEventReward12".
        object_ = MenuInstantiateObject.Instantiate(parent_, OriginalObject, "PlateEventReward" + MasterData.id_);

        // The prefab root must be a RectTransform; otherwise the cast yields null.
        RectTransform rectTransform = object_.transform as RectTransform;
        // The height is cached once here, so later resizing of the object does not change Height.
        height_ = rectTransform.sizeDelta.y;
    }

    public void SetActive(bool isActive)
    {
        if (object_ == null) return;
        object_.SetActive(isActive);
    }

    public void Destroy()
    {
        if (object_ == null) return;
        GameObject.Destroy(object_);
        object_ = null;
    }
}
