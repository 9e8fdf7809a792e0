/*
 * Picks one of five menu modes from the DeliverParam that MenuManager carries and forwards Update,
 * FadeIn and FadeOut to the matching mode object. The back callback goes Home, except in party
 * edit entered from Preparation or FreeMapSelect. In those cases it returns there and restores
 * KeepData as the deliver object. Every back route saves local menu data after starting the scene
 * load.
 */
using System.Collections;
using UnityEngine;

public class MenuOrganizeManager : MonoBehaviour
{
    public enum Mode
    {
        PartyEdit = 0,		// パーティ編成
        YaorozuTable,		// 陰陽玉
        AssistTable,		// アシスト
        EquipmentTable,		// 装備
        ItemTable,			// アイテム
    }

    // 遷移で使うデータ
    public class DeliverParam
    {
        public DeliverParam(MenuOrganizeManager.Mode mode)
        {
            ModeId = mode;
        }

        public MenuOrganizeManager.Mode ModeId { get; private set; }

        /// <summary>
        /// Data meant for the previous scene. The back callbacks put it back as MenuManager's
        /// DeliverObject.
        /// </summary>
        public object KeepData { get; set; }
    }

    private Mode mode_ = Mode.PartyEdit;

    private MenuItemModeBase modeBase_ = null;

    void Awake()
    {
        mode_ = Mode.PartyEdit;
        MenuManager manager = SingletonBehaviour<MenuManager>.Instance;
        // With no manager, or a deliver object of another type, the mode stays PartyEdit.
        DeliverParam param = manager != null ? manager.DeliverObject as DeliverParam : null;
        if (param != null)
        {
            mode_ = param.ModeId;
        }

        System.Action callback = Back2Home;
        switch (mode_)
        {
        case Mode.PartyEdit:
            // Without a manager the previous scene counts as Home, so the callback stays
            // Back2Home.
            switch (manager != null ? manager.PrevScene : MenuManager.Scene.Home) {
            case MenuManager.Scene.Preparation:
                callback = Back2Preparation;
                break;
            case MenuManager.Scene.FreeMapSelect:
                callback = Back2FreeMap;
                break;
            }

            modeBase_ = new MenuYaorozuModeParty(transform);
            break;
        case Mode.YaorozuTable:
            modeBase_ = new MenuYaorozuModeTable(transform);
            break;
        case Mode.AssistTable:
            modeBase_ = new MenuYaorozuModeAssistCharacterTable(transform);
            break;
        case Mode.EquipmentTable:
            modeBase_ = new MenuItemModeEquipmentTable(transform);
            break;
        case Mode.ItemTable:
            modeBase_ = new MenuItemModeItemTable(transform);
            break;
        }

        // Only PartyEdit can change the callback; every other mode goes back to Home.
        modeBase_.Initialize(callback);
    }

    void Start()
    {
        // MenuRoot からは MenuManager経由で遷移してくるが、他で遷移この画面に飛んだ場合は常に表示する
        if (SingletonBehaviour<MenuManager>.Instance == null)
        {
            StartCoroutine(modeBase_.FadeIn());
        }

        // AssistTable has no case here, so no scene record is sent for it.
        switch (mode_) {
            case Mode.PartyEdit:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuPartyEdit);
                break;
            case Mode.YaorozuTable:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuYaorozuList);
                break;
            case Mode.EquipmentTable:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuEquipmentList);
                break;
            case Mode.ItemTable:
                Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuItemList);
                break;
        }
    }

    void Update()
    {

        modeBase_.Update();
    }

    private void Back2Home()
    {
        MenuManager.LoadStart(MenuManager.Scene.Home);
        Singleton<MenuLocalDataUtility>.Instance.Save();
    }

    private void Back2Preparation()
    {
        DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
        // The DeliverParam is swapped for its KeepData before loading, so Preparation receives the
        // data it handed over earlier.
        SingletonBehaviour<MenuManager>.Instance.DeliverObject = param != null ? param.KeepData : null;

        MenuManager.LoadStart(MenuManager.Scene.Preparation);
        Singleton<MenuLocalDataUtility>.Instance.Save();
    }

    private void Back2FreeMap()
    {
        DeliverParam param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as DeliverParam;
        // Same swap as Back2Preparation, before loading FreeMapSelect.
        SingletonBehaviour<MenuManager>.Instance.DeliverObject = param != null ? param.KeepData : null;

        MenuManager.LoadStart (MenuManager.Scene.FreeMapSelect);
        Singleton<MenuLocalDataUtility>.Instance.Save ();
    }

    public IEnumerator FadeIn()
    {
        yield return modeBase_.FadeIn();
    }

    public IEnumerator FadeOut()
    {
        yield return modeBase_.FadeOut();
    }
}
