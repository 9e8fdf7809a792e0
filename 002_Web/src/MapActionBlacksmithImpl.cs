/*
 * Runs a blacksmith stop as three coroutines that must run in order: In, Action, then Out. In
 * shows the greeting, resets both flags and stores whether the player chose to continue. If they
 * did, Action opens the reinforce list. A reinforce pays zenny, removes the spent equipment,
 * solves the point and marks a telemetry flag in a local variable. Out picks a farewell for a done
 * or cancelled visit from isReinforce_, then closes the window and restores the header. Every
 * phase records restore points so an interrupted visit can resume.
 */
using System.Collections;
using System.Collections.Generic;


public class MapActionBlacksmithImpl : MapActionImpl
{
    //MARK: -
    //MARK: Constant
    const int blacksmithMaterCharaId_ = 1009;//掟破ブラックスミスの師匠ウタギリ
    /// <summary>
    /// Returned for BlacksmithA. Any other type gets the master id 1009.
    /// </summary>
    const int blackSmithApprenticeId_ = 1010;//掟破ブラックスミスの見習いアルマ
    /// <summary>
    /// Local-variable key that holds 1 once a reinforce has happened, so the telemetry value
    /// survives across the callback.
    /// </summary>
    const string smithTelemAddDataKey_ = "__smithTelemAddData__";
    

    //MARK: -
    //MARK: Member Variables
    MapActionBlacksmithMasterData data_;

    /// <summary>
    /// Set by the window callback in In and read by Action. It stays false when In is skipped.
    /// </summary>
    bool isAction_;



    //MARK: -
    //MARK: Constructor
    public MapActionBlacksmithImpl( MapActionData data, MapAction owner )
        : base( data, owner )
    {
        data_ = MapActionBlacksmithMasterDataBundle.Load(data.actionId_);
    }


    MapActionBlacksmithType BlacksmithType
    {
        get { return data_.blacksmithType_; }
    }

    protected override MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.Blacksmith; }
    }



    //MARK: -
    //MARK: Abstract IMPL
    public override IEnumerator In(int charaId, string message)
    {
        ShowActionHeader();

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            if( message == null )
            {
                // Only types A and B have default texts. Any other type passes a null message on
                // to the window.
                if( BlacksmithType == MapActionBlacksmithType.BlacksmithA )
                    message = "APBlacksmithInMsgA".ToMixed();
                else if( BlacksmithType == MapActionBlacksmithType.BlacksmithB )
                    message = "APBlacksmithInMsgB".ToMixed();
            }

            isAction_ = false;
            // Reset here so the farewell in Out reflects only this visit.
            isReinforce_ = false;

            yield return ActionHud.OpenBlacksmithWindow( GetBlackSmithCharaId( charaId ), message, 
                result =>
                {
                    isAction_ = result;
                } );
        }
    }

    public override IEnumerator Action()
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();

            if( isAction_ )
            {
                var winEvent = ActionHud.CloseStoreWindow();
                yield return winEvent;

                yield return ActionHud.OpenBlacksmithList( data_, Owner.MasterData.id_, Owner.ActionPointUniqueId, info =>
                {
                    // Written with isMine false before OnReinforce runs, so the telemetry sent
                    // after the list closes sends 1.
                    SetLocalVariable(smithTelemAddDataKey_, 1, false);
                    OnReinforce(info);
                });
				
				// If no reinforce happened, this is whatever default GetValueOrDefault gives for a
				// missing key.
				int smithTelemAddData = GetLocalVariableOrDefault(smithTelemAddDataKey_);
				SendActionTelemetry(smithTelemAddData);
            }
            yield return null;
        }
        // The flag is cleared even when the action was skipped, so the next visit starts without
        // it.
        RemoveLocalVariable(smithTelemAddDataKey_, false);
    }

    bool isReinforce_;
    public override IEnumerator Out(int charaId, string message)
    {
        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction ==false )
        {
            if( message == null )
            {
                // isReinforce_ is set only by OnReinforce, so a visit that closed the list without
                // reinforcing gets the cancel text.
                if( isReinforce_ )
                {
                    if( BlacksmithType == MapActionBlacksmithType.BlacksmithA )
                        message = "APBlacksmithDidOutMsgA".ToMixed();
                    else if( BlacksmithType == MapActionBlacksmithType.BlacksmithB )
                        message = "APBlacksmithDidOutMsgB".ToMixed();
                }
                else
                {
                    if( BlacksmithType == MapActionBlacksmithType.BlacksmithA )
                        message = "APBlacksmithCancelOutMsgA".ToMixed();
                    else if( BlacksmithType == MapActionBlacksmithType.BlacksmithB )
                        message = "APBlacksmithCancelOutMsgB".ToMixed();
                }
            }

            
            // No callback is given because the farewell needs no answer from the player.
            yield return ActionHud.OpenBlacksmithWindow( GetBlackSmithCharaId( charaId ), message, null );
            var winEvent = ActionHud.CloseStoreWindow();
            yield return winEvent;
        }

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();

        ShowHeader();

        yield return null;
    }


    /// <summary>
    /// An explicit, valid character id wins. Otherwise the id follows the blacksmith type.
    /// </summary>
    int GetBlackSmithCharaId( int charaId )
    {
        if( UniqueMasterData.IsValidId( charaId ) ) return charaId;
        return GetBlackSmithCharaId( BlacksmithType );
    }

    public static int GetBlackSmithCharaId( MapActionBlacksmithType type )
    {
        return type == MapActionBlacksmithType.BlacksmithA
            ? blackSmithApprenticeId_
            : blacksmithMaterCharaId_;
    }



    //MARK: -
    void OnReinforce( MapActionBlacksmithWindow.ReinforceInfo info )
    {
        isReinforce_ = true;

        if( GameData != null )
        {
            // The zenny cost and the removal of the used equipment apply only when game data
            // exists, but Solve is called either way.
            GameData.UseZenny( info.useZenny_ );
        
            // ブラックスミスで使用した装備を除外
            foreach( var data in info.useEquipList_ )
            {
                // Each piece of equipment consumed by the reinforce is removed from the user's
                // list by its unique id.
                LoadUserData.User.EquipmentList.RemoveItem( data.Data.UniqueId );
            }
        }

        Solve();
    }

    protected override void OnSolved(bool firstSolve)
    {
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        string iconName = "Blacksmith";

        // BlacksmithA uses "Blacksmith" and every other type uses "BlacksmithHigh". The icon
        // loader adds the "Icon" prefix, giving "IconBlacksmithHigh".
        if( BlacksmithType != MapActionBlacksmithType.BlacksmithA )
            iconName += "High";
        
        return iconName;
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.Blacksmith;
    }	
}
