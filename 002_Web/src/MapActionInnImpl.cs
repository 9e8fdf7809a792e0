/*
 * Runs an inn action point across three coroutines that share one owner-local variable. In shows
 * the inn window with the fee and stores the Yes/No answer under DialogResultId. Action reads that
 * answer, and on Yes either sends the server request, charges the fee and plays the rest sequence,
 * or, when the cached key code already matches, only solves and heals. Out picks its farewell text
 * from the same answer, then removes the variable. On the first solve, OnSolved adds one to the
 * stay count.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宿状態アクションポイントクラス
/// </summary>
public class MapActionInnImpl : MapActionImpl
{
    /// <summary>
    /// 未アクションのインデックス。
    /// </summary>
    public const int NoIndex = 0;

    /// <summary>
    /// アクションのインデックス。
    /// </summary>
    public const int YesIndex = 1;

    /// <summary>
    /// ダイアログの結果を格納するローカル変数のキー。
    /// </summary>
    const string DialogResultId = "InnDialogResult";

    /// <summary>
    /// 宿マスターデータ。
    /// </summary>
    MapActionInnMasterData innData_;
    
    public MapActionInnImpl(MapActionData data, MapAction owner)
        : base(data, owner)
    {
        // Loaded once here from actionId_; both the fee and the server request read from it.
        this.innData_ = MapActionInnMasterDataBundle.Load(data.actionId_);
    }

    /// <summary>
    /// 必要ゼニー。
    /// </summary>
    int NeedZenny
    {
        get
        {
            // Ability modifiers scale the base fee, and the result is rounded up. For example,
            // useZenny_ 100 at rate 0.955 gives 95.5, which becomes 96. Without GameData the rate
            // is 1.0, so the base fee is used as is.
            var mag = GameData == null ? 1.0f : GameData.AbilityController.GetChangeFeeOddsRate();
            return Mathf.CeilToInt(innData_.useZenny_ * mag);
        }
    }

    /// <summary>
    /// フィルターの種類(手数料)
    /// </summary>
    protected override MapAbilityFilterType FilterType
    {
        get
        {
            return MapAbilityFilterType.Fee;
        }
    }

    #region アクション処理

    /// <summary>
    /// アクションポイントにキャラが入った時の動作
    /// </summary>
    /// <param name="charaId"></param>
    /// <returns></returns>
    public override IEnumerator In( int charaId, string message = null )
    {
        ShowActionHeader();

        // Adds a restore point before any dialog is shown, even when the Lua action is skipped.
        Owner.AddRestorePoint();

        // When the action is skipped, no answer is stored, so Action and Out both treat the visit
        // as "No".
        if ( Owner.IsSkipLuaAction == false )
        {
            if ( message == null )
            {
                message = StringExtensions.Formats( MixedTextMasterData.GetValue( "APInnInMsg" ), NeedZenny );
            }

            // If the callback never runs, -1 is stored, and because that is not YesIndex it counts
            // as No later.
            int dialogIndex = -1;
            yield return ActionHud.OpenInnWindow( charaId, message, NeedZenny, (result)=>
                {
                    dialogIndex = result ? YesIndex : NoIndex;
                } 
            );

            // Kept in the owner's local variables so the separate Action and Out coroutines can
            // read the answer.
            SetLocalVariable( DialogResultId, dialogIndex );
        }
    }

    /// <summary>
    /// アクション実行時の動作
    /// </summary>
    public override IEnumerator Action()
    {
        Owner.AddRestorePoint();

        if ( Owner.IsSkipLuaAction == false )
        {
            // Counts the action whether or not the player chose to stay.
            AddActionCount();

            // ダイアログの結果を取得する。
            var localVariables = Owner.GetVariableData( ActionVariableType.Local );

            int dialogIndex = -1;
            // A missing key leaves result false, so the visit is handled as not staying.
            bool result = localVariables.TryGetValue( DialogResultId, out dialogIndex );

            bool isAction = result && dialogIndex == YesIndex;
            if ( isAction == true )
            {
                // A null Cache counts as no match, so the server path is taken with key code
                // int.MaxValue.
                bool isMatch = Cache != null ? Cache.IsMatchActionKeyCode : false;
                if ( isMatch == false )
                {
                    var actionKeycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
                    var request = new Web.RequestQuestActionInn() { 
                        quest_id = MapBody.GetQuestID(),
                        action_point_id = Owner.MasterData.id_,
                        inn_id = innData_.id_,
                        action_point_keycode = actionKeycode
                    };

                    var op = new QuestWebOperator<Web.ResponseQuestActionInn>( request, QuestWebOperatorErrorFollow.Close );
                    yield return op;
                    // On a request error nothing is charged, healed or solved, and the telemetry
                    // call at the end is also skipped.
                    if ( op.Error )
                        yield break;

                    // Zenny is taken locally only after the server succeeds, using the same
                    // NeedZenny value the window showed.
                    if ( GameData != null )
                        GameData.UseZenny( NeedZenny );

                    AudioManager.PlaySe( Se.SMoney );

                    ShowActionHeader();
                    Solve();

                    yield return ActionHud.CloseStoreWindow();

                    yield return FadeManager.StartFade( FadeManager.FadeType.FADE_OUT, 0.5f );

                    // Saved so that the same BGM can be resumed after the rest jingle.
                    string bgmName = SingletonBehaviour<AudioManager>.Instance.PlayingBgmName;
                    AudioManager.StopBgm( 1f );
                    
                    // メBGMに切り替えたかの確認を確実に行うために待ち
                    yield return new WaitUntil(() => SingletonBehaviour<AudioManager>.Instance.PlayingBgmName.IsNullOrEmpty() );
                    AudioManager.PlayMe( Me.MStay );
                    // The clip's length is needed next, so this waits until the jingle clip is
                    // set.
                    yield return new WaitWhile( () => SingletonBehaviour<AudioManager>.Instance.LastPlayingMeClip == null );
                    float healSec = SingletonBehaviour<AudioManager>.Instance.LastPlayingMeClip.length;
                    // Paces the HP/SP gauge fill so it lasts as long as the jingle.
                    Hud.SetCharaGuageSpeed( healSec );

                    // マルチのプロキシキャラクターは回復させない
                    if ( SingletonBehaviour<MapBody>.IsValid )
                    {
                        foreach ( var item in SingletonBehaviour<MapBody>.Instance.GameData.PartyList )
                        {
                            item.Hp = item.MaxHp;
                            item.Sp = item.MaxSp;
                        }
                    }
                    
                    Hud.Footer.CharacterMenu.SpwanHealLoopEffect();
                    // Waits for the jingle to end, then restores the BGM, removes the effect and
                    // resets the gauge speed.
                    yield return new WaitWhile( () => SingletonBehaviour<AudioManager>.Instance.IsPlayingMe );

                    AudioManager.PlayBgm( bgmName, 1f );
                    Hud.Footer.CharacterMenu.DestroyHealLoopEffect();
                    Hud.SetDefaultCharaGuageSpeed();

                    yield return SingletonBehaviour<TopDialogManager>.Instance.ShowSimple( MixedTextMasterData.GetValue( "MapDialogInnHeal" ) );
                    yield return FadeManager.StartFade( FadeManager.FadeType.FADE_IN, 0.5f );
                }
                else
                {
                    // Key code already matches: solve and heal directly, with no request, charge,
                    // fade or audio.
                    Solve();

                    // マルチのプロキシキャラクターは回復させない
                    if ( SingletonBehaviour<MapBody>.IsValid )
                    {
                        foreach ( var item in SingletonBehaviour<MapBody>.Instance.GameData.PartyList )
                        {
                            item.Hp = item.MaxHp;
                            item.Sp = item.MaxSp;
                        }
                    }
                }
            }
            // Runs for every non-skipped action, sending YesIndex only when the player stayed.
            SendActionTelemetry( isAction ? YesIndex : NoIndex );
        }
    }

    /// <summary>
    /// アクションポイントから出た時の動作
    /// </summary>
    /// <param name="charaId">宿での宿泊を決意したキャラ番号。</param>
	/// <param name="message">出発時のダイアログ。</param>
    public override IEnumerator Out( int charaId, string message = null )
    {
        Owner.AddRestorePoint();

        if ( Owner.IsSkipLuaAction == false )
        {
            if ( message == null )
            {
                // Reads the answer In stored, the same way Action does, to pick between the rest
                // and leave messages.
                var localVariables = Owner.GetVariableData( ActionVariableType.Local );

                int dialogIndex = -1;
                bool result = localVariables.TryGetValue( DialogResultId, out dialogIndex );

                bool isAction = result && dialogIndex == YesIndex;
                if ( isAction == true )
                {
                    message = MixedTextMasterData.GetValue( "APInnRestMsg" );
                }
                else
                {
                    message = MixedTextMasterData.GetValue( "APInnOutMsg" );
                }
            }
            // No callback is passed, so this window only shows the message and then closes.
            yield return ActionHud.OpenInnWindow( charaId, message, NeedZenny );
            yield return ActionHud.CloseStoreWindow();
        }

        // Removed even when the action was skipped, so each new visit starts without an old
        // answer.
        RemoveLocalVariable( DialogResultId );

        Owner.AddRestorePoint();

        ShowHeader();
        yield return null;
    }

    /// <summary>
    /// 宿泊回数を加算する。
    /// </summary>
    void AddSleepCount()
    {
        // Without GameData nothing is counted and no multiplayer message is sent.
        if ( GameData == null )
            return;

        // 自パーティの記録を更新
        ++ GameData.MissionRecord.SleepCount;

        // マルチなら全員に送る
        if ( MapBody.IsMultiConnect )
        {
             // In a multiplayer connection the other players receive a +1 for the same record.
             MapBody.GetMultiController().SendAddMissionRecordParam( MissionClearType.SleepCount, 1 );
        }
    }

    /// <summary>
    /// 解決時のイベント
    /// </summary>
    /// <param name="firstSolve">初めての解決か。</param>
    protected override void OnSolved( bool firstSolve )
    {
        // Later solves of the same point do not add to the stay count.
        if ( firstSolve )
        {
            AddSleepCount();
        }
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        return "Inn";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Inn;
    }

    public override void PlayActionSe()
    {
        AudioManager.PlaySe( Se.SInn, -1 );
    }
    #endregion
}
