/*
 * Shows the result of a finished quest and then returns to the Home scene. Awake takes the
 * MenuQuestResultData that MenuManager delivered, or builds its own when none was delivered. It
 * then creates the title root, the reward panel and the friend panel under that root. Start adds a
 * success or failure banner carrying the quest name. Update then steps seqId_ through Fade, Reward
 * and, only for helpers not yet followed and not IsSpecific, Friend. Every path ends in NextScene,
 * which applies the web reward before loading Home.
 */
using System;
using System.Collections;
using UnityEngine;
using TMPro;
using starling;

/// <summary>
/// クエスト結果画面.
/// </summary>
public class MenuQuestResultManager : MonoBehaviour 
{
  // 演出の順番.
  private enum Sequence : int
  {
    None = 0,
    Fade,
    Reward,
    Friend,
  }

  // メンバ
  /// <summary>報酬情報.</summary>
  private MenuQuestResultData data_ = null;
  /// <summary>ルートオブジェクト.</summary>
  private GameObject title_;

  /// <summary>結果演出.</summary>
  private MenuResultReward reward_ = null;
  /// <summary>フレンド承認.</summary>
  private MenuResultFriend friend_ = null;

  /// <summary>親コンポーネント.</summary>
  private MenuInOutAnimator animator_ = null;

  /// <summary>演出順.</summary>
  private Sequence seqId_ = Sequence.Fade;

  // キャッシュオブジェクト.
  private CachedGameObject cachedSuccess_ = new CachedGameObject("UI/Result/ResultSuccess");
  private CachedGameObject cachedFailed_  = new CachedGameObject("UI/Result/ResultFailed");
  private CachedGameObject cachedLogo_    = new CachedGameObject("UI/Result/Parts/ResultTitleLogoQuest");
  private CachedGameObject cachedTitle_   = new CachedGameObject("UI/Result/ResultTitle");

  /// <summary>
  /// Awake.
  /// </summary>
  private void Awake()
  {
    // デバッグ用.
    if ( null == SingletonBehaviour<MenuManager>.Instance.DeliverObject ) {
      YaorozuMasterData yaorozu = ResourceLoader.Load<YaorozuMasterData>( 60004, ResourceLoader.DataFolder.Yaorozu );
      MenuHelperData helperData = new MenuHelperData( 0UL, "いろはにほへとちりぬるを", new MenuCharacterData( new YaorozuData( yaorozu, null ), -1 ), false );
      QuestData questData = new QuestData( QuestMasterData.Load( 10000 ), false );
      MenuQuestResultData debugData = new MenuQuestResultData( new Web.Reward()
      {
        yaorozus =
        {
          new Web.Reward.Yaorozu()
          {
            id = 40005,
            equipment1 = 1101,
            is_new = true,
            how = Web.Reward.How.ClearReward.ToString()
          },
          new Web.Reward.Yaorozu()
          {
            id = 40007,
            is_new = true,
            how = Web.Reward.How.ClearReward.ToString()
          }
        },
        materials =
        {
          new Web.Reward.Material()
          {
            item_id = 10000,
            item_num = 2,
            how = Web.Reward.How.EnemyDropReward.ToString()
          }
        },
        war_tickets =
        {
          new Web.Reward.WarTicket()
          {
            item_id = 1,
            item_num = 3,
            how = Web.Reward.How.ClearReward.ToString()
          },
          new Web.Reward.WarTicket()
          {
            item_id = 2,
            item_num = 3,
            how = Web.Reward.How.ClearReward.ToString()
          }
        }
      },
      questData, helperData, MenuQuestResultData.ClearState.NotClear, 0f);
      SingletonBehaviour<MenuManager>.Instance.DeliverObject = debugData;
    }

    // 使用するデータを取得.
    data_ = SingletonBehaviour<MenuManager>.Instance.DeliverObject as MenuQuestResultData;
    
    // The title root must exist before the lines below: animator_, reward_ and friend_ all build
    // on its Animator or its transform.
    title_ = MenuInstantiateObject.Instantiate( this.transform, cachedTitle_.I, "ResultTitle" );

    animator_ = new MenuInOutAnimator( title_.GetComponent<Animator>() );
    
    // 報酬画面演出用.
    reward_ = new MenuResultReward( title_.transform, data_ );

    // 承認用.
    friend_ = new MenuResultFriend( title_.transform, data_.helperData_ );

    // Starts in Fade, so the first Update frames wait for any running screen fade before the
    // reward panel is shown.
    seqId_ = Sequence.Fade;
  }

  /// <summary>
  /// Start
  /// </summary>
  private void Start()
  {
    Telemetry.SceneRecord.Send( Telemetry.SceneRecord.Type.GameQuestResult );

    // デバッグ直起動してきた時は
    if ( null == SingletonBehaviour<MenuManager>.Instance ) {
      StartCoroutine( FadeIn() );
    }

    Transform posR = title_.transform.Find( "PosResult" );
    TextMeshProUGUI text = null;
    Animator anim = null;
    // NotClear uses the failure prefab, whose stage text sits inside it. Every other clear state,
    // for example FirstTime, uses the success prefab plus a separate logo placed under its
    // PosResultTitleLogo. Both branches set text and anim for the two lines below.
    switch ( data_.clearState_ ) {
    case MenuQuestResultData.ClearState.NotClear:
      GameObject failedObj = MenuInstantiateObject.Instantiate( posR, cachedFailed_.I, "ResultFailed" );
      text = failedObj.transform.Find("ResultTitleRogo/Quest/TextBattleStage").GetComponent<TextMeshProUGUI>();
      anim = failedObj.GetComponent<Animator>();
      break;
    default:
      GameObject successObj = MenuInstantiateObject.Instantiate( posR, cachedSuccess_.I, "ResultSuccess" );
      GameObject successLogo = MenuInstantiateObject.Instantiate( successObj.transform.Find( "PosResultTitleLogo" ), cachedLogo_.I, "ResultTitleLogo" );
      text = successLogo.transform.Find( "TextBattleStage" ).GetComponent<TextMeshProUGUI>();
      anim = successObj.GetComponent<Animator>();
      break;
    }

    text.text = data_.name_;
    anim.SetTrigger( "In" );
  }

  /// <summary>
  /// 更新.
  /// </summary>
  private void Update()
  {
    // A state machine that is polled each frame. Each case either waits or hands over to the next
    // case. Setting None makes every later frame a no-op.
    switch ( seqId_ ) {
      // フェード更新中.
    case Sequence.Fade:
      // フェード更新中はスキップ.
      if ( true == SingletonBehaviour<FadeManager>.IsValid &&
        true == SingletonBehaviour<FadeManager>.Instance.IsFading ) {
        // Holds in Fade only while a FadeManager exists and is fading. Without a FadeManager the
        // reward panel opens on the first frame.
        break;
      }

      // 次のシーケンスに移行.
      {
        reward_.SetActive(true);
        seqId_ = Sequence.Reward;
      }
      break;

      // 演出処理.
    case Sequence.Reward:
      // 演出用更新.
      reward_.Update();

      // 次の演出に進むかチェック.
      if ( true == reward_.IsToNext ) {
        // The flag is cleared at once, so this branch acts only once per completion reported by
        // the reward panel.
        reward_.IsToNext = false;

        reward_.SetActive(false);

        // フレンド申請を行っているか、フレンド編成にしている人かどうか.
        if ( true == friend_.HelperData.IsFollowFromMyself || true == friend_.HelperData.IsSpecific ) {
          //フレンド申請をしている人かどうか.
          NextScene();
          // None is set right after NextScene so that Update cannot start the scene change a
          // second time.
          seqId_ = Sequence.None;
        }else{
          // フレンド申請.
          friend_.SetActive(true);
          seqId_ = Sequence.Friend;
        }
      }
      break;

      // フレンド申請更新処理.
    case Sequence.Friend:
      // IsSelect is set by the panel's buttons. Only the first press counts until ClearSelect is
      // called.
      if ( MenuResultFriend.Select.Yes == friend_.IsSelect ) {
        friend_.SetActive(false);
        friend_.ClearSelect();
        // The state moves to None before the follow coroutine starts. The request therefore runs
        // once, even though Update keeps running while it is pending.
        seqId_ = Sequence.None;

        // NextScene is handed over together with ApplyCoroutine, which performs the follow request
        // and waits for its result dialog to close.
        this.StartCoroutine( friend_.ApplyCoroutine(), NextScene );
      }else
      if ( MenuResultFriend.Select.No == friend_.IsSelect ) {
        friend_.ClearSelect();
        // Declining skips the request and goes straight to Home.
        NextScene();
        seqId_ = Sequence.None;
      }
      break;

    default:
      break;
    }
  }

  /// <summary>
  /// フェードイン.
  /// </summary>
  public IEnumerator FadeIn()
  {
    // Startからは実行しない
    yield return new WaitWhile( () => title_ == null );

    // Plays the title's In animation, then yields until layer 0 reports the Show state.
    animator_.In();
    yield return new WaitWhile( () => !animator_.IsName( 0, "Show" ) );
  }

  /// <summary>
  /// フェードアウト.
  /// </summary>
  public IEnumerator FadeOut()
  {
    // Startからは実行しない
    yield return new WaitWhile( () => title_ == null );

    // Mirrors FadeIn: plays Out and yields until layer 0 is in the Hide state.
    animator_.Out();
    yield return new WaitWhile( () => !animator_.IsName( 0, "Hide" ) );
  }

  /// <summary>
  /// シーン遷移.
  /// </summary>
  public void NextScene()
  {
    // クエスト結果画面から遷移する時は必ず報酬が発生しているので
    // ここでWebReward反映.
    LoadUserData.ApplyReward( data_.WebReward );

    // The reward has already been applied one line above, before the resident data is sorted, the
    // collection is set up and the Home load starts.
    SingletonBehaviour<MenuResidentData>.Instance.SortBy();
    MenuResidentData.CollectManager.Setup();
    MenuManager.LoadStart( MenuManager.Scene.Home );
  }
}
