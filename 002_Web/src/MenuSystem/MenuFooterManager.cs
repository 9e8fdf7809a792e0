/*
 * Runs the menu footer: a home button, shop and equipment balloons behind a toggle group, a gacha
 * button, a back button and a readout of today's steps or calories. Balloon toggle callbacks only
 * record which balloon animator should be open. Update notices each change and plays In on that
 * balloon and Out on the rest. A tap guard sibling closes any open balloon when tapped. Scene
 * changes run through ButtonEventCallback, which refuses while the header and footer are inactive,
 * closes the balloons and calls LoadStartWithGuard. The home and back-button coroutines share
 * isDoCoroutine_, so they never overlap.
 */
namespace MenuSystem
{
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    using UnityEngine.UI;
    using TMPro;


    public class MenuFooterManager : MenuHeaderFooterBase
    {
        private Button homeButton_;
        private GameObject homeOff_;
        private ToggleGroup toggleGroup_;
        private Transform toggleRoot_;

        private Transform listRoot_;
        /// <summary>
        /// Only the shop and equipment balloons are kept here, so Update and the gacha tutorial
        /// touch these two and never the gacha toggle.
        /// </summary>
        List<MenuFooterBalloonBase> balloonList_;

        MenuFooterBalloonShop balloonShop_;

        /// <summary>
        /// Animator of the balloon whose toggle last turned on, or null when none should be open;
        /// the toggle callback and CloseAllMenu write it, and Update reads it.
        /// </summary>
        private Animator openAnimator_;
        /// <summary>
        /// Value of openAnimator_ that Update last acted on; both start at null, so nothing
        /// animates until a toggle fires.
        /// </summary>
        private Animator keepAnimator_;

        /// <summary>
        /// Set when Open plays the OK sound and cleared when Close plays the cancel sound, so one
        /// open/close pair gives one of each; the home and gacha paths clear it so their closes
        /// make no sound.
        /// </summary>
        private bool isCallOn_;

        /// <summary>
        /// Busy flag shared by the home transition and back-button coroutines; a request that
        /// arrives while it is set is dropped, not queued.
        /// </summary>
        private bool isDoCoroutine_;

        private MenuFooterBackButton backButton_;

        private MenuFooterGachaButton gachaButton_;

        private MenuTutorialArrow tutorialArrow_;

        private GameObject todaysMoveObject_;
        private GameObject todaysKcalObject_;
        private TextMeshProUGUI todaysMoveText_;
        private TextMeshProUGUI todaysKcalText_;
        private bool isShowKcal_;

        private void Awake()
        {
            // The child named Footer carries the slide Animator, and TapGuard must be a sibling of
            // this object, which MenuHeaderFooterManager creates before adding this component.
            Transform footer = this.transform.Find("Footer");

            this.Animator = new MenuInOutAnimator(footer.GetComponent<Animator>());

            this.TapGuard = this.transform.parent.Find("TapGuard");

            this.tutorialArrow_ = new MenuTutorialArrow();

            this.openAnimator_ = null;
            this.keepAnimator_ = null;

            // Stays null until Start builds the shop balloon, so an earlier SetActiveBegginerPack
            // call does nothing.
            this.balloonShop_ = null;
        }

        private void Start()
        {
            // The footer attaches the click handler to the shared tap guard and adds a
            // MenuClickComponent only if the object has none yet.
            MenuClickComponent menuClick = this.TapGuard.gameObject.GetComponent<MenuClickComponent>();
            if (menuClick == null)
            {
                menuClick = this.TapGuard.gameObject.AddComponent<MenuClickComponent>();
            }

            menuClick.ClickEvent = new UnityEngine.Events.UnityAction(this.TapGuardCallback);

            Transform footerList = this.transform.Find("Footer");

            Transform layoutRoot = footerList.Find("BtnFooterList/Layout");

            Transform homeRoot = layoutRoot.Find("Home/BtnHome");
            this.homeButton_ = homeRoot.GetComponent<Button>();
            this.homeButton_.onClick.AddListener(this.HomeButtonCallback);

            this.homeOff_ = homeRoot.Find("Off").gameObject;

            this.backButton_ = new MenuFooterBackButton(layoutRoot.Find("Back/BtnBack"));

            this.toggleRoot_ = layoutRoot.Find("ToggleGroup");
            this.toggleGroup_ = this.toggleRoot_.GetComponent<ToggleGroup>();

            this.listRoot_ = footerList.Find("FooterMenuList");

            this.balloonList_ = new List<MenuFooterBalloonBase>();



            // Both balloons report through the same two callbacks; each takes its toggle from
            // under ToggleGroup and its panel from under FooterMenuList, and the equipment
            // balloon's toggle is the one named Item.
            this.balloonShop_ = new MenuFooterBalloonShop(this.toggleRoot_.Find("Shop"), this.listRoot_.Find("Shop"), this.ToggleEventCallback, this.ButtonEventCallback);
            
            MenuFooterBalloonOrganize balloonOrganize = new MenuFooterBalloonOrganize(this.toggleRoot_.Find("Item"), this.listRoot_.Find("Equipment"), this.ToggleEventCallback, this.ButtonEventCallback);

            this.balloonList_.Add(this.balloonShop_);
            this.balloonList_.Add(balloonOrganize);

            // ガチャ先払い特典は先払い特典を読み込んだら表示する
            SetActiveBegginerPack(false == LoadUserData.User.IsBoughtBegginerPack);

            // The gacha toggle's first child is used as a plain button, matching SetCurrentScene,
            // which treats the first child of each toggle root as its leaf.
            Transform gachaRoot = this.toggleRoot_.Find("Gacha").GetChild(0);
            this.gachaButton_ = new MenuFooterGachaButton(gachaRoot, this.GachaButtonCallback);

            this.isCallOn_ = false;

            this.isDoCoroutine_ = false;

            //--------------------------------
            // 本日の記録
            Transform dailyRoot = footerList.Find("BtnFooterList/Daily");
            this.todaysMoveObject_ = dailyRoot.Find("Step").gameObject;
            this.todaysKcalObject_ = dailyRoot.Find("Kcal").gameObject;
            this.todaysMoveText_ = this.todaysMoveObject_.transform.Find("Nomber").GetComponent<TextMeshProUGUI>();
            this.todaysKcalText_ = this.todaysKcalObject_.transform.Find("Nomber").GetComponent<TextMeshProUGUI>();

            // Start shows either steps or calories, following the locally saved preference; only
            // one of the two objects is active at a time.
            this.ShowTodaysLogs(Singleton<MenuLocalDataUtility>.Instance.IsShowLogsTodaysCalory());
            //--------------------------------
        }

        private void Update()
        {
            // This is a reference comparison, so the loop runs once per change of openAnimator_,
            // including a change to null. Example: with keep at null and the shop opened, the shop
            // gets Open and equipment gets Close; opening equipment next closes the shop and opens
            // equipment; CloseAllMenu then closes both.
            if (!object.ReferenceEquals(this.keepAnimator_, this.openAnimator_))
            {
                foreach (MenuFooterBalloonBase balloon in this.balloonList_)
                {
                    if (balloon.IsMyAnimator(this.openAnimator_))
                    {
                        this.Open(balloon.BalloonAnimator);
                    }
                    else
                    {
                        this.Close(balloon.BalloonAnimator);
                    }
                }

                this.keepAnimator_ = this.openAnimator_;
            }
        }

        public void CloseAllMenu()
        {
            // Clearing openAnimator_ directly makes the next Update close every balloon, whether
            // or not the toggles report their change.
            this.toggleGroup_.SetAllTogglesOff();
            this.openAnimator_ = null;
        }

        public void Open(Animator toggleAnimator)
        {
            // The tap guard follows the toggle group, so it blocks taps elsewhere while any
            // balloon toggle is on.
            this.SetTapGuard(this.toggleGroup_.AnyTogglesOn());

            // Animator triggers stay set until consumed, so a pending Out is reset first;
            // otherwise it could fire right after In and close the balloon again.
            toggleAnimator.ResetTrigger("Out");
            toggleAnimator.SetTrigger("In");

            AudioManager.PlaySe("SOk");

            this.isCallOn_ = true;

            // Close disables these buttons, so reopening re-enables each one and sends its
            // Animator to Normal; every button inside a balloon is expected to have an Animator.
            foreach (Button button in toggleAnimator.GetComponentsInChildren<Button>())
            {
                button.interactable = true;

                Animator ani = button.GetComponent<Animator>();
                ani.SetTrigger("Normal");
            }

            // Moving the header/footer panel to the end of its parent, and then the balloon to the
            // end of its own, draws the open balloon above its siblings.
            this.transform.parent.SetAsLastSibling();
            toggleAnimator.transform.SetAsLastSibling();
        }

        public void Close(Animator toggleAnimator)
        {
            // A balloon already in the Out or Hide state on layer 0 is left alone, so repeated
            // closes from Update neither retrigger Out nor replay the cancel sound.
            AnimatorStateInfo nowState = toggleAnimator.GetCurrentAnimatorStateInfo(0);
            if (nowState.IsName("Out") || nowState.IsName("Hide"))
            {
                return;
            }

            this.SetTapGuard(this.toggleGroup_.AnyTogglesOn());

            foreach (Button button in toggleAnimator.GetComponentsInChildren<Button>())
            {
                // Buttons are disabled before Out plays, so the panel cannot be clicked while it
                // slides away.
                button.interactable = false;
            }

            toggleAnimator.ResetTrigger("In");
            toggleAnimator.SetTrigger("Out");

            // Cancel plays only when no toggle remains on and an Open has played since the last
            // cancel. Example: switching from shop to equipment keeps a toggle on, so only the OK
            // sound from Open is heard.
            if (false == this.toggleGroup_.AnyTogglesOn() && this.isCallOn_)
            {
                AudioManager.PlaySe("SCancel");
                this.isCallOn_ = false;
            }
        }

        /// <summary>
        /// An off event clears openAnimator_ only if it names the balloon currently recorded, so
        /// when switching balloons the old one's off event cannot wipe the new one, whichever event
        /// arrives first.
        /// </summary>
        private void ToggleEventCallback(bool isTrue, Animator animator)
        {
            if (isTrue)
            {
                this.openAnimator_ = animator;
            }
            else
            {
                if (object.ReferenceEquals(this.openAnimator_, animator))
                {
                    this.openAnimator_ = null;
                }
            }
        }

        private void ButtonEventCallback(MenuManager.Scene sceneId)
        {
            // Without a MenuManager the guard is skipped and navigation goes ahead; with one, taps
            // are ignored while the header and footer are hidden.
            if (SingletonBehaviour<MenuManager>.IsValid && !SingletonBehaviour<MenuManager>.Instance.HeaderFooter.IsActive)
            {
                return;
            }

            this.CloseAllMenu();

            this.LoadStartWithGuard(sceneId);
        }

        private void GachaButtonCallback()
        {
            if (SingletonBehaviour<MenuManager>.IsValid && !SingletonBehaviour<MenuManager>.Instance.HeaderFooter.IsActive)
            {
                return;
            }

            // The OK sound plays here and isCallOn_ is cleared, so closing any open balloon
            // afterwards adds no cancel sound.
            AudioManager.PlaySe("SOk");

            this.isCallOn_ = false;

            this.ButtonEventCallback(MenuManager.Scene.Gacha);

            tutorialArrow_.Hide();
        }

        private void TapGuardCallback()
        {
            // Taps on the guard while no toggle is on do nothing; otherwise every balloon closes
            // and the guard turns off at once rather than waiting for Close.
            if (!this.toggleGroup_.AnyTogglesOn())
            {
                return;
            }

            this.CloseAllMenu();
            this.SetTapGuard(false);
        }

        public void SetCurrentScene(MenuManager.Scene sceneId)
        {
            // Everything is first reset to the unselected look: the home Off overlay is shown, and
            // for each toggle root child its first child's Toggle is switched off and its Off
            // overlay shown.
            this.homeOff_.SetActive(true);

            for (int i = 0; i < this.toggleRoot_.childCount; ++i)
            {
                Transform leaf = this.toggleRoot_.GetChild(i).GetChild(0);

                Toggle toggle = leaf.GetComponent<Toggle>();
                if (toggle != null)
                {
                    toggle.isOn = false;
                }

                Transform off = leaf.Find("Off");
                if (off != null)
                {
                    off.gameObject.SetActive(true);
                }
            }

            // Then only the current scene's entry loses its Off overlay. Example: Scene.Yaorozu
            // maps to Item, so the Item leaf shows as selected; a scene with no mapping gives an
            // empty string and leaves everything unselected.
            string toggleName = this.SceneId2ToggleName(sceneId);
            if (toggleName.Length > 0)
            {
                if (toggleName.CompareTo("Home") == 0)
                {
                    this.homeOff_.SetActive(false);
                }
                else
                {
                    // Gacha, Shop and Item must exist under ToggleGroup for their scenes to be
                    // highlighted.
                    Transform leaf = this.toggleRoot_.Find(toggleName);
                    Transform off = leaf.GetChild(0).Find("Off");
                    if (off != null)
                    {
                        off.gameObject.SetActive(false);
                    }
                }
            }
        }

        private string SceneId2ToggleName(MenuManager.Scene sceneId)
        {
            string toggleName = string.Empty;

            switch (sceneId)
            {
                case MenuManager.Scene.Gacha: toggleName = "Gacha"; break;
                case MenuManager.Scene.Shop: toggleName = "Shop"; break;
                // The Yaorozu and Item scenes both highlight the Item toggle.
                case MenuManager.Scene.Yaorozu: toggleName = "Item"; break;
                case MenuManager.Scene.Item: toggleName = "Item"; break;
                case MenuManager.Scene.Home: toggleName = "Home"; break;
                default: break;
            }

            return toggleName;
        }

        private void HomeButtonCallback()
        {
            // Balloons close without the cancel sound, even when the current scene is already
            // Home.
            this.isCallOn_ = false;

            this.CloseAllMenu();

            if (SingletonBehaviour<MenuManager>.Instance.CurrentScene == MenuManager.Scene.Home)
            {
                return;
            }

            // マルチホームなどの遷移処理中は、ボタンを切り替えたりしない
            if (this.isDoCoroutine_)
            {
                return;
            }

            // Cleared at the end of HomeButtonCallbackCoroutine; while it is set, further home
            // taps and back-button changes are dropped.
            this.isDoCoroutine_ = true;

            // 遷移するシーンに渡すデータを初期化しておく
            SingletonBehaviour<MenuManager>.Instance.DeliverObject = null;

            StartCoroutine(this.HomeButtonCallbackCoroutine());
        }

        private IEnumerator HomeButtonCallbackCoroutine()
        {
            // Defaults to 1, so outside a multiplayer room the Home load goes ahead without
            // asking.
            int selNo = 1;

            // マルチホーム時は離れる処理を行う
            if (SingletonBehaviour<MenuMultiPlayRoom>.IsValid)
            {
                //継続:1 抜ける:2
                yield return MenuMultiPlayRoom.LeaveAction((s) => 
                {
                    selNo = s;
                    return;
                });
            }

            // Only 1 loads Home; any other value from LeaveAction loads nothing, and the busy flag
            // is cleared either way.
            if (selNo == 1)
            {
                // ButtonEventCallback can still refuse here if the header and footer are inactive.
                this.ButtonEventCallback(MenuManager.Scene.Home);
            }

            // マルチホームなどの遷移処理中は、ボタンを切り替えたりしない
            this.isDoCoroutine_ = false;
        }

        /// <summary>
        /// These forward to the back-button wrapper built in Start, so Start must have run before
        /// any of them is called.
        /// </summary>
        public void RegisterBackButtonAction(System.Action action)
        {
            this.backButton_.RegisterAction(action);
        }

        public void PushBackButtonAction(System.Action action)
        {
            this.backButton_.PushAction(action);
        }

        public void PopBackButtonAction()
        {
            this.backButton_.PopAction();
        }

        public void SetBackButtonInteractable(bool isTrue)
        {
            // 遷移処理中は、ボタンを切り替えたりしない
            if (this.isDoCoroutine_)
            {
                return;
            }

            // StartCoroutine runs the coroutine up to its first yield at once, so when no wait is
            // needed the flag is already clear by the time this returns; only a pending wait for
            // the Normal animation makes later calls get dropped.
            this.isDoCoroutine_ = true;

            this.StartCoroutine(this.SetBackButtonInteractableCoroutine(isTrue));
        }

        private IEnumerator SetBackButtonInteractableCoroutine(bool isTrue)
        {
            // 遷移してくるときにアニメーション中だとボタンの制御がおかしくなっていたのを解消
            // 遷移前にボタンを戻しているのでここでちゃんと待つ。
            if (!isTrue && this.backButton_.IsInteractable())
            {
                // Enabling the button, or disabling one that is already not interactable, applies
                // at once; only disabling an interactable button waits for its Animator to reach
                // Normal.
                yield return new WaitUntil(() => this.backButton_.IsAnimate("Normal"));
            }

            this.backButton_.SetInteractable(isTrue);

            // 遷移処理中は、ボタンを切り替えたりしない
            this.isDoCoroutine_ = false;
        }

        /// <summary>
        /// 本日の記録をセットする
        /// </summary>
        /// <param name="moveDistance">歩行距離（単位：m）</param>
        public void SetTodaysLogs(float moveDistance)
        {
            // Metres are shown as kilometres with two decimals. Example: 1234 m gives 1.234 and
            // the text 1.23.
            float km = moveDistance / 1000f;
            string nowText = km.ToString("f2");

            // 前回と同じ表示テキストだったら何もしない
            if (this.todaysMoveText_.text.CompareTo(nowText) == 0)
            {
                return;
            }

            //----------
            // 表示テキストを差し替え
            this.todaysMoveText_.text = nowText;

            // Calories come from the full metre distance, not the rounded kilometres, and are
            // shown with no decimals.
            this.todaysKcalText_.text = PlayerStatisticsData.CalcBurnedCaloriesByDistance(moveDistance).ToString("f0");
        }

        /// <summary>
        /// 本日の記録の表示モードをセット
        /// </summary>
        /// <param name="isShowKcal">true:Kcal表示,false:歩行距離表示</param>
        public void ShowTodaysLogs(bool isShowKcal)
        {
            // Only visibility changes here; SetTodaysLogs keeps both texts up to date whichever
            // one is shown.
            this.isShowKcal_ = isShowKcal;
            this.todaysMoveObject_.SetActive(!this.isShowKcal_);
            this.todaysKcalObject_.SetActive(this.isShowKcal_);
        }

        #region ガチャチュートリアル先払い特典

        /// <summary>
        /// ガチャチュートリアル用の矢印生成
        /// </summary>
        public void CreateGuideTutorialGacha()
        {
            // チュートリアル再スタート処理の最終行程がガチャの場合
            // ガチャボタンに矢印を表示するように
            switch (LoadUserData.User.PlayerDoneCondition)
            {
                // Only the None, TutorialQuest and TutorialGacha conditions go on toward showing
                // the arrow; every other condition returns at once.
                case MenuProperty.PlayerDone.None:
                case MenuProperty.PlayerDone.TutorialQuest:
                    // 3人目のヒーローが手に入っていない
                    break;
                case MenuProperty.PlayerDone.TutorialGacha:
                    // チュートリアルガチャまで終了している
                    break;
                default:
                    return;
            }

            // 復帰終了している場合には矢印を表示しない
            if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete)
            {
                return;
            }

            // ガチャボタンに矢印を表示します。
            tutorialArrow_.Create();

            // The arrow is placed under the Gacha toggle root, at the local position of its first
            // child, which is the gacha button.
            tutorialArrow_.Show(this.toggleRoot_.Find("Gacha"), this.toggleRoot_.Find("Gacha").GetChild(0).localPosition);

            // The home button and both balloon toggles stop reacting to taps while the arrow is
            // up; the gacha and back buttons stay usable.
            this.homeButton_.enabled = false;

            foreach (MenuFooterBalloonBase balloon in balloonList_)
            {
                Toggle toggle = balloon.ToggleComponent;

                toggle.enabled = false;
            }
        }

        /// <summary>
        /// ガチャチュートリアル用の矢印破棄
        /// </summary>
        public void DestroyGuideTutorialGacha()
        {
            // チュートリアル再スタート処理の最終行程がガチャの場合
            // ガチャボタンに矢印を表示するように
            switch (LoadUserData.User.PlayerDoneCondition)
            {
                // Applies the same condition and restore-point checks as CreateGuideTutorialGacha
                // before removing the arrow and re-enabling the home button and balloon toggles.
                case MenuProperty.PlayerDone.None:
                case MenuProperty.PlayerDone.TutorialQuest:
                    // 3人目のヒーローが手に入っていない
                    break;
                case MenuProperty.PlayerDone.TutorialGacha:
                    // チュートリアルガチャまで終了している
                    break;
                default:
                    return;
            }

            // 復帰終了している場合は何もしない
            if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.Complete)
            {
                return;
            }

            // ガチャボタンの矢印を消します。
            tutorialArrow_.Destroy();

            this.homeButton_.enabled = true;

            foreach (MenuFooterBalloonBase balloon in balloonList_)
            {
                Toggle toggle = balloon.ToggleComponent;

                toggle.enabled = true;
            }

        }

        #endregion

        #region ガチャ先払い

        /// <summary>
        /// ショップの先払い表示を表示するかどうか
        /// </summary>
        public void SetActiveBegginerPack(bool isActive)
        {
            // Start calls this once the shop balloon exists, passing true only while the beginner
            // pack is unbought; earlier calls, and a shop without that object, return without
            // effect.
            if (this.balloonShop_ == null)
            {
                return;
            }

            if (this.balloonShop_.BegginerPackObject == null)
            {
                return;
            }

            this.balloonShop_.BegginerPackObject.SetActive(isActive);
        }

        #endregion
    }
}
