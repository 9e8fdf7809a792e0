/*
 * Runs a treasure box shared by the room's party. Action shows the action header, takes a restore
 * point and, unless the script is replaying up to a saved point, opens the box window. An Open
 * answer sends the multi treasure box request. The local player's rewards are added and shown, and
 * other players' rewards are forwarded through the multi controller. The point is then solved and
 * the box animation plays before the header returns.
 */
using System.Collections;
using System.Linq;

/// <summary>
/// Treasure box opened together by the party of the standby room: once the window's goal is met
/// the request is sent, each player's share goes to that player and this player's share is shown.
/// </summary>
public class MapActionMultiTreasureBoxImpl : MapActionImpl
{
    MapActionMultiTreasureBoxMasterData treasureData_;

    public MapActionMultiTreasureBoxImpl( MapActionData data, MapAction owner )
        : base( data, owner )
    {
        treasureData_ = MapActionMultiTreasureBoxMasterDataBundle.Load( data.actionId_ );
    }

    protected override MapAbilityFilterType FilterType
    {
        get { return MapAbilityFilterType.MultiTreasureZenny; }
    }

    public override IEnumerator Action()
    {
        ShowActionHeader();
        // The restore point is counted before the skip check, so a replay advances the count the
        // same way as the first run.
        Owner.AddRestorePoint();

        // While replaying, the window, request and rewards are all skipped, and only ShowHeader
        // runs.
        if( Owner.IsSkipLuaAction == false )
        {
            AddActionCount();
            var openType = MapActionTreasureBoxWindow.OpenType.None;
            yield return ActionHud.OpenMultiTreasureBoxWindow( Owner, treasureData_, r => { openType = r; } );
            if( openType == MapActionTreasureBoxWindow.OpenType.Open )
            {
                var request = new Web.RequestMultiQuestActionMultiTreasureBox();
                request.quest_id = MapBody.GetQuestID();
                request.action_point_id = Owner.MasterData.id_;
                request.treasure_box_id = treasureData_.id_;
                // When not connected the request counts just this player.
                request.member_count = MapBody.IsMultiConnect ? MapBody.GetMultiController().Players.Count() : 1;
                // Without a cache the key code sent is int.MaxValue.
                request.action_point_keycode = Cache != null ? Cache.GetActionKeyCode() : int.MaxValue;
                request.unique_variable_id = Owner.LocalVariableUniqId;

                Web.ResponseMultiQuestActionMultiTreasureBox response = null;
                yield return WebRequester.RequestMultiTreasureBox( Owner.ActionPointUniqueId, request, r => { response = r; } );
                // On a failed request the coroutine ends here, so the point is not solved and
                // ShowHeader is not called.
                if( WebRequester.LastRequestError || response == null )
                {
                    yield break;
                }
                if( response.is_unlocked )
                {
                    foreach( var reward in response.rewards )
                    {
                        // Only the entry whose player id matches this player's is added locally
                        // and shown.
                        if( reward.player_unique_id == LoadUserData.Player.PlayerId )
                        {
                            if( GameData != null ) { GameData.AddItems( reward.reward_info ); }
                            ActionHud.SetGetItemWindow( reward.reward_info );
                        }
                        else if( MapBody.IsMultiConnect )
                        {
                            // When not connected, another player's reward is not forwarded.
                            MapBody.GetMultiController().SendAddReward( reward.player_unique_id, reward.reward_info );
                        }
                    }
                }
                else
                {
                    ActionHud.SetGetItemFailed( "MapDialogTreasureBoxFailed" );
                }
                // The point is solved whether or not the box unlocked, before its animation plays.
                Solve();
                yield return ActionHud.PlayTreasureBoxAnimation( treasureData_.type_, response.is_unlocked );
            }
        }
        ShowHeader();
    }

    protected override string GetPrefabNameWithoutPrefix()
    {
        return "MultiTreasureBox";
    }

    public override MapPointNoticeFlag GetPointNoticeFlag()
    {
        return MapPointNoticeFlag.TreasureBox;
    }
}
