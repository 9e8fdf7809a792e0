/// <summary>
/// Table variant that only shows the list: it sets up the shared table, hides both OK and Cancel,
/// and does nothing per frame.
/// </summary>
public class MenuYaorozuTable : MenuYaorozuTableBase {
    public MenuYaorozuTable(UnityEngine.Transform root, MenuYaorozuSortHolder holder, MenuProperty.SortType sortType, System.Action<MenuProperty.SortType> setSaveData, System.Action<MenuYaorozuInfo> addFunc = null){
        Initialize(root, holder, sortType, setSaveData, addFunc);

        Control.Layout.name = "MenuYaorozuTable";

        BtnCtrl.UseOkButton(false);
        BtnCtrl.UseCancelButton(false);
    }

    public sealed override void Update() {
    }
}
