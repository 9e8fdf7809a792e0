/*
 * Runs a single-player treasure box point. Action offers the box with the count of the first key
 * item held and whether an ability waives the key. On an Open answer it sends the request naming
 * the key to spend, if any. It then subtracts that key, adds the rewards and mission count, solves
 * the point and plays the box animation. The key and waiver checks treat a missing GameData as no
 * key and no waiver.
 */
using System.Collections;
using System.Linq;

/// <summary>
/// Treasure box point. Action asks whether to open the box with a key item, sends the request and
/// plays the box's animation with what was found.
/// </summary>
public class MapActionTreasureBoxImpl : MapActionImpl
{
    //MARK: -
    //MARK: Member Variables

    MapActionTreasureBoxMasterData treasureData_;

    //MARK: -
    //MARK: Constructor

    public MapActionTreasureBoxImpl( MapActionData data, MapAction owner )
        : base( data, owner )
    {
        treasureData_ = MapActionTreasureBoxMasterDataBundle.Load( data.actionId_ );
    }

    protected override MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.Treasure; }
    }

    bool NoNeedItem()
    {
        // False without GameData, so a key is then required.
        return GameData != null && GameData.AbilityController.NoNeedTresureKey();
    }

    MapItemData GetKeyItem()
    {
        // Only the first key item is offered; it is null when none is held or GameData is missing.
        return GameData == null ? null : GameData.GetMapItems( MapItemType.TreasureBoxKey ).FirstOrDefault();
    }

    //MARK: -
    //MARK: Abstract IMPL

    public override IEnumerator Action()
    {
        ShowActionHeader();
        // The restore point is counted before the skip check, so a replay keeps the same count;
        // while replaying, everything but ShowHeader is skipped.
        Owner.AddRestorePoint();

        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();
            var keyItem = GetKeyItem();
            var openType = MapActionTreasureBoxWindow.OpenType.None;
            // The window gets a key count of 0 when no key is held.
            yield return ActionHud.OpenTreasureBoxWindow( treasureData_, keyItem == null ? 0 : keyItem.Num, NoNeedItem(), r => { openType = r; } );
            if( openType == MapActionTreasureBoxWindow.OpenType.Open )
            {
                var request = new Web.RequestQuestActionTreasureBox();
                request.quest_id = MapBody.GetQuestID();
                request.action_point_id = Owner.MasterData.id_;
                request.treasure_box_id = treasureData_.id_;
                request.action_point_keycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
                // An id of 0 means no key is spent, either because none is held or because the
                // ability waives it. For example, holding 3 keys with the waiver sends 0 and keeps
                // all three.
                request.map_item_id = ( keyItem != null && !NoNeedItem() ) ? keyItem.Id : 0;

                Web.ResponseQuestActionTreasureBox response = null;
                yield return WebRequester.RequestTreasureBox( Owner.ActionPointUniqueId, request, r => { response = r; } );
                // A failed request ends the coroutine before any key is subtracted or the point is
                // solved.
                if( WebRequester.LastRequestError || response == null )
                {
                    yield break;
                }
                // The key is subtracted only after the server answered and only if one was named,
                // even when the box then fails to unlock.
                if( request.map_item_id != 0 && GameData != null )
                {
                    GameData.SubMapItem( keyItem.MasterData.id_, 1 );
                }
                if( response.is_unlocked )
                {
                    if( GameData != null )
                    {
                        GameData.AddItems( response.rewards );
                        // An opened box counts for the quest's missions, on every player's record in a multi quest.
                        GameData.MissionRecord.AddRecordValue( MissionClearType.TreasureBoxOpenCount, 1 );
                        if( MapBody.IsMultiConnect ) { MapBody.GetMultiController().SendAddMissionRecordParam( MissionClearType.TreasureBoxOpenCount, 1 ); }
                    }
                    ActionHud.SetGetItemWindow( response.rewards );
                }
                else
                {
                    ActionHud.SetGetItemFailed( "MapDialogTreasureBoxFailed" );
                }
                // The point is solved on both outcomes, before the animation.
                Solve();
                yield return ActionHud.PlayTreasureBoxAnimation( treasureData_.type_, response.is_unlocked );
            }
        }
        ShowHeader();
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        // The prefab name carries the box's type; for example, type 2 gives TreasureBox2.
        return "TreasureBox" + treasureData_.type_;
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.TreasureBox;
    }
}
