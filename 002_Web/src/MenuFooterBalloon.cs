/*
 * Builds footer balloons, each pairing a footer toggle with a pop-up panel of buttons. The
 * abstract base reports every toggle change, together with the panel Animator, to a callback from
 * the caller. It also runs panel button presses through a coroutine that may first ask to leave a
 * multiplayer room. The Organize and Shop subclasses look up their buttons under
 * "FooterMenu/Layout" and mark each one non-interactable. A press stores a mode or shop type in
 * MenuManager.DeliverObject and then hands a target scene to the caller's scene callback. The
 * Gacha subclass adds nothing to the base.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;

#region Base
public abstract class MenuFooterBalloonBase
{
    private GameObject isOnObject_;

    /// <summary>
    /// Receives the toggle's new state and the panel Animator. It is invoked without a null check,
    /// so constructors must supply one.
    /// </summary>
    private Action<bool, Animator> callback_ = null;

    private Impl button_ = null;
    private Impl toggle_ = null;
    private Toggle toggleComp_;

    public MenuFooterBalloonBase(Transform toggleRoot, Transform buttonRoot, Action<bool, Animator> callback)
    {
        callback_ = callback;

        // The toggle wrapper is built from the first child of toggleRoot, not from toggleRoot
        // itself.
        toggle_ = new Impl(toggleRoot.GetChild(0));
        button_ = new Impl(buttonRoot);
        button_.animator_.gameObject.SetActive(true);

        toggleComp_ = toggle_.root_.GetComponent<Toggle>();
        isOnObject_ = toggle_.root_.Find("IsOn").gameObject;
        toggleComp_.onValueChanged.AddListener(ToggleChange);
        // This needs callback_ to be assigned first. It runs the callback once with false and
        // hides the IsOn marker, so the balloon starts closed.
        this.ToggleChange(false);

        var toggleEvent = toggle_.root_.GetComponent<ToggleEventComponent>();
        toggleEvent.IsCallSe = false;
    }

    protected Transform ButtonRoot
    {
        get { return button_.root_; }
    }
    public Toggle ToggleComponent
    {
        get { return toggleComp_; }
    }
    public Animator BalloonAnimator
    {
        get
        {
            return button_.animator_;
        }
    }
    void ToggleChange(bool isTrue)
    {
        // The callback runs before the toggle animation. The "Off" trigger fires on every change,
        // whether the toggle turned on or off, while the IsOn object follows the new state.
        callback_(isTrue, button_.animator_);
        toggle_.animator_.SetTrigger("Off");
        isOnObject_.SetActive(isTrue);
    }
    protected void ButtonCallback(Action buttonAction)
    {
        // Each press adds a new MenuCoroutineComponent to the panel's GameObject to host the
        // coroutine.
        MenuCoroutineComponent component = ButtonRoot.gameObject.AddComponent<MenuCoroutineComponent>();

        component.SetCoroutine(new MenuCoroutineFunc<Action>(ButtonCallbackCoroutine, buttonAction));
    }
    IEnumerator ButtonCallbackCoroutine(Action buttonAction)
    {
        // selNo defaults to 1, so outside a multiplayer room the action runs at once. Inside a
        // room, the value LeaveAction reports decides, and anything other than 1 drops the action.
        int selNo = 1;

        if (MenuMultiPlayRoom.IsValid)
        {
            yield return MenuMultiPlayRoom.LeaveAction((select) => { selNo = select; });
        }

        if (selNo == 1)
        {
            buttonAction();
        }
    }
    public bool IsMyAnimator(Animator animator)
    {
        // Compares by reference, so a caller holding only an Animator, such as the one passed to
        // the toggle callback, can tell which balloon it belongs to.
        if (object.ReferenceEquals(animator, button_.animator_))
        {
            return true;
        }
        return false;
    }
    //*****************************************************************
    private class Impl
    {
        public Transform root_ = null;

        public Animator animator_ = null;

        /// <summary>
        /// Pairs a Transform with the Animator on that same object. Both the toggle and the panel
        /// are wrapped this way.
        /// </summary>
        public Impl(Transform root)
        {
            root_ = root;
            animator_ = root.GetComponent<Animator>();
        }
    }
}
#endregion
#region Gacha
public class MenuFooterBalloonGacha : MenuFooterBalloonBase
{
    public MenuFooterBalloonGacha(Transform toggleRoot, Transform buttonRoot
        , Action<bool, Animator> toggleCB, Action<MenuManager.Scene> buttonCB) :
        base(toggleRoot, buttonRoot, toggleCB)
    {
    }

}
#endregion
#region Organize
public class MenuFooterBalloonOrganize : MenuFooterBalloonBase
{
    Action<MenuManager.Scene> buttonCB_ = null;

    public MenuFooterBalloonOrganize(Transform toggleRoot, Transform buttonRoot
        , Action<bool, Animator> toggleCB, Action<MenuManager.Scene> buttonCB) :
        base(toggleRoot, buttonRoot, toggleCB)
    {
        // All five buttons must exist at "<name>/BtnFooterMenu" under this layout node, or
        // GetComponent is called on a null Transform.
        Transform root = ButtonRoot.Find("FooterMenu/Layout");

        this.buttonCB_ = buttonCB;

        Button btn = root.Find("Party/BtnFooterMenu").GetComponent<Button>();
        // Each listener passes its action to the base ButtonCallback, so the multiplayer-leave
        // check always comes first.
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.PartyButtonAction(); });
        });
        btn.interactable = false;

        btn = root.Find("YaoyorozuList/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.YaorozuTableButtonAction(); });
        });
        btn.interactable = false;

        btn = root.Find("AssistList/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.AssistTableButtonAction(); });
        });
        btn.interactable = false;

        btn = root.Find("List/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.EquipmentTableButtonAction(); });
        });
        btn.interactable = false;

        btn = root.Find("MaterialList/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.ItemTableButtonAction(); });
        });
        btn.interactable = false;
    }

    private void PartyButtonAction()
    {
        // Party editing and the two list tables here go to the Yaorozu scene. The equipment and
        // item tables below go to the Item scene.
        ButtonAction(MenuOrganizeManager.Mode.PartyEdit, MenuManager.Scene.Yaorozu);
    }

    private void YaorozuTableButtonAction()
    {
        ButtonAction(MenuOrganizeManager.Mode.YaorozuTable, MenuManager.Scene.Yaorozu);
    }

    private void AssistTableButtonAction()
    {
        ButtonAction(MenuOrganizeManager.Mode.AssistTable, MenuManager.Scene.Yaorozu);
    }

    private void EquipmentTableButtonAction()
    {
        ButtonAction(MenuOrganizeManager.Mode.EquipmentTable, MenuManager.Scene.Item);
    }

    private void ItemTableButtonAction()
    {
        ButtonAction(MenuOrganizeManager.Mode.ItemTable, MenuManager.Scene.Item);
    }

    private void ButtonAction(MenuOrganizeManager.Mode modeId, MenuManager.Scene sceneId)
    {
        // The mode is stored on the MenuManager singleton before buttonCB_ runs, so the parameter
        // is already in place when the callback acts on sceneId.
        SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuOrganizeManager.DeliverParam(modeId);

        buttonCB_(sceneId);
    }
}
#endregion
#region Shop
public class MenuFooterBalloonShop : MenuFooterBalloonBase
{
    Action<MenuManager.Scene> buttonCB_ = null;

    private GameObject begginerPack_ = null;

    public MenuFooterBalloonShop(Transform toggleRoot, Transform buttonRoot
        , Action<bool, Animator> toggleCB, Action<MenuManager.Scene> buttonCB) :
        base(toggleRoot, buttonRoot, toggleCB)
    {
        Transform root = ButtonRoot.Find("FooterMenu/Layout");

        buttonCB_ = buttonCB;

        Button btn = root.Find("SpiritBall/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.SpiritBallButtonAction(); });
        });
        btn.interactable = false;

        btn = root.Find("BoxExtension/BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.BoxExpondButtonAction(); });
        });
        btn.interactable = false;

        // The beginner pack entry is found directly under the layout. Its whole GameObject is kept
        // so that BegginerPackObject can expose it to callers.
        Transform childRoot = root.Find("BegginerPack");
        begginerPack_ = childRoot.gameObject;
        btn = childRoot.Find("BtnFooterMenu").GetComponent<Button>();
        btn.onClick.AddListener(() => {
            ButtonCallback(() => { this.BeginnerPackButtonAction(); });
        });
        btn.interactable = false;

    }
    public GameObject BegginerPackObject
    {
        get
        {
            return begginerPack_;
        }
    }
    private void SpiritBallButtonAction()
    {
        ButtonAction(MenuShopManager.Type.SpiritBall);
    }

    private void BoxExpondButtonAction()
    {
        ButtonAction(MenuShopManager.Type.BoxExpond);
    }

    private void BeginnerPackButtonAction()
    {
        ButtonAction(MenuShopManager.Type.BeginnerPack);
    }

    private void ButtonAction(MenuShopManager.Type typeId)
    {
        // All three shop buttons lead to the Shop scene. Only the Type stored in the deliver
        // parameter tells them apart.
        SingletonBehaviour<MenuManager>.Instance.DeliverObject = new MenuShopManager.DeliverParam(typeId);

        buttonCB_(MenuManager.Scene.Shop);
    }
}
#endregion
