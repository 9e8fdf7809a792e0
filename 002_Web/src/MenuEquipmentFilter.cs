/*
 * Builds the equipment filter panel from prefabs inside a scrolling layout. It adds an element
 * plate with six element toggles and its rare section hidden. It also adds an "other" plate with
 * the create entry hidden and a single Favorite toggle. Every toggle is collected into all_, so
 * SetActive and SetDefault can replay or clear them silently. The plate heights set the layout's
 * size and starting offset.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuEquipmentFilter : IMenuFilter
{
    private RectTransform root_;
    private RectTransform layout_;
    /// <summary>
    /// Starting vertical offset of the layout, which ResetPosition returns it to.
    /// </summary>
    private float defY_;
    private MenuFilterToggleElement element_;
    private MenuFilterToggleOthers others_;
    /// <summary>
    /// Every toggle from both groups, element toggles first and then the others.
    /// </summary>
    private System.Collections.Generic.List<MenuToggle> all_;

    public MenuEquipmentFilter(Transform root)
    {
        var origin = ResourceLoader.Load<GameObject>("UI/_Common/SortFilter/ScrollFilter", ResourceLoader.DataFolder.Root);
        var instance = MenuInstantiateObject.Instantiate(root, origin, "ScrollFilter");
        // Running total of the added plates' heights, used to size and centre the layout.
        var y = 0f;

        this.root_ = instance.transform as RectTransform;
        this.layout_ = this.root_.Find("Scroll View/Viewport/Layout") as RectTransform;

        {
            var plate = this.SetupFilterPlate(this.layout_, "FilterPlateElementRare") as RectTransform;
            var element = plate.Find("Element/Element");
            this.element_ = element.gameObject.AddComponent<MenuFilterToggleElement>();
            this.element_.Initialize();
            this.element_.RegisterItem(Element.Fire, "Fire");
            this.element_.RegisterItem(Element.Water, "Water");
            this.element_.RegisterItem(Element.Leaf, "Leaf");
            this.element_.RegisterItem(Element.Light, "Light");
            this.element_.RegisterItem(Element.Dark, "Dark");
            this.element_.RegisterItem(Element.Void, "Void");
            var rare = plate.Find("Rare").gameObject;
            rare.SetActive(false);
            y += plate.sizeDelta.y;
        }

        {
            var plate = this.SetupFilterPlate(this.layout_, "FilterOther") as RectTransform;
            var other = plate.Find("Other/Type");
            {
                // 生産を非表示化
                var create = other.Find("Create");
                create.gameObject.SetActive(false);
            }

            this.others_ = other.gameObject.AddComponent<MenuFilterToggleOthers>();
            this.others_.Initialize();
            this.others_.RegisterItem(MenuProperty.OthersFilter.Favorite, "Favorite");
            y += plate.sizeDelta.y;
        }

        // 全てのメニュートグル登録
        this.all_ = new System.Collections.Generic.List<MenuToggle>();
        {
            foreach (var type in this.element_.Types)
            {
                this.all_.Add(this.element_.Get(type));
            }

            foreach (var type in this.others_.Types)
            {
                this.all_.Add(this.others_.Get(type));
            }
        }

        // 調整
        this.defY_ = -(y - this.root_.sizeDelta.y) * 0.5f;
        this.layout_.localPosition = new Vector3(0f, this.defY_, 0f);
        this.layout_.sizeDelta = new Vector2(this.layout_.sizeDelta.x, y);
    }

    public MenuFilterToggleElement ElementToggle
    {
        get { return this.element_; }
    }

    public MenuFilterToggleOthers OthersToggle
    {
        get { return this.others_; }
    }

    /// <summary>
    /// On activation, each toggle's event is fired again with its current state and the sound
    /// effect turned off, so listeners catch up without any audio.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.root_.gameObject.SetActive(isActive);

        if (isActive)
        {
            // 強引にイベント発火
            this.all_.ForEach(toggle =>
            {
                toggle.ToggleEvent.IsCallSe = false;
                toggle.InvokeToggleEvent(toggle.IsOn);
                toggle.ToggleEvent.IsCallSe = true;
            });
        }
    }

    /// <summary>
    /// Turns every toggle off with the sound effect suppressed. Sound is switched back on
    /// afterwards for later user taps.
    /// </summary>
    public void SetDefault()
    {
        // 全てのメニュートグルの状態を初期化
        this.all_.ForEach(toggle =>
        {
            toggle.ToggleEvent.IsCallSe = false;
            toggle.IsOn = false;
            toggle.ToggleEvent.IsCallSe = true;
        });
    }

    public void ResetPosition()
    {
        this.layout_.localPosition = new Vector3(this.layout_.localPosition.x, this.defY_, this.layout_.localPosition.z);
    }

    /// <summary>
    /// True when either toggle group reports a change since its last ClearChange.
    /// </summary>
    public bool IsChange()
    {
        if (this.element_.IsChange)
        {
            return true;
        }

        if (this.others_.IsChange)
        {
            return true;
        }

        return false;
    }

    public void ClearChange()
    {
        this.element_.ClearChange();
        this.others_.ClearChange();
    }

    /// <summary>
    /// Loads the named prefab from the sort/filter folder and instantiates it under parent with the
    /// same name.
    /// </summary>
    private Transform SetupFilterPlate(Transform parent, string name)
    {
        var origin = ResourceLoader.Load<GameObject>("UI/_Common/SortFilter/" + name, ResourceLoader.DataFolder.Root);
        var instance = MenuInstantiateObject.Instantiate(parent, origin, name);
        return instance.transform;
    }
}

/// <summary>
/// Places an equipment filter under this object's child named "Pos" and exposes it as Filter.
/// </summary>
public class MenuEquipmentFilterComponent : MenuFilterBase
{
    public override void Initialize()
    {
        var element = this.transform.Find("Pos");
        this.Filter = new MenuEquipmentFilter(element);
    }
}
