/*
 * Equipment sort panel shared by its subclasses. It instantiates the scroll sort prefab and builds
 * sort toggles from the subclass's item data, held in a ToggleGroup so one is on at a time.
 * Turning a toggle on only records a pending type. ExecuteAction commits it to CurrentSort and
 * reports it through the save callback. Setup resets both the current and pending type to a given
 * value.
 */
using UnityEngine;
using UnityEngine.UI;

public abstract class MenuEquipmentSortBase : IMenuSort
{
    private Transform object_;
    private Transform layout_;
    private System.Action<MenuProperty.SortType> setSaveData_;
    private MenuProperty.SortType sortType_;
    /// <summary>
    /// The pending choice from the toggles, which becomes sortType_ only when ExecuteAction runs.
    /// </summary>
    private MenuProperty.SortType selectSortType_;
    private ToggleGroup toggleGrp_;
    private MenuSortItem sortItem_;
    private System.Collections.Generic.List<MenuToggle> all_;

    public MenuEquipmentSortBase(Transform root, MenuProperty.SortType type, System.Action<MenuProperty.SortType> setSaveData, string path)
    {
        {
            // リソースロード → シーンに生成
            var origin = ResourceLoader.Load<GameObject>("UI/_Common/SortFilter/ScrollSort", ResourceLoader.DataFolder.Root);
            var instance = MenuInstantiateObject.Instantiate(root, origin, "ScrollSort");
            this.object_ = instance.transform;
        }

        this.layout_ = this.object_.transform.Find("Scroll View/Viewport/Layout");
        this.layout_.localPosition = new Vector3(0f, 0f, 0f);

        {
            this.toggleGrp_ = this.layout_.gameObject.AddComponent<ToggleGroup>();
            this.sortItem_ = new MenuSortItem(this.toggleGrp_, this.layout_, path);

            this.all_ = new System.Collections.Generic.List<MenuToggle>();
            var toggle = this.sortItem_.Toggle;
            foreach (var keyType in toggle.Types)
            {
                var keyToggle = toggle.Get(keyType);
                // Each listener captures its own keyType, since a foreach variable is fresh on
                // every pass. Each toggle therefore reports its own sort type.
                keyToggle.Toggle.onValueChanged.AddListener(
                    (value) =>
                    {
                        this.ButttonCallback(keyType, value);
                    });

                this.all_.Add(keyToggle);
            }
        }

        {
            this.setSaveData_ = setSaveData;
            this.Setup(type);
        }
    }

    public MenuProperty.SortType CurrentSort
    {
        get { return this.sortType_; }
    }

    /// <summary>
    /// Clears every toggle, then sets both the committed and pending type and turns on the matching
    /// toggle. Turning that toggle on fires its listener, which stores the same type again.
    /// </summary>
    public void Setup(MenuProperty.SortType type)
    {
        this.toggleGrp_.SetAllTogglesOff();

        this.sortType_ = this.selectSortType_ = type;

        var toggle = this.sortItem_.Toggle.Get(this.CurrentSort);
        toggle.IsOn = true;
    }

    /// <summary>
    /// Showing the panel fires each toggle's event again with sound off, so listeners match the
    /// current toggle states.
    /// </summary>
    public void SetActive(bool isActive)
    {
        this.object_.gameObject.SetActive(isActive);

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

    public void ResetPosition()
    {
    }

    public void ButttonCallback(MenuProperty.SortType type, bool isTrue)
    {
        // Toggles that are turning off are ignored. Only the toggle that turns on in the group
        // sets the pending type.
        if (!isTrue)
        {
            return;
        }

        this.selectSortType_ = type;
    }

    /// <summary>
    /// Commits the pending choice and passes it to the save callback, if one was supplied. If this
    /// is never called, the committed sort stays unchanged.
    /// </summary>
    public void ExecuteAction()
    {
        this.sortType_ = this.selectSortType_;

        // データ設定
        if (this.setSaveData_ != null)
        {
            this.setSaveData_(this.CurrentSort);
        }
    }
}
