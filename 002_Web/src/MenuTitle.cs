/*
 * Runs the title screen, from startup to the handoff into the main menu scene. Start looks up the
 * title widgets and wires the background plate and the data-repair button, then ProcCoroutine
 * loads the user identifier, hides overlays and starts the title music before any tap is accepted.
 * A tap on the plate, guarded by isBusy_, runs Load, which picks the new-game or continue flow
 * depending on whether the user is new. Both flows fetch save data from the server, download asset
 * bundles through ProcDownload, set up user data, load the local save, run the login check and
 * home info check, and then fade out and load the main scene. Any failed step calls LoadCancel,
 * which removes the download dialog and clears isBusy_ so the player can tap again.
 */
using System.Collections;
using System.Linq;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

public class MenuTitle : MonoBehaviour
{
    public struct DeliverParam
    {
        public bool isDeleteQuestPauseData_;
    }
    /// <summary>
    /// Static, so a value set before this scene starts is still there when ProcCoroutine reads it;
    /// the flag is cleared right after the paused quest data is deleted, so the deletion happens
    /// once per request.
    /// </summary>
    public static DeliverParam deliver_;

    /// <summary>
    /// Set while a load is starting or running, and checked by both click handlers. It is cleared
    /// by ProcCoroutine, by LoadCancel, and by PointerClickEvent when startup has not finished yet.
    /// </summary>
    private bool isBusy_;
    private MenuTitleDownload download_;
    private MenuTitleNewUser newUser_;
    private MenuTitleResumeQuest resume_;
    /// <summary>
    /// Becomes true only as the last step of ProcCoroutine; until then a tap on the plate does
    /// nothing except clear isBusy_.
    /// </summary>
    private bool isLoadSaveData_;
    /// <summary>
    /// Written by ProcDownload and read by both flows right after it; Pause means the manifest
    /// fetch, the download or the setup failed, or the player declined the download.
    /// </summary>
    private DownloadState downloadState_;
    private TextMeshProUGUI uniqueIdText_;
    private GameObject friendCode_;
    private TextMeshProUGUI versionText_;

    private enum DownloadState
    {
        Idle,
        Busy,
        Success,
        Pause,
    }

    /// <summary>
    /// Runs in Awake, before Start, so the persistent objects are loaded before Start checks the
    /// singletons.
    /// </summary>
    private void Awake()
    {
        DontDestroyObjects.LoadIfNotExits();
    }

    private void Start()
    {
        // Each singleton is used only after its IsValid check, because this scene may run before
        // the manager exists.
        if (SingletonBehaviour<TopDialogManager>.IsValid)
        {
            SingletonBehaviour<TopDialogManager>.Instance.HideAllDialog();
        }

        isLoadSaveData_ = false;
        resume_ = new MenuTitleResumeQuest();

        // Every Find below uses a fixed child path under Title; if a child is missing, Find
        // returns null and the GetComponent call on it throws.
        Transform root = transform.Find("Title");
        uniqueIdText_ = root.Find("FriendCode/Number").GetComponent<TextMeshProUGUI>();
        uniqueIdText_.text = string.Empty;
        friendCode_ = root.Find("FriendCode").gameObject;
        // The friend code stays hidden until Update sees a non-empty unique id.
        friendCode_.SetActive(false);
        versionText_ = root.Find("Version/Number").GetComponent<TextMeshProUGUI>();
        versionText_.text = Application.version;

        // An EventTrigger is added to the plate at runtime, so a click anywhere on it goes through
        // OnClickBgGroupPlate and its isBusy_ guard.
        GameObject obj = GameObject.Find("Canvas/MenuRoot/ContentsRoot/Title/BgGroup/Plate");
        EventTrigger.Entry exit = new EventTrigger.Entry();
        exit.eventID = EventTriggerType.PointerClick;
        exit.callback.AddListener(_ => 
        {
            OnClickBgGroupPlate();
        });
        EventTrigger trigger = obj.AddComponent<EventTrigger>();
        trigger.triggers.Add(exit);

        Button buttonDataRepair = GameObject.Find("Canvas/MenuRoot/ContentsRoot/Title/BtnDataRepair").GetComponent<Button>();
        buttonDataRepair.onClick.AddListener(OnClickBtnDataRepair);

        // Unloads the loaded textures named TitleCautionCharactor or CompanyLogo and stops
        // scanning once two matches have been unloaded; two textures with the same name both count
        // toward that limit.
        int loadCount = 0;
        Texture2D[] textures = Resources.FindObjectsOfTypeAll<Texture2D>();
        foreach (Texture2D texture in textures)
        {
            if (texture.name == "TitleCautionCharactor" || texture.name == "CompanyLogo")
            {
                Resources.UnloadAsset(texture);
                if (2 <= ++loadCount) break;
            }
        }

        // Startup runs as a coroutine because loading the identifier and waiting for managers take
        // more than one frame.
        StartCoroutine(ProcCoroutine());
    }


    /// <summary>
    /// If the identifier load fails, an error dialog is shown and the coroutine ends with
    /// isLoadSaveData_ still false, so every later tap is ignored. Otherwise it fades in, hides the
    /// overlay, waits for the audio manager and plays the title music before it enables taps.
    /// </summary>
    private IEnumerator ProcCoroutine()
    {
        if (deliver_.isDeleteQuestPauseData_)
        {
            SaveLoadUtility.DeleteByLocalQuestData();
            deliver_.isDeleteQuestPauseData_ = false;
        }

        isLoadSaveData_ = false;
        SaveLoadResult localSaveDataResult = new SaveLoadResult();
        yield return Singleton<UserIdentifier.Body>.Instance.Load(localSaveDataResult);

        Telemetry.SceneRecord.Send(Telemetry.SceneRecord.Type.MenuTitle);

        if (!localSaveDataResult.IsSucceed)
        {
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue("UnknownErrorDiagTitle"), MixedTextMasterData.GetValue("FailedLoadFileDiagMsg"), null, null);

            yield break;
        }

        if (SingletonBehaviour<FadeManager>.IsValid)
        {
            SingletonBehaviour<FadeManager>.Instance.FadeInRequest(0.0f);
        }

        if (SingletonBehaviour<Yatanokagami>.IsValid)
        {
            yield return Yatanokagami.SetAnimation(Yatanokagami.AnimationType.Hide);
        }

        this.isBusy_ = false;
        download_ = null;

        // Polls each frame until the AudioManager singleton exists, since PlayBgm needs it.
        yield return new WaitWhile(() => !SingletonBehaviour<AudioManager>.IsValid);

        AudioManager.PlayBgm(Bgm.BTitle, 0.5f);

        isLoadSaveData_ = true;
    }

    /// <summary>
    /// Called only from OnClickBgGroupPlate, which has already set isBusy_. If startup has not
    /// finished, it clears isBusy_ so that a later tap can try again.
    /// </summary>
    private void PointerClickEvent()
    {
        if (!isLoadSaveData_)
        {
            isBusy_ = false;
            return;
        }
        AudioManager.PlaySe("SOk");
        StartCoroutine(Load());
    }

    /// <summary>
    /// Resets the download state and the web operator defaults, and sets the title's pause handler
    /// before any request is made. It then runs exactly one flow, chosen by IsNewUser.
    /// </summary>
    private IEnumerator Load()
    {
        isBusy_ = true;
        downloadState_ = DownloadState.Idle;

        WebOperator.SetDefault();
        BaseWebOperator.OnPausedApp = Singleton<OnPausedAppInTitle>.Instance;

        newUser_ = null;

        //新規ゲーム
        if (Singleton<UserIdentifier.Body>.Instance.IsNewUser)
        {
            yield return ProcNewGame();
        }
        //コンティニュー
        else
        {
            yield return ProcContinueGame();
        }
    }

    /// <summary>
    /// This is the common exit for every failed step. It destroys the download dialog if one exists
    /// and clears isBusy_; a second call finds download_ null and only clears isBusy_ again.
    /// </summary>
    private void LoadCancel()
    {
        if (download_ != null)
        {
            download_.Destroy();
        }
        download_ = null;
        isBusy_ = false;
    }

    /// <summary>
    /// Checks the identifier every frame, so the friend code appears as soon as a unique id is
    /// stored, for example after a flow saves the id from the server response.
    /// </summary>
    private void Update()
    {
        if (!string.IsNullOrEmpty(Singleton<UserIdentifier.Body>.Instance.uniqueId_))
        {
            if (!friendCode_.activeSelf)
            {
                friendCode_.SetActive(true);
            }
            uniqueIdText_.text = Singleton<UserIdentifier.Body>.Instance.uniqueId_;
        }
        else
        {
            if (friendCode_.activeSelf)
            {
                friendCode_.SetActive(false);
            }
        }
    }

    //新規ゲーム
    private IEnumerator ProcNewGame()
    {
        {
            //利用規約へ同意
            GameObject termsObj = new GameObject("TermsOfServiceObject");
            // The terms dialog object is parented to this title object with zero local position
            // and unit scale, so it lays out inside the title hierarchy.
            termsObj.transform.SetParent(transform);
            termsObj.transform.localPosition = Vector3.zero;
            termsObj.transform.localScale = Vector3.one;
            MenuTitleTermsOfServiceDialog terms = new MenuTitleTermsOfServiceDialog(termsObj.transform, transform);
            MenuNoticeParameter noticeInfo = new MenuNoticeParameter();
            noticeInfo.SetupForTitle("利用規約", "\n\n『八百万クエスト』をプレイしていただくには\n利用規約に同意していただく必要がございます\n", "利用規約を表示する", MixedTextMasterData.GetValue("MenuTermsOfServiceURL"));
            yield return terms.Execute(noticeInfo);
            // The choice is read before the dialog reference is dropped and its object destroyed;
            // any answer other than Agreed cancels the load.
            bool isAgreed = terms.SelectId == MenuTitleTermsOfServiceDialog.Select.Agreed;
            terms = null;
            Destroy(termsObj);
            if (!isAgreed)
            {
                LoadCancel();
                yield break;
            }
        }

        //ローカルデータ
        LoadUserData.InitLocalData();

        //プレイデータ作成選択
        newUser_ = new MenuTitleNewUser(transform);
        // Waits for the create-or-take-over step; if it does not report Success, the load is
        // cancelled.
        yield return newUser_.Execute();
        if (!newUser_.Success)
        {
            LoadCancel();
            yield break;
        }

        //ダウンロードデータ取得
        Web.ResponseSaveDataDownload content = null;
        {
            Web.RequestSaveDataDownload request = new Web.RequestSaveDataDownload();
            MenuWebOperator<Web.ResponseSaveDataDownload> webOperator = new MenuWebOperator<Web.ResponseSaveDataDownload>(request, "-1", Application.version);
            yield return webOperator;
            if (webOperator.Error)
            {
                LoadCancel();
                yield break;
            }
            content = webOperator.Success;

            string uniqueid = content.player_info.unique_id.ToString();
            // The server's unique id replaces the stored one when none is stored or the two
            // differ, and only then is the identifier saved, so an unchanged id causes no write.
            if (string.IsNullOrEmpty(Singleton<UserIdentifier.Body>.Instance.uniqueId_) || Singleton<UserIdentifier.Body>.Instance.uniqueId_ != uniqueid)
            {
                Singleton<UserIdentifier.Body>.Instance.uniqueId_ = uniqueid;
                yield return Singleton<UserIdentifier.Body>.Instance.Save();
            }
        }

        //ダウンロード
        yield return ProcDownload(content.server_master_version);
        // ProcDownload reports failure only through downloadState_, so the state is checked here
        // before the downloaded content is applied.
        if (downloadState_ == DownloadState.Pause)
        {
            LoadCancel();
            yield break;
        }

        // Server data is applied only after the asset download and setup have finished without
        // Pause.
        Singleton<LoadUserData>.Instance.SetUp(content);

        // 引き継ぎなしの場合はプレイヤーの最終ログイン日時をnull化する
        if (this.newUser_ != null && !this.newUser_.IsTakeOver)
        {
            var playerData = Singleton<LoadUserData>.Instance.Data.Player;
            playerData.LatestLoginTime = default(System.DateTime);
            Singleton<LoadUserData>.Instance.Data.Player = playerData;
        }

        //セーブデータ取得
        SaveLoadResult localSaveDataResult = new SaveLoadResult();
        // Passes content.secret from the download response to the local save load.
        yield return Singleton<LocalSaveData.Body>.Instance.Load(localSaveDataResult, content.secret);
        // A failed local load only shows an error dialog; the flow then carries on with the next
        // steps.
        if (!localSaveDataResult.IsSucceed)
        {
            //ローカルデータ不正
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue("UnknownErrorDiagTitle"), MixedTextMasterData.GetValue("LocalSaveDataBrokenDiagMsg"), null, null);
        }
        // For a take-over, the linked flag is set and the local save written once; if the flag is
        // already set, nothing is written.
        if (!Singleton<LocalSaveData.Body>.Instance.isLinkedBralavex_ && newUser_.IsTakeOver)
        {
            //引き継ぎのみのフラグ操作
            Singleton<LocalSaveData.Body>.Instance.isLinkedBralavex_ = true;
            Singleton<LocalSaveData.Body>.Instance.Save();
        }

        //ログインボーナスチェック
        Ref<bool> isLoginError = new Ref<bool>();
        // The login result comes back through a Ref, and an error cancels the load before the
        // local user setup runs.
        yield return UpdateLogin(isLoginError);
        if (isLoginError)
        {
            LoadCancel();
            yield break;
        }

        //ローカルユーザー設定
        Singleton<LoadUserData>.Instance.SetUpLocal();

        // Reads PlayerDoneCondition from the user data set up above, so it runs after SetUpLocal.
        ResetTurorialRestorePoint();

        //ホーム情報確認
        yield return MenuHomeInfoCheck.ProcCoroutine(Singleton<LoadUserData>.Instance.Data.HomeInfoCheckParam);

        // A player who has finished nothing gets a deliver parameter for the introduction scene,
        // created before the main scene is loaded.
        if (LoadUserData.User.PlayerDoneCondition == MenuProperty.PlayerDone.None)
        {
            MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
        }

        yield return LoadMainScene();
    }

    //コンティニューゲーム
    private IEnumerator ProcContinueGame()
    {
        newUser_ = null;
        {
            // Unlike the new-game flow, the continue flow starts with a version check; its
            // server_url becomes WebOperator.GameServerUrl for the requests that follow.
            MenuWebOperator<Web.ResponseVersionCheck> webOperator = new MenuWebOperator<Web.ResponseVersionCheck>(new Web.RequestVersionCheck(), "-1", Application.version);
            yield return webOperator;
            if (webOperator.Error)
            {
                LoadCancel();
                yield break;
            }
            Web.ResponseVersionCheck responce = webOperator.Success;
            WebOperator.GameServerUrl = responce.server_url;
        }

        //ダウンロードデータ取得
        Web.ResponseSaveDataDownload content = null;
        {
            Web.RequestSaveDataDownload request = new Web.RequestSaveDataDownload();
            MenuWebOperator<Web.ResponseSaveDataDownload> webOperator = new MenuWebOperator<Web.ResponseSaveDataDownload>(request, "-1", Application.version);
            yield return webOperator;
            if (webOperator.Error)
            {
                LoadCancel();
                yield break;
            }
            content = webOperator.Success;

            string uniqueid = content.player_info.unique_id.ToString();
            if (string.IsNullOrEmpty(Singleton<UserIdentifier.Body>.Instance.uniqueId_) || Singleton<UserIdentifier.Body>.Instance.uniqueId_ != uniqueid)
            {
                Singleton<UserIdentifier.Body>.Instance.uniqueId_ = uniqueid;
                yield return Singleton<UserIdentifier.Body>.Instance.Save();
            }
        }

        //ダウンロード
        yield return ProcDownload(content.server_master_version);
        if (downloadState_ == DownloadState.Pause)
        {
            LoadCancel();
            yield break;
        }

        Singleton<LoadUserData>.Instance.SetUp(content);

        //セーブデータ取得
        SaveLoadResult localSaveDataResult = new SaveLoadResult();
        yield return Singleton<LocalSaveData.Body>.Instance.Load(localSaveDataResult, content.secret);
        if (!localSaveDataResult.IsSucceed)
        {
            //ローカルデータ不正
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowError(MixedTextMasterData.GetValue("UnknownErrorDiagTitle"), MixedTextMasterData.GetValue("LocalSaveDataBrokenDiagMsg"), null, null);
        }

        //ログインボーナスチェック
        Ref<bool> isLoginError = new Ref<bool>();
        yield return UpdateLogin(isLoginError);
        if (isLoginError)
        {
            LoadCancel();
            yield break;
        }

        //ローカルユーザー設定
        Singleton<LoadUserData>.Instance.SetUpLocal();

        ResetTurorialRestorePoint();

        // The paused quest id and the give-up meter are handed to the resume step; any result
        // other than Complete cancels the load.
        resume_.Setup(Singleton<LoadUserData>.Instance.Data.PausedQuestMasterId, gameObject, Singleton<LocalSaveData.Body>.Instance.moveMeterForQuestGiveup_);
        yield return resume_.ResumeQuestCoroutine();
        if (resume_.ResultId != MenuTitleResumeQuest.Result.Complete)
        {
            LoadCancel();
            yield break;
        }

        //ホーム情報確認
        yield return MenuHomeInfoCheck.ProcCoroutine(Singleton<LoadUserData>.Instance.Data.HomeInfoCheckParam);

        // Restore points None, MovieEnd and NameEntry always send the player to the introduction.
        // IntroEnd does so only when no deliver parameter exists yet, so one created earlier is
        // kept. Any other point adds nothing.
        switch (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint())
        {
            case MenuProperty.TutorialRestorePoint.None:
            case MenuProperty.TutorialRestorePoint.MovieEnd:
            case MenuProperty.TutorialRestorePoint.NameEntry:
                MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
                break;
            case MenuProperty.TutorialRestorePoint.IntroEnd:
                if (!SingletonBehaviour<MenuSceneDeliverParam>.IsValid)
                {
                    MenuSceneDeliverParam.Create(MenuManager.Scene.Introduction);
                }
                break;
        }

        yield return LoadMainScene();
    }


    /// <summary>
    /// isBusy_ is set before PointerClickEvent runs, so a quick second click cannot start a second
    /// load.
    /// </summary>
    private void OnClickBgGroupPlate()
    {
        if (!isBusy_)
        {
            isBusy_ = true;
            PointerClickEvent();
        }
    }
    /// <summary>
    /// Ignored while a load is in progress; the repair dialog is run through UniRx's FromCoroutine
    /// and Subscribe rather than StartCoroutine.
    /// </summary>
    private void OnClickBtnDataRepair()
    {
        if (!isBusy_)
        {
            Observable.FromCoroutine(()=>OnClickBtnDataRepairImpl()).Subscribe();
        }
    }
    private IEnumerator OnClickBtnDataRepairImpl()
    {
        // A MenuTapGuard is held across both dialogs and disposed when the using block exits.
        using (new MenuTapGuard())
        {
            int yesno = 0;
            yield return SingletonBehaviour<TopDialogManager>.Instance.ShowYesNo(
                MixedTextMasterData.GetValue("MenuTitleDeleteResourceData"),
                MixedTextMasterData.GetValue("MenuDialogDeleteResourceData"),
                (int result) => { yesno = result;/*Yes:1*/ }
                );
            // Only result 1 (Yes) deletes the asset bundle cache. yesno starts at 0, so a dialog
            // that never calls back counts as No.
            if (yesno == 1)
            {
                AssetBundleManager.DeleteCacheFile();
                yield return SingletonBehaviour<TopDialogManager>.Instance.ShowOk(
                    MixedTextMasterData.GetValue("MenuTitleDeletedResourceData"),
                    MixedTextMasterData.GetValue("MenuDialogDeletedResourceData")
                    );
            }
        }
    }

    /// <summary>
    /// Resolves the data version, fetches the asset manifest, then either shows the download dialog
    /// when files are needed or runs only the setup step. Each failure sets Pause and calls
    /// LoadCancel; any other outcome leaves the state as Success.
    /// </summary>
    private IEnumerator ProcDownload(string serverMasterVersion)
    {
        downloadState_ = DownloadState.Busy;

        int version = 0;
        // TryParse leaves version at 0 when the text does not parse, and -1 selects vulcanAssetId_
        // from the local config: "12" gives 12, "abc" gives 0, and "-1" gives the config id.
        int.TryParse(serverMasterVersion, out version);
        if (version == -1)
        {
            version = AssetBundleConfig.Get().vulcanAssetId_;
        }

        // The resolved number is stored as text in WebOperator.DataVersion.
        WebOperator.DataVersion = version.ToString();

        {
            AssetBundleConfig config = AssetBundleConfig.Get();

            IObservable<AssetBundleProperty> stream = null;
            stream = AssetBundleManager.DownloadManufestByVulcan(version);
            
            MenuWebOperator<AssetBundleProperty> webOperator = new MenuWebOperator<AssetBundleProperty>(stream);
            yield return webOperator;
            if (webOperator.Error)
            {
                downloadState_ = DownloadState.Pause;
                LoadCancel();
                yield break;
            }
            AssetBundleProperty property = webOperator.Success;

            // Sums the sizes of only the files that NeedDownloadFiles selects for this manifest
            // and config.encrypt_; a total of zero skips the download dialog.
            long downloadFileSize = AssetBundleManager.Property.NeedDownloadFiles(property, config.encrypt_).Sum((AssetBundleProperty.FileInfo fileInfo) => fileInfo.size_);
            if (downloadFileSize > 0)
            {
                // The manifest already fetched is passed to the dialog as a single-value stream
                // from Observable.Return.
                download_ = new MenuTitleDownload(transform, Observable.Return<AssetBundleProperty>(property), downloadFileSize);
                download_.StartDownload();
                // Polls each frame until the dialog leaves None. A declined download also reports
                // Error, so it too ends here as Pause.
                yield return new WaitUntil(() => download_.ResultId != MenuTitleDownload.Result.None);
                if (download_.ResultId == MenuTitleDownload.Result.Error)
                {
                    downloadState_ = DownloadState.Pause;
                    LoadCancel();
                    yield break;
                }
            }
            else
            {
                // With nothing to download, setup still runs, fed an empty unit stream.
                yield return AssetBundleManager.SetupDownloadData(Observable.ReturnUnit())
                    .ToObservable()
                    .Catch((System.Exception exception) => {
                        // A setup error sets Pause, which is kept after the error dialog so this
                        // failure stops the caller.
                        downloadState_ = DownloadState.Pause;
                        LoadCancel();
                        return SingletonBehaviour<TopDialogManager>.Instance.ShowErrorWithId("DataDownloadAndSetupErrorDialogTitle", "DataDownloadAndSetupErrorDialogMessage").ToObservable();
                    })
                    .StartAsCoroutine();
            }
        }

        // A Pause set inside the setup Catch is kept; every other path reaches Success.
        if (downloadState_ != DownloadState.Pause)
        {
            downloadState_ = DownloadState.Success;
        }
    }

    /// <summary>
    /// Maps server progress onto the local tutorial restore point. Prologue or Chapter_1_1 forces
    /// Complete; TutorialGacha and TutorialQuest set GachaEnd or QuestEnd only when the point is
    /// not already Complete, so a finished tutorial is never rolled back. Any other condition
    /// leaves the point as it is.
    /// </summary>
    private void ResetTurorialRestorePoint()
    {
        switch(LoadUserData.User.PlayerDoneCondition)
        {
            case MenuProperty.PlayerDone.Prologue:
            case MenuProperty.PlayerDone.Chapter_1_1:
                Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.Complete);
                break;
            case MenuProperty.PlayerDone.TutorialGacha:
                if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
                {
                    Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.GachaEnd);
                }
                break;
            case MenuProperty.PlayerDone.TutorialQuest:
                if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.Complete)
                {
                    Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.QuestEnd);
                }
                break;
        }
    }

    /// <summary>
    /// When a fade manager exists, it fades out over 0.25 seconds, yields one frame, waits while
    /// IsFading is true and turns the network indicator on. Without a fade manager, the main scene
    /// load starts at once.
    /// </summary>
    private IEnumerator LoadMainScene()
    {
        if (SingletonBehaviour<FadeManager>.IsValid)
        {
            SingletonBehaviour<FadeManager>.Instance.gameObject.SetActive(true);
            SingletonBehaviour<FadeManager>.Instance.StartFadeRequest(FadeManager.FadeType.FADE_OUT, 0.25f);
            yield return null;
            yield return new WaitWhile(() => SingletonBehaviour<FadeManager>.Instance.IsFading);
            
            NetworkIndicator.SetActive(true);
        }

        // Subscribe starts the menu scene load; the returned subscription is not kept.
        ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Menu).Subscribe();
    }

    /// <summary>
    /// The error is returned through a Ref because an iterator method cannot have out or ref
    /// parameters.
    /// </summary>
    private IEnumerator UpdateLogin(Ref<bool> isError)
    {
        MenuLoginOperate webOp = new MenuLoginOperate();
        yield return webOp.Execute();

        RefEx.Set(isError, webOp.IsError);
    }
}
