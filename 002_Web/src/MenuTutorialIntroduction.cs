/*
 * Runs the first-play introduction: the opening movie, an intro map scene, player-name
 * registration, and the first tutorial quest. Progress is kept as a tutorial restore point in
 * MenuLocalDataUtility, moving through None, MovieEnd, NameEntry and IntroEnd. Each step runs only
 * when the saved point says it is still due, so a restart resumes at the right step. Start hides
 * the header and footer. Initialize stops the BGM, shrinks the header and footer to zero scale and
 * starts ProcIntroduction. Both are restored only when the intro ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UniRx;

/// <summary>
/// メニュー用チュートリアル:イントロ.
/// </summary>
public class MenuTutorialIntroduction : MonoBehaviour
{
    const string movieFileName_ = "OPMV_00.mp4";           //!< ムービーファイル名.

    private readonly starling.CachedGameObject cacheObj_ = new starling.CachedGameObject("Bg/Map/BgTutorial");     //!< キャッシュ.

    /// <summary>
    /// メニュー画面呼び出し時からスタートするとちょっと違和感あるので、
    /// アクティブになった時に初めてスタートするようにする.
    /// </summary>
    private void Start()
    {
        if (SingletonBehaviour<MenuManager>.IsValid)
        {
            // IsValid is checked first so nothing is touched when no MenuManager exists.
            SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(false);
        }
    }

    /// <summary>
    /// イントロ開始.
    /// </summary>
    public void Initialize()
    {
        //BGMの停止
        AudioManager.StopBgm(0.2f);
        
        if (SingletonBehaviour<MenuManager>.IsValid)
        {
            SingletonBehaviour<MenuManager>.Instance.HeaderFooter.transform.localScale = Vector3.zero;
        }

        // 受付状態を「イベント受付中」に設定
        LoadUserData.User.SetPlayerDoneCondition(MenuProperty.PlayerDone.None, false);

        StartCoroutine(ProcIntroduction());
    }

    /// <summary>
    /// イントロ進行.
    /// </summary>
    /// <returns>回転する奴.</returns>
    private IEnumerator ProcIntroduction()
    {
        //チュートリアルのBGM流れている間は待機
        yield return new WaitUntil(() => SingletonBehaviour<AudioManager>.Instance.PlayingBgmName == string.Empty);

        //ムービー再生(シーン変わるのでタッチスキップ無し)
        if(Application.isEditor == false)
        {
            // Only a fresh start at None plays the movie; in the editor the movie is skipped, but
            // the check below still moves None to MovieEnd.
            if(Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.None)
            {
                PlayMovie();
                Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.MovieEnd);
            }
        }

        // コルーチンのタイミングによってはここに来るときにNoneになっている可能性があるのでここでも行っておく。BuzTag:#26250対応
        if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.None)
        {
            Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.MovieEnd);
        }

        //これより下は「NameEntry」のステートに復帰する

        //イントロのマップ再生(キャラ認識させる用)
        if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.MovieEnd)
        {
            // Runs only at MovieEnd, so a restart at NameEntry or IntroEnd skips the intro map.
            var go = MenuInstantiateObject.Instantiate(transform, cacheObj_.I, "BgTutorial");

            // マップコントローラが有効になるまで待機.このウェイトで強制的にマップ画面に移行される
            if (!SingletonBehaviour<MapMessageHud>.IsValid)
            {
                yield return new WaitUntil(() => SingletonBehaviour<MapMessageHud>.IsValid);
            }

            var act = new MapAction("Tutorial/Tutorial_Uzume_2-1");
            // The coroutine continues only after the map action has finished playing.
            yield return act.Play();
        }

        //名前入力
        if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.IntroEnd)
        {
            // IntroEnd is never moved back, so a finished name entry is not repeated.
            Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.NameEntry);
        }
        yield return NameEntryCoroutine();

        //名前入力を終えたらタイトルに戻る
        if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() != MenuProperty.TutorialRestorePoint.IntroEnd)
        {
            // Without IntroEnd the name was not accepted. The title scene is loaded and the intro
            // ends here, leaving the point at NameEntry so the next run of this coroutine starts
            // at name entry.
            ResourceLoader.LoadMainScene(ResourceLoaders.MainScene.Title)
                .Subscribe();
            yield break;
        }

        //再度HFを表示
        if (SingletonBehaviour<MenuManager>.IsValid)
        {
            SingletonBehaviour<MenuManager>.Instance.HeaderFooter.SetActive(true);
            SingletonBehaviour<MenuManager>.Instance.HeaderFooter.transform.localScale = Vector3.one;
        }

        //クエストスタート
        StartTutorialQuest();
    }

    /// <summary>
    /// フェードイン
    /// </summary>
    /// <returns></returns>
    public IEnumerator FadeIn()
    {
        // Only waits one frame; no fade is drawn.
        yield return null;
    }
    
    /// <summary>
    /// フェードアウト
    /// </summary>
    /// <returns></returns>
    public IEnumerator FadeOut()
    {
        yield return null;
    }

    /// <summary>
    /// チュートリアルクエスト開始.
    /// </summary>
    private void StartTutorialQuest()
    {
        //マスターデータからクエスト取得
        MenuSallyParam.QuestSelect param = new MenuSallyParam.QuestSelect();
        // The tutorial always uses quest master 1 at Normal difficulty.
        param.MasterData = QuestMasterData.Load(1);

        //ヘルパーのスケスケ雑取得
        var specified = new MenuSpecifiedYaorozuData(param.MasterData, MenuQuestSelect.Difficulty.Normal);
        YaorozuMasterData yao = specified.CharacterData.Data.masterData_;
        param.Helper = new MenuHelperData(0, yao.character_.nickName_, specified.CharacterData, true);

        param.MemberList = new List<MenuCharacterData>();
        param.AssistList = new List<MenuAssistCharacterData>();

        int pic = 0; //クエストだしたい編成の番号取得
        // PartyNo is one-based while pic indexes PartyList from zero: pic 0 gives PartyNo 1.
        param.PartyNo = pic + 1;//pic ってオブジェクトの方のパーティー番号だから、使わないで欲しいんだけど

        //編成メンバーセット
        param.MemberList.AddRange(LoadUserData.User.PartyList[pic].YaorozuList);
        // The helper's character is added after the party members, so it is the last entry of
        // MemberList.
        param.MemberList.Add(param.Helper.CharacterData);

        var startQuest = new MenuSallyStartQuest(param);
        StartCoroutine(startQuest.Execute());
    }

    /// <summary>
    /// 名前入力
    /// </summary>
    /// <returns></returns>
    private IEnumerator NameEntryCoroutine()
    {
        if (Singleton<MenuLocalDataUtility>.Instance.GetTutorialRestorePoint() == MenuProperty.TutorialRestorePoint.NameEntry)
        {
            // その名前が使用可能か
            if (!ProhibitedWordMasterDataBundle.ValidUserName(Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_))
            {
                // A name that fails the check is replaced by a fixed default before it is sent.
                Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_ = "やおよろず";
            }

            //編集(？)
            var request = new Web.RequestSavedataEditPlayerName();
            request.nickname = Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_;
            var webOp = new MenuWebUtility<Web.RequestSavedataEditPlayerName, Web.ResponseSavedataEditPlayerName>();

            // NGワードが含まれてた場合はこの時点でならはじかれる
            yield return webOp.ExecuteCoroutine(request);

            // Only a Complete result updates the player's name and moves the point to IntroEnd;
            // any other result leaves the point at NameEntry.
            if (webOp.Result == MenuWebUtility<Web.RequestSavedataEditPlayerName, Web.ResponseSavedataEditPlayerName>.ResultId.Complete)
            {
                PlayerData player = LoadUserData.Player;
                player.Name = Singleton<LocalSaveData.Body>.Instance.tutorialPlayerName_;
                LoadUserData.Instance.Data.Player = player;

                Singleton<MenuLocalDataUtility>.Instance.SetTutorialRestorePoint(MenuProperty.TutorialRestorePoint.IntroEnd);
            }
        }

        // チュートリアルは握りつぶしてほしくない感じだそうなので
        // 今は処理落とし補インだけ
        yield return null;
    }

    /// <summary>
    /// Movie再生
    /// </summary>
    public static void PlayMovie()
    {
        if( Application.isEditor == false )
        {
            // Nothing plays in the editor; on a device the file is read from the asset bundle
            // cache path.
            Handheld.PlayFullScreenMovie(MovieFileName, Color.black, FullScreenMovieControlMode.CancelOnInput);
        }
    }

    /// <summary>
    /// ムービーファイル名.
    /// </summary>
    public static string MovieFileName
    {
        // The cache path depends on the encrypt_ flag of the asset bundle config.
        get { return Path.Combine(AssetBundleUtility.GetCachePath(AssetBundleConfig.Get().encrypt_), movieFileName_); }
    }
}
