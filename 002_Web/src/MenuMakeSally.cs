/*
 * Drives the pre-battle screen for a chosen quest. It shows the quest plate and the swipeable
 * party, reacts to taps and long presses on the four member slots, and starts either a
 * single-player sally or a multiplayer lobby flow. Quest, helper and party choices travel through
 * MenuManager's DeliverObject, which holds either a BaseSelect or a MultiQuestSelect that wraps
 * one. The owner calls Update each frame and reads ResultId. resultId_ works as a small state
 * machine: it blocks new actions while one is pending and is reset through ClearResultId. Scene
 * loads run on a coroutine component added to the root object, with LoadSceneCoroutine wrapping
 * the action for each mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuMakeSally {
    /// <summary>
    /// Outcome that the owner reads through ResultId. While it is anything other than None, the
    /// sally, multiplayer and back handlers ignore further input, and so does the long-press detail
    /// branch.
    /// </summary>
    public enum Result {
        None,
        ToDetail,
        ToLoadSally,
        ToBack,
    }

    // ===================================================
    // 変数
    // ===================================================
    private readonly starling.CachedGameObject cacheObj_ = new starling.CachedGameObject(
            "UI/BattleSelect/BattleBefore"
            );

    private MenuAnimatorObject animObject_ = null;
    private MenuMilestone milestone_ = null;

    private Transform parent_ = null;
    private GameObject rootObject_ = null;
    // フリーの決定ボタン
    private ExButton sallyBtn_ = null;
    private Camera camera_ = null;
    private MenuHelperData helperData_ = null;
    private MenuSallyMembers members_ = null;
    private MenuQuestSelectDialog rewardDialog_;
    private Result resultId_ = Result.None;


    // ====================================================
    // 生成と破棄
    // ====================================================

    public MenuMakeSally(Transform parent, Camera camera) {
        parent_ = parent;
        camera_ = camera;

        animObject_ = new MenuAnimatorObject(parent, cacheObj_.I, "BattleBefore");
        rootObject_ = animObject_.RootObject;

        milestone_ = new MenuMilestone(parent, parent.name + "Milestone");

        // ボタンなどの初期化
        Transform posBase = rootObject_.transform.Find("Base");

        sallyBtn_ = posBase.Find("BtnSally").GetComponent<ExButton>();
        // For a multiplayer quest, SetupQuestInfo hides this button and points sallyBtn_ at the
        // host or entry button, so this listener only fires in single-player mode.
        sallyBtn_.onClick.AddListener(LoadSallyScene);
        sallyBtn_.SetButtonSE(ExButton.SEType.None);

        MenuCharacterData helperData = null;
        // When DeliverObject is a MultiQuestSelect, its SelectData is used instead, so both modes
        // share the BaseSelect handling below.
        var data = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.BaseSelect;
        if(data == null) {
            var multiData = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
            data = multiData.SelectData;
        }
        if(data != null) {
            milestone_.Title.text = MixedTextMasterData.GetValue("MenuTitleMakeSallyQuest");
            // SetupQuestInfo runs before members_ is created, and it may swap sallyBtn_ for a
            // multiplayer button.
            SetupQuestInfo(data);
            // With no helper delivered, helperData stays null and the members view shows the
            // fourth slot as empty.
            if(data.Helper != null) {
                helperData = data.Helper.CharacterData;
                helperData_ = data.Helper;
            }
        }
        // メンバーの初期化
        members_ = new MenuSallyMembers(posBase, camera_, helperData);

        // 画面の初期化
        ClearResultId();
    }


    // ====================================================
    // プロパティ
    // ====================================================
    public Result ResultId {
        get {
            return resultId_;
        }
    }


    // ====================================================
    // パブリック関数
    // ====================================================
    public void Update() {
        // While a load coroutine runs, no input is processed and the sally button keeps its last
        // interactable state until LoadSceneCoroutine clears the result.
        if(resultId_ == Result.ToLoadSally) {
            return;
        }

        // In detail mode this screen waits for the detail view's back flag. When the flag is set,
        // it hides the detail, asks the members view to rebuild the front plate, and shows itself
        // again. The selection is cleared on every frame here, so no stale index survives the
        // return.
        if(resultId_ == Result.ToDetail) {
            var detail = SingletonBehaviour<MenuManager>.Instance.YaorozuDetail;
            if(detail != null && detail.IsBack == true) {
                detail.ClearBackFlag();
                detail.SetActive(false);
                members_.IsUpdateMember = true;
                // 前画面を表示
                SetActive(true);
                ClearResultId();
            }
            members_.ClearSelectIndex();
            return;
        }
        members_.Update();
        // SelectIndex is -1 when nothing was hit. Values 0 to 2 are party slots and 3 is the
        // helper slot, in the order MenuSallyMembers builds them.
        if(members_.SelectIndex >= 0) {
            // 詳細画面へ遷移
            if(members_.IsLongPress == true) {
                MenuYaorozuDetail.Mode mode = MenuYaorozuDetail.Mode.Simple;
                // Indices 0 to 2 are party slots and 3 is the helper. The helper data is null
                // if no helper was set.
                MenuCharacterData data = (helperData_ != null) ? helperData_.CharacterData : null;
                if(members_.SelectIndex < 3) {
                    mode = MenuYaorozuDetail.Mode.Default;
                    data = members_.GetCurrentMemberData(members_.SelectIndex);
                }
                // An empty slot yields null data, so nothing opens. The None check stops a long
                // press from opening the detail while a back or a load is pending.
                if((data != null) && (resultId_ == Result.None)) {
                    MenuYaorozuDetail detail = SingletonBehaviour<MenuManager>.Instance.CreateYaorozuDetail();
                    detail.Initialize(mode);
                    detail.SetYaorozuData(data);
                    detail.SetActive(true);
                    resultId_ = Result.ToDetail;
                    SetActive(false);
                    AudioManager.PlaySe("SOk");
                }
            }
            else {
                // A short tap on a party slot stores the current DeliverObject as KeepData inside
                // the party-edit parameter, so the quest selection travels with it, and then loads
                // the Yaorozu scene.
                if(members_.SelectIndex < 3) {
                    AudioManager.PlaySe("SOk");
                    MenuOrganizeManager.DeliverParam param = new MenuOrganizeManager.DeliverParam(MenuOrganizeManager.Mode.PartyEdit);
                    param.KeepData = SingletonBehaviour<MenuManager>.Instance.DeliverObject;
                    SingletonBehaviour<MenuManager>.Instance.DeliverObject = param;
                    MenuManager.LoadStart(MenuManager.Scene.Yaorozu);
                }
                else {
                    AudioManager.PlaySe("SCancel");
                    BackButtonCallback();
                }
            }
            members_.ClearSelectIndex();
        }
        // The sally button is disabled while the plates are swiping and whenever any slot of the
        // current party in the stored user data is null; this check runs on every frame.
        UserData userData = Singleton<LoadUserData>.Instance.Data;
        int curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
        PartyData partyData = userData.PartyList[curPartyIndex];
        sallyBtn_.interactable = (members_.IsSwipeMoving == false);
        // 誰かいなかったらSallyできないから
        foreach(MenuCharacterData data in partyData.YaorozuList) {
            if(data == null) {
                sallyBtn_.interactable = false;
            }
        }
    }

    /// <summary>
    /// Stores the helper, marks the members view for a redraw, and writes the helper into whichever
    /// delivered parameter is present, so a later load uses the new one. Before members_ exists,
    /// only the field changes.
    /// </summary>
    public void SetHelperData(MenuHelperData data) {
        helperData_ = data;
        if(members_ != null) {
            members_.SetHelperData(helperData_.CharacterData);
            var selectData = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.BaseSelect;
            if(selectData != null) {
                selectData.Helper = helperData_;
            }
            else {
                var multiSelect = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
                multiSelect.SelectData.Helper = helperData_;
            }
        }
    }

    /// <summary>
    /// A second click while anything is pending is ignored. ToLoadSally freezes Update until
    /// LoadSceneCoroutine sets the result back to None.
    /// </summary>
    private void LoadSallyScene() {
        if(resultId_ != Result.None) {
            return;
        }
        resultId_ = Result.ToLoadSally;

        // Animatorをフェードで使っているのでコルーチンにできない＆それをする用が見つからないのでActionにして子オブジェクトでやらせる運び
        MenuCoroutineComponent comp = rootObject_.AddComponent<MenuCoroutineComponent>();
        // LoadSceneCoroutine receives LoadSallyAction and runs it only if the equipment stock
        // check passes.
        comp.SetCoroutine(new MenuCoroutineFunc<System.Func<IEnumerator>>(LoadSceneCoroutine, LoadSallyAction));
    }

    /// <summary>
    /// Same flow as LoadSallyScene, but it runs the multiplayer action. It is bound only to the
    /// multiplayer host or entry button.
    /// </summary>
    private void LoadMultiPlayScene() {
        if(resultId_ != Result.None) {
            return;
        }
        resultId_ = Result.ToLoadSally;

        MenuCoroutineComponent comp = rootObject_.AddComponent<MenuCoroutineComponent>();
        comp.SetCoroutine(new MenuCoroutineFunc<System.Func<IEnumerator>>(LoadSceneCoroutine, LoadMultiPlayAction));
    }

    /// <summary>
    /// MenuMakeSallyの終わり待ちを行う
    /// </summary>
    private IEnumerator LoadSceneCoroutine(System.Func<IEnumerator> func) {
        // When the stock check reports an overflow, the coroutine waits until MenuCommonDialog is
        // no longer showing and skips the transition.
        bool isEnableLoad = true;
        bool isStockOver = MenuCommonDialog.CheckEquipmentStockOver();
        if(isStockOver) {
            // 在庫数オーバー起こし
            AudioManager.PlaySe("SOk");
            yield return new WaitWhile(() => MenuCommonDialog.IsShowing);
            isEnableLoad = false;
        }

        if(isEnableLoad) {
            // 遷移
            yield return func();
        }
        // 終わる時はクリア
        ClearResultId();

        yield return null;
    }

    /// <summary>
    /// True when any id in the forbidden list matches the character by either of the two rules
    /// below.
    /// </summary>
    private bool CheckInhibitId(int[] inhibitIds, MenuCharacterData data) {
        return IEnumerableEx.FindIndex(inhibitIds, (id) => { return CheckInhibitId(id, data.Data); }) >= 0;
    }

    /// <summary>
    /// Example: for forbidden id 10, a character with MasterId 10 matches on the first check. One
    /// with MasterId 25 whose sameYaorozuId_ is 10 matches on the second.
    /// </summary>
    private bool CheckInhibitId(int inhibitId, YaorozuData data) {
        // 元IDとの比較
        if(inhibitId == data.MasterId) {
            return true;
        }
        // 派生の比較
        return inhibitId == data.masterData_.sameYaorozuId_;
    }

    /// <summary>
    /// クエストの報酬画面
    /// </summary>
    private void SetupQuestInfo(MenuSallyParam.BaseSelect param) {
        var localData = Singleton<MenuLocalDataUtility>.Instance;
        // 報酬画面のセットアップ
        rewardDialog_ = new MenuQuestSelectDialog(parent_);
        // The reward dialog is created at zero scale, so it starts invisible on this screen.
        rewardDialog_.RootObject.transform.localScale = Vector3.zero;
        Transform posBase = rootObject_.transform.Find("Base/QuestContent/PosQuestPlate");

        // The plate opens with the saved difficulty. The branch below forces Normal for any quest
        // type other than Event.
        var plate = new MenuQuestPlate(posBase, "QuestInfo", Singleton<LocalSaveData.Body>.Instance.questDifficulty_,
            rewardDialog_);
        if(param != null) {
            plate.Setup(param.MasterData, localData.IsClearedQuestId(param.MasterData.id_));
            // イベントクエストじゃなかったら普通
            if(param.MasterData.type_ != QuestType.Event) {
                plate.SetQuestDifficulty(MenuQuestSelect.Difficulty.Normal);
            }
            var multi = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
            // Multiplayer: the free sally button is hidden. The host gets the decision button and
            // a guest gets the entry button. sallyBtn_ then refers to that button's inner Btn, so
            // the interactable rules in Update apply to it.
            if(multi != null) {
                sallyBtn_.gameObject.SetActive(false);
                var btn = multi.IsHost ? "Base/BtnMultiDecision" : "Base/BtnMultiEntry";
                var multiBtn = rootObject_.transform.Find(btn);
                multiBtn.gameObject.SetActive(true);
                sallyBtn_ = multiBtn.Find("Btn").GetComponent<ExButton>();
                sallyBtn_.onClick.AddListener(LoadMultiPlayScene);
            }
        }
    }

    /// <summary>
    /// リザルトIDのクリア
    /// </summary>
    public void ClearResultId() {
        resultId_ = Result.None;
    }

    /// <summary>
    /// Only records ToBack when idle; the owner acts on it.
    /// </summary>
    private void BackButtonCallback() {
        if(resultId_ != Result.None) {
            return;
        }
        resultId_ = Result.ToBack;
    }

    /// <summary>
    /// Showing the screen registers the back handler again each time, for example when returning
    /// from the detail view. Hiding it also hides the reward dialog.
    /// </summary>
    public void SetActive(bool isActive) {
        if(isActive == true) {
            MenuManager.RegisterBackButtonAction(BackButtonCallback);
            animObject_.Animator.In();
        }
        else {
            animObject_.Animator.Out();
            rewardDialog_.SetActive(false);
        }
        if(milestone_ != null) {
            milestone_.SetActive(isActive);
        }
    }

    // アニメーション再生
    public IEnumerator FadeIn() {
        // Waits until milestone_ is set, then waits until layer 0 of the animator is in the Show
        // state.
        yield return new WaitWhile(() => {
            return milestone_ == null;
        });
        SetActive(true);
        yield return new WaitWhile(() => { return animObject_.Animator.IsName(0, "Show") == false; });
    }

    // アニメーション再生
    public IEnumerator FadeOut() {
        // Mirror of FadeIn: waits until layer 0 of the animator reaches the Hide state.
        yield return new WaitWhile(() => {
            return milestone_ == null;
        });
        SetActive(false);
        yield return new WaitWhile(() => { return animObject_.Animator.IsName(0, "Hide") == false; });
    }

    private IEnumerator LoadSallyAction() {
        var userData = Singleton<LoadUserData>.Instance.Data;
        MenuSallyParam.BaseSelect param = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.BaseSelect;
        var curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
        var partyArray = userData.PartyList[curPartyIndex].YaorozuList;


        // フリークエストに入れない場合の処理
        int[] inhibitIds = param.MasterData.forbiddenYaorozus_;
        // FindIndex gives the position of the first forbidden member, or a negative value when
        // there is none.
        int inhibitIndex = IEnumerableEx.FindIndex(partyArray, (data) => { return CheckInhibitId(inhibitIds, data); });
        // 戦闘に出れる条件を満たしているか（禁止IDが一人として含まれていんないかどうか）
        bool isEnableLoad = (inhibitIndex < 0);
        if(!isEnableLoad) {
            AudioManager.PlaySe("SOk");
            // The dialog names the first forbidden member found, and no scene is loaded. After the
            // dialog, LoadSceneCoroutine clears the result.
            MenuCharacterData inhibitChara = partyArray[inhibitIndex];
            string inhibitTitle = MixedTextMasterData.GetValue("MenuDialogForbiddenTitle");
            string inhibitMessage = string.Format(MixedTextMasterData.GetValue("MenuDialogForbiddenTitle"), inhibitChara.Data.Name);

            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(inhibitTitle, inhibitMessage);
        }
        else {
            // 保持データを参照する
            var members = new List<MenuCharacterData>();
            var assists = new List<MenuAssistCharacterData>();
            // The member list holds the party slots followed by the helper as its last entry.
            members.AddRange(userData.PartyList[curPartyIndex].YaorozuList);
            assists.AddRange(userData.PartyList[curPartyIndex].AssistList);
            // ヘルプキャラを追加
            members.Add(helperData_.CharacterData);

            // Empty assist slots are dropped; the member list keeps its order.
            assists.RemoveAll((item) => item == null);

            param.MemberList = members;
            param.AssistList = assists;
            // PartyNo is 1-based: party index 2 becomes PartyNo 3.
            param.PartyNo = curPartyIndex + 1;
            param.Helper = helperData_;

            MenuManager.LoadStart(MenuManager.Scene.Sally);
        }
    }

    private IEnumerator LoadMultiPlayAction() {
        // The network indicator stays on for the whole action. It is turned off at the end, after
        // the forbidden dialog as well as after the network flow.
        NetworkIndicator.SetActive(true);

        var userData = Singleton<LoadUserData>.Instance.Data;
        var multiQuest = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuSallyParam.MultiQuestSelect;
        var curPartyIndex = Singleton<MenuLocalDataUtility>.Instance.GetCurrentPartyIndex();
        var partyArray = userData.PartyList[curPartyIndex].YaorozuList;


        // フリークエストに入れない場合の処理
        int[] inhibitIds = multiQuest.SelectData.MasterData.forbiddenYaorozus_;
        int inhibitIndex = IEnumerableEx.FindIndex(partyArray, (data) => { return CheckInhibitId(inhibitIds, data); });
        // 戦闘に出れる条件を満たしているか（禁止IDが一人として含まれていんないかどうか）
        bool isEnableLoad = (inhibitIndex < 0);
        if(!isEnableLoad) {
            AudioManager.PlaySe("SOk");
            MenuCharacterData inhibitChara = partyArray[inhibitIndex];
            string inhibitTitle = MixedTextMasterData.GetValue("MenuDialogForbiddenTitle");
            string inhibitMessage = string.Format(MixedTextMasterData.GetValue("MenuDialogForbiddenTitle"), inhibitChara.Data.Name);

            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(inhibitTitle, inhibitMessage);
        }
        else {
            // 保持データを参照する
            var memberList = new List<MenuCharacterData>();
            var assistList = new List<MenuAssistCharacterData>();
            memberList.AddRange(userData.PartyList[curPartyIndex].YaorozuList);
            assistList.AddRange(userData.PartyList[curPartyIndex].AssistList);
            // ヘルプキャラを追加
            memberList.Add(helperData_.CharacterData);

            assistList.RemoveAll((item) => item == null);

            multiQuest.SelectData.MemberList = memberList;
            multiQuest.SelectData.AssistList = assistList;
            multiQuest.SelectData.PartyNo = curPartyIndex + 1;
            multiQuest.SelectData.Helper = helperData_;

            // The lobby and room work is handed to MenuMultiSallyAction, and this coroutine waits
            // for it to finish.
            var multiSallyAction = new MenuMultiSallyAction(rootObject_, multiQuest);
            yield return multiSallyAction.LoadMultiPlayAction();
        }
        NetworkIndicator.SetActive(false);
    }

    private IEnumerator ErrorDialogCoroutine(string msg) {
        yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk("Error", msg);
    }

}
