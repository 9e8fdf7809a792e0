/*
 * Holds one lookup table that groups Web.Rescode.Code values under string keys. Most keys are API
 * names such as QuestStart, Gacha or QuestAddLikability, the last of which matches the
 * RequestQuestAddLikability type used elsewhere. The `using static Web.Rescode` line is what lets
 * each entry write `Code.X` without qualifying the nested type. No logic runs here. The dictionary
 * and its lists are built once, by collection initializers, when the class is first touched, so
 * nothing else has to happen first.
 */
using System.Collections.Generic;
using Web;
using static Web.Rescode;

/// <summary>
/// Marked with the DEBUG attribute with m_ShowDebugLog set to false; nothing inside this class
/// reads that setting.
/// </summary>
[DEBUG(m_ShowDebugLog = false)]
public static class DebugWebRescode
{
    /// <summary>
    /// Keys must stay unique: the initializer calls Add for each pair, so a repeated key throws
    /// ArgumentException while the type initializes, surfacing as TypeInitializationException on
    /// first use. Keys use the default ordinal, case-sensitive string comparison, so "queststart"
    /// finds nothing. Codes need not be unique across keys: GetFollower repeats GetFollowing's
    /// three codes, so a code can belong to more than one key. "_Others_" gathers codes with no API
    /// key of their own. readonly fixes only the field reference; the public dictionary and its
    /// lists can still be changed.
    /// </summary>
    public static readonly Dictionary<string, List<Code>> apiTable_ = new Dictionary<string, List<Code>> {
        { "YaorozuEnhance",						new List<Code>(){
            Code.YaorozuEnhanceYaoyorozuMasterNotFound,				
            Code.YaorozuEnhanceInvalidRank,
            Code.YaorozuEnhanceYaoyorozuNotOwned,
            Code.YaorozuEnhanceOutofZenny
        }},
        { "MaterialSell",						new List<Code>(){
            Code.MaterialSellInvalidParameter
        }},
        { "BuyEquipmentLimit",					new List<Code>(){
            Code.BuyEquipmentLimitIlligalExtendNum
        }},
        { "QuestReceivePresent",				new List<Code>(){
            Code.QuestReceivePresentInPlayQuestNotExists,			
            Code.QuestReceivePresentIlligalKeyCode,
            Code.QuestReceivePresentInvalidParameter,					
            Code.QuestReceivePresentInvalidQuestID,
            Code.QuestReceivePresentPresentHasReceived,
            Code.QuestReceivePresentNotEnoughItemsForMinusRewards
        }},
        { "ConsumeMapItem",					    new List<Code>(){
            Code.ConsumeMapItemItemIsNotEnough
        }},
        { "QuestStart",							new List<Code>(){
            Code.QuestStartQuestNotInSeason,
            Code.QuestStartInvalidPartyIDOrYaorozuNotEnough,
            Code.QuestStartPlayerRankNotEnough,
            Code.QuestStartLimitReached,
            Code.QuestStartNotEngoughWarTicket,
            Code.QuestStartInPlayQuestExists
        }},
        { "InvalidSignature",					new List<Code>(){
            Code.InvalidSignatureEndPointOwlURL
        }},
        { "AssistCharacterUpdateParty",			new List<Code>(){
            Code.AssistCharacterUpdatePartyTooManyPartyMembers,
            Code.AssistCharacterUpdatePartyYaorozuPartyNotExists,
            Code.AssistCharacterUpdatePartyInvalidAssistCharacterID
        }},
        { "EditPlayerName",						new List<Code>(){
            Code.EditPlayerNameProhibitedWordExists
        }},
        { "SellEquipment",						new List<Code>(){
            Code.SellEquipmentEquippingYaorozuInBattle
        }},
        { "ContinueBattle",						new List<Code>(){
            Code.ContinueBattleInvalidParameterQuestID,
            Code.ContinueBattleQuestNotInInPlay
        }},
        { "RewardWare",							new List<Code>(){
            Code.RewardWareInvalidYaorozuMasterIDDetectedItemID
        }},
        { "QuestCancelResume",					new List<Code>(){
            Code.QuestCancelResumeNoResumeableQuestExists
        }},
        { "RegisterBirthday",					new List<Code>(){
            Code.RegisterBirthdayInvalidParameter
        }},
        { "Gacha",						        new List<Code>(){
            Code.GachaNotExists,
            Code.GachaOutofdate,
            Code.GachaConsumeMaterialNotEnough,
            Code.GachaInvalidGachaRollTableID,
            Code.GachaMaxOpenableNumReached,
            Code.GachaConsumeMaterialTypeInvalid
        }},
        { "BlackSmithAction",					new List<Code>(){
            Code.BlackSmithActionInvalidParameter,			
            Code.BlackSmithActionInvalidQuestID,			
            Code.BlackSmithActionMaterialEquipmentInValid,	
            Code.BlackSmithActionIlligalKeyCode
        }},
        { "MessageBoxReceiveReward",			 new List<Code>(){
            Code.MessageBoxReceiveRewardInvalidParameter
        }},
		{ "BuyCommunicationPresentItem",		 new List<Code>(){
			Code.BuyCommunicationPresentItemInvalidParameter,
			Code.BuyCommunicationPresentItemInvalidQuestID
        }},
        { "EarthTreasureAction",			     new List<Code>(){
            Code.EarthTreasureActionInvalidParameter,			
            Code.EarthTreasureActionInvalidQuestID,			
            Code.EarthTreasureActionIlligalKeyCode
        }},
        { "EnsurePurchasable",			     new List<Code>(){
            Code.EnsurePurchasableBirthDayNotExist
        }},
        { "EnemyDrop",			     new List<Code>(){
            Code.EnemyDropDoubleDropForbidden
        }},
        { "ShopAction",			     new List<Code>(){
            Code.ShopActionInvalidParameterQuestID,			
            Code.ShopActionInvalidParameterActionPointID,			
            Code.ShopActionInvalidQuestID,			
            Code.ShopActionIlligalKeyCode
        }},
        { "GetFollowing", new List<Code>(){
            Code.GetFollowingIlligalPageIndexd,
            Code.GetFollowingIlligalTyped,
            Code.GetFollowingPlayerInfoNotFoundd,
        }},
        { "InnAction",              new List<Code>(){
            Code.InnActionInvalidParameter,
            Code.InnActionIlligalKeyCode
        }},
        { "ChangeYaorozuEquipment",	                        new List<Code>(){
            Code.ChangeYaorozuEquipmentYaorozuNotExists,			
            Code.ChangeYaorozuEquipmentUnderRestrictedLevel,			
            Code.ChangeYaorozuEquipmentEquipmentNotExists,			
            Code.ChangeYaorozuEquipmentCategoryCanNotBeEquipped
        }},
        { "TreasureBoxAction",	                        new List<Code>(){
            Code.TreasureBoxActionInvalidMapItem,			
            Code.TreasureBoxActionInvalidParameter,			
            Code.TreasureBoxActionIlligalKeyCode,			
            Code.TreasureBoxActionMultiActionPointUnlockable,			
            Code.TreasureBoxActionOutofTreasureBoxKey
        }},
        { "YaorozuPartyUpdate",	                        new List<Code>(){
            Code.YaorozuPartyUpdateUnExistsYaorozuPassed,			
            Code.YaorozuPartyUpdatePartyNumIsLimited
        }},
        { "QuestFailed",	new List<Code>(){
            Code.QuestFailedQuestStatusNotFound,			
            Code.QuestFailedIllgalQuestStatusDetected
        }},
        { "InnQuestBattleAction",	                        new List<Code>(){
            Code.InnQuestBattleActionInvalidQuestID
        }},
        { "CommunicationAction",	                        new List<Code>(){
            Code.CommunicationActionInvalidParameter,			
            Code.CommunicationActionInvalidQuestID,			
            Code.CommunicationActionInvalidCommunicationPresentItem,			
            Code.CommunicationActionNotEnoughCommunicationPresentItem
        }},
        { "AfterQuestBattleAction",	                        new List<Code>(){
            Code.AfterQuestBattleActionQuestIDNotInPlay,			
            Code.AfterQuestBattleActionInvalidParameter,			
            Code.AfterQuestBattleActionInvalidQuestID,			
            Code.AfterQuestBattleActionIlligalKeyCode,			
            Code.AfterQuestBattleActionEnemygroupParameterCheckFailed
        }},
        { "QuestSuccess",	                        new List<Code>(){
            Code.QuestSuccessUnClearedMissionExists,			
            Code.QuestSuccessIllgalQuestStatusDetected,			
            Code.QuestSuccessQuestStatusNotFound
        }},
        { "GatheringAction",	                        new List<Code>(){
            Code.GatheringActionInvalidQuestID,			
            Code.GatheringActionInvalidParameter,			
            Code.GatheringActionIlligalKeyCode,			
            Code.GatheringActionNotEnoughMapItem,			
            Code.GatheringActionInvalidMapItemID
        }},
        { "QuestPause",						    new List<Code>(){
            Code.QuestPauseInvalidParameterQuestID
        }},
        { "LoginBonusCheckIn",					new List<Code>(){
            Code.LoginBonusCheckInNoLoginBonusAvailable
        }},
        { "HandOver",					new List<Code>(){
            Code.HandOverIlligalProductIDDetectedID
        }},
        { "ActionPointClear",					new List<Code>() {
            Code.ActionPointClearEventPointRewardUnexists,
            Code.ActionPointClearEventPointRewardAlreadyReceived,
            Code.ActionPointClearInvalidParameter
        }},
        { "_Others_",				            new List<Code>(){
            Code.UserMasterDataNotExists,			
            Code.UserDataNotExists,			
            Code.YaorozuGraceMatchingInvalidYaorozuGraceMatchingID,			
            Code.YaorozuGraceMatchingNotEnoughYaorozuGrace,			
            Code.CreateUniqueMultiRoomIdFailed
        }},
        { "SearchFriend",                   new List<Code>(){
            Code.SearchFriendUserNotFound,
            Code.SearchFriendBannedUserDetected,
            Code.SearchFriendHelperYaorozuNotFound
        }},
        { "FollowPlayer",                   new List<Code>(){
            Code.FollowPlayerTryToFollowBannedUser,
            Code.FollowPlayerTryToFollowInvalidUser,
            Code.FollowPlayerFollowMaxReached
        }},
        { "QuestResume",                   new List<Code>(){
            Code.QuestResumeNoQuestToResume
        }},
        { "GetFollower", new List<Code>(){
            Code.GetFollowingIlligalPageIndexd,
            Code.GetFollowingIlligalTyped,
            Code.GetFollowingPlayerInfoNotFoundd,
        }},
        { "QuestAddLikability", new List<Code>(){
            Code.QuestAddLikabilityInPlayQuestNotExists,
            Code.QuestAddLikabilityIlligalKeyCode,
        }},
    };
}
