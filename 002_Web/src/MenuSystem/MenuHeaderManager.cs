/*
 * Runs the menu header: the player name, the zenny and spirit-ball counts, a status bar, and
 * buttons that open player info and the shop. Awake prepares the animator and status bar.
 * ProcStart waits for user data before it wires the buttons and texts, and Update does nothing
 * until then and afterwards rewrites the counts every frame. Both navigation buttons use the same
 * sequence: skip if already in the target scene, if the header and footer are inactive or if the
 * tutorial is unfinished; then a coroutine lets a multiplayer room confirm leaving before
 * DeliverObject is set and LoadStartWithGuard runs.
 */
namespace MenuSystem
{
    using System.Collections;
    using UnityEngine;

    using UnityEngine.UI;
    using TMPro;


    public class MenuHeaderManager : MenuHeaderFooterBase
    {
        private Button chargeBtn_;

        private GameObject sun_;

        private StatusBar status_;

        private TextMeshProUGUI zennyText_;
        private TextMeshProUGUI chargedText_;

        private bool isStart_;

        private void Awake()
        {
            Transform header = this.transform.Find("Header");

            this.Animator = new MenuInOutAnimator(header.GetComponent<Animator>());

            this.TapGuard = this.transform.parent.Find("TapGuard");

            status_ = new StatusBar();
            status_.Initialize(header.Find("PosStatusBar"), this);

            // The prefab's Sun button is removed here, and ProcStart adds a fresh Button once user
            // data has loaded, so its only listener is GotoPlayerInfoCallback.
            Button button = this.transform.Find("Header/Sun/Button").GetComponent<Button>();
            Destroy(button);
        }

        private void Start()
        {
            // ProcStart runs through a MenuCoroutineComponent added to this object rather than
            // through StartCoroutine.
            MenuCoroutineComponent mcr = this.gameObject.AddComponent<MenuCoroutineComponent>();
            mcr.SetCoroutine(new MenuCoroutineFunc(ProcStart));
        }

        private IEnumerator ProcStart()
        {
            // Keeps Update away from the text fields, which stay null until user data has loaded.
            isStart_ = false;
            yield return new WaitUntil(() => MenuRoot.IsLoadedUserData == true);

            Transform sunRoot = this.transform.Find("Header/Sun");
            this.sun_ = sunRoot.Find("Button").gameObject;
            this.SetPlayerName(Singleton<LoadUserData>.Instance.Data.Player.Name);

            Button sunBtn = this.sun_.AddComponent<Button>();
            sunBtn.onClick.AddListener(this.GotoPlayerInfoCallback);

            Transform chargedRoot = this.gameObject.transform.Find("Header/FrameSpiritball");
            this.chargedText_ = chargedRoot.transform.Find("TextSpritball").GetComponent<TextMeshProUGUI>();
            this.chargedText_.text = Singleton<LoadUserData>.Instance.Data.Player.AllSpiritBall.ToString();

            this.chargeBtn_ = chargedRoot.GetComponent<Button>();
            // The spirit-ball frame itself is the charge button and opens the shop.
            this.chargeBtn_.onClick.AddListener(this.GoToShopCallback);

            Transform zennyRoot = this.gameObject.transform.Find("Header/FrameZenny");
            this.zennyText_ = zennyRoot.transform.Find("TextZenny").GetComponent<TextMeshProUGUI>();
            this.zennyText_.text = Singleton<LoadUserData>.Instance.Data.Player.DisplayZenny.ToString();

            isStart_ = true;
            yield return null;
        }

        private void Update()
        {
            if (!isStart_)
            {
                return;
            }

            // こまめに更新
            this.zennyText_.text = Singleton<LoadUserData>.Instance.Data.Player.DisplayZenny.ToString();
            // Both counts are read from player data on every frame, so changes elsewhere show
            // without any notification.
            this.chargedText_.text = Singleton<LoadUserData>.Instance.Data.Player.AllSpiritBall.ToString();

            // The status bar is also advanced here, and only after ProcStart has finished.
            if (this.status_ != null)
            {
                this.status_.Update();
            }
        }

        private void GotoPlayerInfoCallback()
        {
            // The checks run in order: already in Option, header and footer inactive, tutorial not
            // complete; only a tap that passes all three plays the OK sound.
            if (SingletonBehaviour<MenuManager>.Instance.CurrentScene == MenuManager.Scene.Option)
            {
                return;
            }

            // ヘッダー、フッター操作用UIが動いてる間は遷移しない
            if (!SingletonBehaviour<MenuManager>.Instance.HeaderFooter.IsActive)
            {
                return;
            }

            // チュートリアル中は遷移しない
            if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
            {
                return;
            }

            AudioManager.PlaySe("SOk");

            StartCoroutine(GotoPlayerInfoCallbackCoroutine());
        }

        private IEnumerator GotoPlayerInfoCallbackCoroutine()
        {
            int selNo = 1;

            // マルチホーム時は終了確認
            if (SingletonBehaviour<MenuMultiPlayRoom>.IsValid)
            {
                //継続:1 抜ける:2
                yield return MenuMultiPlayRoom.LeaveAction((s) => 
                {
                    selNo = s;
                    return;
                });
            }

            // Any value other than 1 from LeaveAction cancels the move; on 1 the Option scene
            // receives PlayerInfo mode through DeliverObject.
            if (selNo == 1)
            {
                // 遷移するシーンに渡すデータを初期化しておく
                SingletonBehaviour<MenuManager>.Instance.DeliverObject
                        = new MenuOptionManager.DeliverParam
                            (
                                    MenuOptionManager.Mode.PlayerInfo
                            );

                this.LoadStartWithGuard(MenuManager.Scene.Option);
            }
        }

        private void GoToShopCallback()
        {
            // Same checks as the player-info button, but against the Shop scene.
            if (SingletonBehaviour<MenuManager>.Instance.CurrentScene == MenuManager.Scene.Shop)
            {
                return;
            }

            // ヘッダー、フッター操作用UIが動いてる間は遷移しない
            if (!SingletonBehaviour<MenuManager>.Instance.HeaderFooter.IsActive)
            {
                return;
            }

            // チュートリアル中は遷移しない
            if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
            {
                return;
            }

            AudioManager.PlaySe("SOk");

            StartCoroutine(GoToShopCallbackCoroutine());
        }

        private IEnumerator GoToShopCallbackCoroutine()
        {
            int selNo = 1;

            // マルチホーム時は終了確認
            if (SingletonBehaviour<MenuMultiPlayRoom>.IsValid)
            {
                //継続:1 抜ける:2
                yield return MenuMultiPlayRoom.LeaveAction((s) => 
                {
                    selNo = s;
                    return;
                });
            }

            // On 1 the Shop scene receives the SpiritBall type through DeliverObject before the
            // load.
            if (selNo == 1)
            {
                // 遷移するシーンに渡すデータを初期化しておく
                SingletonBehaviour<MenuManager>.Instance.DeliverObject
                        = new MenuShopManager.DeliverParam
                            (
                                    MenuShopManager.Type.SpiritBall
                            );

                this.LoadStartWithGuard(MenuManager.Scene.Shop);
            }
        }

        public void SetPlayerName(string name)
        {
            // The text is looked up again on each call, so this works before ProcStart has run.
            TextMeshProUGUI playerName = this.transform.Find("Header/Sun/Player/PlayerName").GetComponent<TextMeshProUGUI>();
            playerName.text = name;
        }
    }
}
