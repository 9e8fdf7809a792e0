/*
 * Holds a table's working list of visible entries and narrows it with filter settings. The caller
 * copies holder entries in with SetItems and runs ProcFilter. SortBy then reorders the scene
 * objects to match the list, and SetActive shows them. Each category filter is skipped when its
 * toggle is all-on. Otherwise it keeps only entries matching at least one selected key, so
 * categories combine as AND and keys within a category as OR. After the filters run, entries whose
 * master id is in the except list are removed.
 */
using System.Collections.Generic;

public class MenuYaorozuTableActiveItem {
    private List<MenuYaorozuInfo> activeItem_;
    private List<YaorozuData>     exceptItem_;
    private bool                  isFiltering_;

    public MenuYaorozuTableActiveItem() {
        activeItem_  = new List<MenuYaorozuInfo>();
        exceptItem_  = new List<YaorozuData>();
        isFiltering_ = false;
    }

    public bool IsFiltering {
        get { return isFiltering_; }
    }

    public int Count {
        get { return this.activeItem_.Count; }
    }

    public void SetItems(List<MenuYaorozuInfo> holderItem) {
        activeItem_.Clear();
        activeItem_.AddRange(holderItem);
    }

    public void ProcFilter(MenuYaorozuFilter filter) {
        // Reset first so IsFiltering reflects only the filters that narrow the list in this pass.
        isFiltering_ = false;
        FilterByElement(filter);
        FilterByRarity(filter);
        FilterByOthers(filter);
        FilterBySkillCategory(filter);
        FilterByAbility(filter);
        FilterByEquipmentCategory(filter);
        // Exclusion runs even when no filter is active, and it never sets IsFiltering.
        activeItem_.RemoveAll(item => exceptItem_.Exists(data => data.MasterId == item.CharacterData.Data.MasterId));
    }

    public void SetActive() {
        activeItem_.ForEach(item => {
            item.SetActive(true);
        });
    }

    private void FilterByElement(MenuYaorozuFilter filterItems) {
        var elementToggle = filterItems.ElementToggle;
        if (elementToggle.IsAll) {
            return;
        }

        this.isFiltering_ = true;
        // An entry is removed when its element equals none of the selected keys. With an empty
        // select list, every entry is removed.
        activeItem_.RemoveAll(info => elementToggle.SelectList.FindIndex(key => info.CharacterData.Data.Element == key) < 0);
    }

    private void FilterByRarity(MenuYaorozuFilter filterItems) {
        var rarityToggle = filterItems.RarityToggle;
        if (rarityToggle.IsAll) {
            return;
        }

        this.isFiltering_ = true;
        activeItem_.RemoveAll(info => rarityToggle.SelectList.FindIndex(key => info.CharacterData.Data.Rarity == key) < 0);
    }

    private void FilterByEquipmentCategory(MenuYaorozuFilter filterItems) {
        var equipmentToggle = filterItems.EquipmentToggle;
        if (equipmentToggle.IsAll) {
            return;
        }

        this.isFiltering_ = true;
        activeItem_.RemoveAll(info => equipmentToggle.SelectList.FindIndex(key => MenuCharacterData.CheckEquipmentCategory(info.CharacterData.Data, key)) < 0);
    }

    private void FilterByOthers(MenuYaorozuFilter filterItems) {
        var othersToggle = filterItems.OthersToggle;
        // Only the Favorite toggle is read. A missing toggle or one that is off leaves the list
        // and IsFiltering as they were.
        var toggle = othersToggle.Get(MenuProperty.OthersFilter.Favorite);
        if (toggle == null) {
            return;
        }
        if (toggle.IsOn) {
            this.isFiltering_ = true;
            activeItem_.RemoveAll(info => !info.CharacterData.Favorite);
        }
    }

    private void FilterByAbility(MenuYaorozuFilter filterItems) {
        var abilityToggle = filterItems.AbilityToggle;
        if (abilityToggle.IsAll) {
            return;
        }

        this.isFiltering_ = true;
        activeItem_.RemoveAll(info => {
            var index = abilityToggle.SelectList.FindIndex(key => {
                // Each selected key indexes a group of abilities. An entry survives if it has any
                // ability from any selected group.
                var abilityDatas = filterItems.AbilityItemData.ItemList[key];
                return abilityDatas.data_.FindIndex(data => CheckAbility(info, data)) >= 0;
            });
            return index < 0;
        });
    }

    /// <summary>
    /// Looks for the effect number in the battle list or the map list, depending on the ability
    /// type. Any other type returns false.
    /// </summary>
    private bool CheckAbility(MenuYaorozuInfo info, MenuAbilityFilterItemData.Ability ability) {
        var isExists = false;
        var data = info.CharacterData.Data;
        switch (ability.type_) {
            case AbilityProperty.AbilityType.Battle:
                isExists = data.AllBattleAbilityList.FindIndex(data_ => (data_.NumericEffectType == ability.effectNo_)) >= 0;
                break;
            case AbilityProperty.AbilityType.Map:
                isExists = data.AllMapAbilityList.FindIndex(data_ => (data_.NumericEffectType == ability.effectNo_)) >= 0;
                break;
        }
        return isExists;
    }

    private void FilterBySkillCategory(MenuYaorozuFilter filterItems) {
        var skillToggle = filterItems.SkillToggle;
        if (skillToggle.IsAll) {
            return;
        }

        this.isFiltering_ = true;
        activeItem_.RemoveAll(data => skillToggle.SelectList.FindIndex(type => CheckSkillCategory(type, data.CharacterData)) < 0);
    }

    /// <summary>
    /// True when any non-null equipped command has the given button type. Null slots never match.
    /// </summary>
    private bool CheckSkillCategory(CommandProperty.ButtonType type, MenuCharacterData data) {
        var index = data.Data.EquipCommand.FindIndex(cmdData => {
            if (cmdData == null) {
                return false;
            }
            return cmdData.ButtonType == type;
        });
        return (index >= 0);
    }

    public void SetExceptYaorozu(YaorozuData data) {
        // Short-circuiting reads index 0 only when the count is exactly 1. If the list already
        // holds just this master id, it is left as is. Otherwise it is replaced with this single
        // entry.
        if ((exceptItem_.Count != 1) || (exceptItem_[0].MasterId != data.MasterId)) {
            ClearExceptYaorozu();
            AddExceptItem(data);
        }
    }

    /// <summary>
    /// Appends without checking for duplicates.
    /// </summary>
    public void AddExceptItem(YaorozuData data) {
        exceptItem_.Add(data);
    }

    public void ClearExceptYaorozu() {
        exceptItem_.Clear();
    }

    /// <summary>
    /// Moving each object to the last sibling in list order makes the grid lay the objects out in
    /// active-list order. Entries with no object are skipped.
    /// </summary>
    public void SortBy() {
        activeItem_.ForEach(data => {
            if (data.AttachObject != null) {
                data.AttachObject.transform.SetAsLastSibling();
            }
        });
    }
}
