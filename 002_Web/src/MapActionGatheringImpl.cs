/*
 * Runs the gathering action points: mining, fishing and insect catching. Hole digging exits at
 * once. Action first asks yes/no through OpenWindow and keeps the answer in a local variable so a
 * resumed run does not ask again. On yes, ExecuteAction sends the gather request and consumes the
 * chosen map item when the server reports it used. It shows the reward or a mimic, solves the
 * point and plays the animation. If a mimic id is already stored, ExecuteAction fights that enemy
 * group instead of sending the request again. Both keys are cleared once the run ends without a
 * web error.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 採収系アクションの挙動
/// </summary>
public class MapActionGatheringImpl : MapActionImpl
{
    //MARK: -
    //MARK: Constant


    //MARK: -
    //MARK: Member Variable
    
    MapActionGatheringMasterData gatheringData_;

    //MARK: -
    //MARK: Constructor
    public MapActionGatheringImpl( MapActionData data, MapAction owner )
        : base( data, owner )
    {
        gatheringData_ = MapActionGatheringMasterDataBundle.Load( data.actionId_ );
    }

    bool NoNeedMapItem()
    {
        // With no game data the item is treated as needed.
        if( GameData == null ) return false;
        
        return GameData.AbilityController.NoNeedPickItem( gatheringData_.type_ );
    }

    MapItemData GetNeedMapItem( int index )
    {
        if( GameData == null ) return null;
        
        var itemType = MapItemProperty.GetMapItemType( gatheringData_.type_ );
        // Picks the first map item of the matching type whose EffectValue equals the index, or
        // null if none matches.
        return GameData.GetMapItems( itemType ).FirstOrDefault( d => d.MasterData.EffectValue == index );
    }

    //MARK: -
    //MARK: IMPL

    public override IEnumerator Action()
    {
        // Hole digging is not handled by this action, so it returns before any header, restore
        // point or count.
        if( gatheringData_.type_ == MapActionGatheringType.HoleDig )
        {
            yield break;
        }
        
        ShowActionHeader();

        //中断できるようアクション開始時点を記録。教えてログからのアクション開始のみのセーブバック。演出で止まっているときにアクション開始させるとフラグ操作などおかしくなる
        Owner.AddRestorePoint();
        
        //教えてログ実行中なのでスキップ
        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();
            
            bool isAction = false;
            yield return OpenWindow(r => { isAction = r; });
            
            if( isAction )
            {
                yield return ExecuteAction();
            }
        }

        // Both keys are kept after a web error, so a retry reuses the saved answer and the mimic
        // id.
        if( SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError )
        {
            RemoveLocalVariable( dialogResultKey_, true );
            RemoveLocalVariable( mimickIdKey_, true );
            Owner.AddRestorePoint();
        }
        ShowHeader();
    }

    IEnumerator OpenWindow(System.Action<bool> isYes)
    {
        var localVariables = Owner.GetVariableData(ActionVariableType.Local);
        int dialogIndex;
        // A saved answer skips the window. For example, a stored 1 returns yes straight away.
        bool result = localVariables.TryGetValue(dialogResultKey_, out dialogIndex);

        bool isNoNeedItem = NoNeedMapItem();

        if( result == false )
        {
            // Yes maps to YesIndex (1) and no to NoIndex (0). The result is saved before it is
            // reported so a resume sees it.
            yield return ActionHud.OpenGatheringWindow( gatheringData_, isNoNeedItem, dialogResult=>{ dialogIndex = dialogResult ? YesIndex : NoIndex; } );
            SetLocalVariable(dialogResultKey_, dialogIndex);
        }
        
        var isYesResult = dialogIndex == YesIndex;
        isYes(isYesResult);
    }

    IEnumerator ExecuteAction()
    {
        var localVariables = Owner.GetVariableData(ActionVariableType.Local);
        
        var gatheringData = Singleton<LocalSaveData.Body>.Instance.gatheringDataList_.FirstOrDefault(d => d.type_ == gatheringData_.type_);
        // With no saved entry for this gathering type, NoIndex (0) is used, which picks an item
        // whose EffectValue is 0.
        var useItem = GetNeedMapItem( gatheringData != null ? gatheringData.lastFocusIndex_ : NoIndex );
        bool isNoNeedItem = NoNeedMapItem();

        int mimickId;
        bool mimickResult = localVariables.TryGetValue(mimickIdKey_, out mimickId);
        // A missing cache counts as no match.
        bool isMatch = Cache != null ? Cache.IsMatchActionKeyCode : false;
        var isMimick = mimickResult;        
        
        // The request runs only on a fresh attempt. A matching cache or a saved mimic id goes to
        // the else branch.
        if( isMatch == false && isMimick == false )
        {
            // int.MaxValue is sent as the key code when there is no cache.
            int keycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
                                    
            bool useItemSaving = false;
            
            var request = new Web.RequestQuestActionGather();
            request.quest_id = MapBody.GetQuestID();
            request.action_point_id = Owner.MasterData.id_;
            request.gather_id = gatheringData_.id_;
            request.gather_type = gatheringData_.type_.ToString();
            // 0 means no item. An item with EffectValue 0 or less is never sent.
            request.map_item_id = (useItem != null && useItem.MasterData.EffectValue > 0) ? useItem.Id : 0;
            request.action_point_keycode = keycode;

            Web.ResponseQuestActionGather response = null;
            yield return WebRequester.RequestGather(Owner.ActionPointUniqueId, request, r => { response = r; }, true);
            // On a request error the coroutine stops before solving, the animation or any saving
            // window.
            if (WebRequester.LastRequestError)
            {
                yield break;
            }

            if( !isNoNeedItem && useItem != null && useItem.MasterData.EffectValue > 0 && GameData != null && response != null )
            {
                // One item is removed only when the server reports it used. Otherwise the saving
                // window is queued and shown after the animation.
                if( response.item_used.item_num > 0 )
                {
                    GameData.SubMapItem( useItem.MasterData.id_, 1 );//使用アイテムに応じて効果範囲を消す
                }
                else
                {
                    ActionHud.SetUseItemSavingWindow( useItem );
                    useItemSaving = true;
                }
            }

            if( response != null )
            {
                var rewardList = response.rewards.ToDropItemList( true );
                // Only the first reward decides between a mimic and normal items. The normal
                // branch then adds the whole reward list.
                var rewardItem = rewardList.Count > 0 ? rewardList[ 0 ] : null;

                AddGatheringCount();
                if(rewardItem !=null)
                {
                    if (rewardItem.Type == ItemType.EnemyGroup)
                    {
                        // The enemy group id is saved so a resumed run goes to the battle branch
                        // with it as the enemy group.
                        SetLocalVariable(mimickIdKey_, rewardItem.Id);
                        ActionHud.SetGetItemMimic(Owner.MasterData.id_, gatheringData_.id_, rewardItem.Id);
                    }
                    else
                    {
                        if (GameData != null)
                        {
                            GameData.AddItems(response.rewards);
                        }

                        ActionHud.SetGetItemWindow(response.rewards);
                    }
                }
                else
                {
                    ActionHud.SetGetItemFailed("MapDialogGatheringFailed");
                }
            }
            else
            {
                ActionHud.SetGetItemFailed("MapDialogGatheringFailed");
            }

            // The point is solved and telemetry sent only when MapBody exists and the last web
            // request did not fail.
            if( SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError )
            {
                Solve();
                SendActionTelemetry(useItem?.MasterData.EffectValue ?? 0);
            }
			
            yield return ActionHud.PlayGatheringAnimation( gatheringData_.type_ );
            
            if( useItemSaving )
            {
                yield return ActionHud.OpenUseItemSavingWindow();
            }
        }
        else
        {
            if (isMimick && isMatch == false)
            {
                // With a matching cache the battle is not replayed, and the branch goes straight
                // to solving.
                yield return OnBattle(gatheringData_.id_, mimickId);
            }

            if( SingletonBehaviour<MapBody>.IsValid && !SingletonBehaviour<MapBody>.Instance.MapData.PrevWebRequestError )
            {
                Solve();
                SendActionTelemetry(useItem?.MasterData.EffectValue ?? 0);
            }
        }
    }



    //MARK: -
    protected override string GetPrefabNameWithoutPrefix()
    {
        // The enum name is used as the prefab name, so Fishing loads "IconFishing".
        return gatheringData_.type_.ToString();
    }
    
    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        switch( gatheringData_.type_ )
        {
        case MapActionGatheringType.Mining: return MapPointNoticeFlag.Mining;
        case MapActionGatheringType.Fishing: return MapPointNoticeFlag.Fishing;
        case MapActionGatheringType.InsectCatch: return MapPointNoticeFlag.InsectCatch;
        }

        // HoleDig and any other type get no notice flag.
        return MapPointNoticeFlag.None;
    }



    //MARK: -
    const string dialogResultKey_ = "GatheringDialogResult";
    const string mimickIdKey_ = "GatheringMimickId";

    void AddGatheringCount()
    {
        if( GameData == null ) return;
        
        // Each gathering type counts toward its own mission record. Multiplayer sessions also send
        // the amount to the multi controller.
        var clearType = gatheringData_.type_.ToMissionClearType();
        
        GameData.MissionRecord.AddRecordValue( clearType, 1 );
        if( MapBody.IsMultiConnect )
        {
            MapBody.GetMultiController().SendAddMissionRecordParam( clearType, 1 );
        }
    }

    //MARK: -
    //MARK: Constant

    protected override MapAbilityFilterType FilterType
    {
        get
        {
            switch (gatheringData_.type_)
            {
                case MapActionGatheringType.Fishing:
                    return MapAbilityFilterType.Fishing;
                case MapActionGatheringType.HoleDig:
                    return MapAbilityFilterType.HoleDig;
                case MapActionGatheringType.InsectCatch:
                    return MapAbilityFilterType.Catching;
                case MapActionGatheringType.Mining:
                    return MapAbilityFilterType.Mining;
                default:
                    return MapAbilityFilterType.None;
            }
        }
    }

    /// <summary>
    /// These two values are the saved dialog answers and double as a default item index.
    /// </summary>
    public const int NoIndex = 0;
    public const int YesIndex = 1;
}
