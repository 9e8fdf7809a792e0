/*
 * Maps numeric server result codes to one of three QuestWebOperatorErrorFollow outcomes: Close,
 * DisableUI or Interrupt. The nested Code enum gives each known code a name and an explicit value.
 * Rescode2ErrorFlow first checks the incoming int against those values and then sorts it with a
 * switch. Any code without a case of its own ends up as Interrupt, and so do ints that match no
 * member. A new Code member therefore behaves like an unknown code until it is also given a case.
 */
namespace Web
{
    /// <summary>
    /// Static holder for the Code table and its mapping. It keeps no state, so Rescode2ErrorFlow
    /// can be called from anywhere in any order.
    /// </summary>
    public static class Rescode
    {
       
        //本定義はSuccess,Error等の型フッターのないメッセージ用の定義値です。
        public enum Code
        {
            //汎用
            UserMasterDataNotExists = 10010101,
            /// <summary>
            /// UserMasterDataNotExists and UserDataNotExists both have explicit Interrupt cases.
            /// </summary>
            UserDataNotExists = 10010102,
            /// <summary>
            /// EventMasterDataInvalid has no case in Rescode2ErrorFlow, so it reaches the default
            /// branch and yields Interrupt.
            /// </summary>
            EventMasterDataInvalid = 10010103,

            /// <summary>
            /// All six Shop members map to Close. For example, Rescode2ErrorFlow(10110104) is
            /// ShopActionZennyNotEnough and returns Close.
            /// </summary>
            ShopActionInvalidParameterQuestID = 10110101,
            ShopActionInvalidParameterActionPointID = 10110102,
            ShopActionReachedBoughtLimit = 10110103,
            ShopActionZennyNotEnough = 10110104,
            ShopActionInvalidQuestID = 10110105,
            ShopActionIlligalKeyCode = 10110106,
            /// <summary>
            /// All six Gathering members map to Close.
            /// </summary>
            GatheringActionQuestNotInPlay = 10110201,
            GatheringActionInvalidQuestID = 10110202,
            GatheringActionInvalidParameter = 10110203,
            GatheringActionIlligalKeyCode = 10110204,
            GatheringActionNotEnoughMapItem = 10110205,
            GatheringActionInvalidMapItemID = 10110206,
            /// <summary>
            /// All five Inn members map to Close, including InnQuestBattleActionInvalidQuestID.
            /// </summary>
            InnActionInvalidParameter = 10110301,
            InnActionQuestNotInPlay = 10110302,
            InnActionIlligalKeyCode = 10110303,
            InnActionZennyNotEnough = 10110304,
            InnQuestBattleActionInvalidQuestID = 10110305,
            /// <summary>
            /// All four EarthTreasure members map to Close.
            /// </summary>
            EarthTreasureActionInvalidParameter = 10110401,
            EarthTreasureActionInvalidQuestID = 10110402,
            EarthTreasureActionQuestNotInPlay = 10110403,
            EarthTreasureActionIlligalKeyCode = 10110404,
            /// <summary>
            /// The five YaorozuEnhance members, spelled Yaoyorozu in some names, map to Close.
            /// </summary>
            YaorozuEnhanceYaoyorozuMasterNotFound = 10110405,
            YaorozuEnhanceInvalidRank = 10110406,
            YaorozuEnhanceYaoyorozuNotOwned = 10110407,
            YaorozuEnhanceOutofMaterial = 10110408,
            YaorozuEnhanceOutofZenny = 10110409,
            /// <summary>
            /// All eight BlackSmith members map to Close.
            /// </summary>
            BlackSmithActionInvalidParameter = 10110501,
            BlackSmithActionInvalidQuestID = 10110502,
            BlackSmithActionOverBlackSmithReinforceLevel = 10110503,
            BlackSmithActionOverEquipmentReinforceLevel = 10110504,
            BlackSmithActionNotEngoughZenny = 10110505,
            BlackSmithActionMaterialEquipmentInValid = 10110506,
            BlackSmithActionQuestNotInPlay = 10110507,
            BlackSmithActionIlligalKeyCode = 10110508,
            /// <summary>
            /// Both YaorozuGraceMatching members map to Close.
            /// </summary>
            YaorozuGraceMatchingInvalidYaorozuGraceMatchingID = 10110601,
            YaorozuGraceMatchingNotEnoughYaorozuGrace = 10110602,
            /// <summary>
            /// All six TreasureBox members map to Close.
            /// </summary>
            TreasureBoxActionQuestNotInPlay = 10120101,
            TreasureBoxActionInvalidMapItem = 10120102,
            TreasureBoxActionInvalidParameter = 10120103,
            TreasureBoxActionIlligalKeyCode = 10120104,
            TreasureBoxActionMultiActionPointUnlockable = 10120105,
            TreasureBoxActionOutofTreasureBoxKey = 10120106,
            /// <summary>
            /// The five AfterQuestBattle members, together with EnemyDropDoubleDropForbidden below
            /// them, map to Interrupt through explicit cases.
            /// </summary>
            AfterQuestBattleActionQuestIDNotInPlay = 10120201,
            AfterQuestBattleActionInvalidParameter = 10120202,
            AfterQuestBattleActionInvalidQuestID = 10120203,
            AfterQuestBattleActionIlligalKeyCode = 10120204,
            AfterQuestBattleActionEnemygroupParameterCheckFailed = 10120205,
            EnemyDropDoubleDropForbidden = 10120206,
            /// <summary>
            /// The four BuyCommunicationPresentItem members map to Close.
            /// </summary>
            BuyCommunicationPresentItemInvalidParameter = 10120301,
            BuyCommunicationPresentItemInvalidQuestID = 10120302,
            BuyCommunicationPresentItemOutofSpiritBall = 10120303,
            BuyCommunicationPresentItemQuestNotInPlay = 10120304,
            /// <summary>
            /// The five Communication members map to Close.
            /// </summary>
            CommunicationActionInvalidParameter = 10120401,
            CommunicationActionInvalidQuestID = 10120402,
            CommunicationActionInvalidCommunicationPresentItem = 10120403,
            CommunicationActionQuestNotInPlay = 10120404,
            CommunicationActionNotEnoughCommunicationPresentItem = 10120405,
            /// <summary>
            /// None of the QuestStart members has a case, so each one yields Interrupt through the
            /// default branch. No member holds 10210105 or 10210107, so those ints fail the defined
            /// check and also return Interrupt.
            /// </summary>
            QuestStartQuestNotInSeason = 10210101,
            QuestStartInvalidPartyIDOrYaorozuNotEnough = 10210102,
            QuestStartPlayerRankNotEnough = 10210103,
            QuestStartLimitReached = 10210104,
            QuestStartNotEngoughWarTicket = 10210106,
            QuestStartInPlayQuestExists = 10210108,
            /// <summary>
            /// QuestPause, QuestResume and QuestCancelResume each map to Interrupt through explicit
            /// cases.
            /// </summary>
            QuestPauseInvalidParameterQuestID = 10210301,
            QuestResumeNoQuestToResume = 10210401,
            QuestCancelResumeNoResumeableQuestExists = 10210501,
            /// <summary>
            /// Both ConsumeMapItem members map to Close.
            /// </summary>
            ConsumeMapItemQuestNotInPlay = 10210701,
            ConsumeMapItemItemIsNotEnough = 10210702,
            /// <summary>
            /// The three QuestSuccess members map to Interrupt.
            /// </summary>
            QuestSuccessUnClearedMissionExists = 10220101,
            QuestSuccessIllgalQuestStatusDetected = 10220104,
            QuestSuccessQuestStatusNotFound = 10220105,

            /// <summary>
            /// Listed out of numeric order, which has no effect because every value is assigned
            /// explicitly. Both QuestFailed members map to Interrupt.
            /// </summary>
            QuestFailedQuestStatusNotFound = 10220205,
            QuestFailedIllgalQuestStatusDetected = 10220204,
            /// <summary>
            /// The QuestReceivePresent members split: five map to Interrupt, and PresentHasReceived
            /// maps to DisableUI.
            /// </summary>
            QuestReceivePresentInPlayQuestNotExists = 10220301,
            QuestReceivePresentIlligalKeyCode = 10220302,
            QuestReceivePresentInvalidParameter = 10220303,
            QuestReceivePresentInvalidQuestID = 10220304,
            /// <summary>
            /// One of the three members that return DisableUI. Rescode2ErrorFlow(10220305) lands
            /// here.
            /// </summary>
            QuestReceivePresentPresentHasReceived = 10220305,
            QuestReceivePresentNotEnoughItemsForMinusRewards = 10220306,
            /// <summary>
            /// Both QuestAddLikability members map to Interrupt.
            /// </summary>
            QuestAddLikabilityInPlayQuestNotExists = 10220401,
            QuestAddLikabilityIlligalKeyCode = 10220402,
            /// <summary>
            /// Here InvalidParameterQuestID and QuestNotInInPlay map to Interrupt, while
            /// OutofSpiritBall maps to Close.
            /// </summary>
            ContinueBattleInvalidParameterQuestID = 10220501,
            ContinueBattleQuestNotInInPlay = 10220502,
            ContinueBattleOutofSpiritBall = 10220503,
            /// <summary>
            /// The QuestBattleContinue_ and QuestCandidatePoints_ members have no case, so they
            /// fall to default and yield Interrupt.
            /// </summary>
            QuestBattleContinue_QuestIdNotMatched = 10220504,
            QuestBattleContinue_ActionKeyCodeNotMatched = 10220505,
            QuestCandidatePoints_QuestIdNotMatched = 10230101,
            QuestCandidatePoints_ActionKeyCodeNotMatched = 10230102,
            /// <summary>
            /// LoginBonusCheckIn, MessageBoxReceiveReward, both YaorozuPartyUpdate members and
            /// MaterialSell all map to Close.
            /// </summary>
            LoginBonusCheckInNoLoginBonusAvailable = 10410101,
            MessageBoxReceiveRewardInvalidParameter = 10410201,
            YaorozuPartyUpdateUnExistsYaorozuPassed = 10410301,
            YaorozuPartyUpdatePartyNumIsLimited = 10410303,
            MaterialSellInvalidParameter = 10410401,
            /// <summary>
            /// The four ChangeYaorozuEquipment members map to Close. No member holds 10410504, so
            /// that int returns Interrupt from the defined check.
            /// </summary>
            ChangeYaorozuEquipmentYaorozuNotExists = 10410501,
            ChangeYaorozuEquipmentUnderRestrictedLevel = 10410502,
            ChangeYaorozuEquipmentEquipmentNotExists = 10410503,
            ChangeYaorozuEquipmentCategoryCanNotBeEquipped = 10410505,
            /// <summary>
            /// All six Gacha members map to Close.
            /// </summary>
            GachaNotExists = 10510101,
            GachaOutofdate = 10510102,
            GachaConsumeMaterialNotEnough = 10510103,
            GachaInvalidGachaRollTableID = 10510104,
            GachaMaxOpenableNumReached = 10510105,
            GachaConsumeMaterialTypeInvalid = 10510106,
            /// <summary>
            /// The three BuyEquipmentLimit members map to Close.
            /// </summary>
            BuyEquipmentLimitIlligalExtendNum = 10520201,
            BuyEquipmentLimitOutofSpiritBall = 10520202,
            BuyEquipmentLimitExtendLimitOverflow = 10520203,
            /// <summary>
            /// CreateUniqueMultiRoomIdFailed has no case and yields Interrupt through the default
            /// branch.
            /// </summary>
            CreateUniqueMultiRoomIdFailed = 10610101,
            /// <summary>
            /// This general ZennyNotEnough is a separate member from the Shop and Inn ones. All of
            /// them map to Close.
            /// </summary>
            ZennyNotEnough = 10610201,
            //フォロー 要求,解除	
            GetFollowingIlligalPageIndexd = 10620101,
            /// <summary>
            /// When a value has two names, Enum.ToString can return either one. Compare values, not
            /// printed names.
            /// </summary>
            GetFollowerIlligalPageIndexd = 10620101,
            GetFollowingIlligalTyped = 10620102,
            GetFollowerIlligalTyped = 10620102,
            GetFollowingPlayerInfoNotFoundd = 10620103,
            GetFollowerPlayerInfoNotFoundd = 10620103,
            /// <summary>
            /// The three FollowPlayer members and the three SearchFriend members map to Close.
            /// </summary>
            FollowPlayerTryToFollowBannedUser = 10620201,
            FollowPlayerTryToFollowInvalidUser = 10620202,
            FollowPlayerFollowMaxReached = 10620203,
            SearchFriendUserNotFound = 10620301,
            SearchFriendBannedUserDetected = 10620302,
            SearchFriendHelperYaorozuNotFound = 10620303,
            /// <summary>
            /// Its value sits outside the numeric run of its neighbours, which does not matter for
            /// lookups. It maps to Close.
            /// </summary>
            EditPlayerNameProhibitedWordExists = 11210101,
            /// <summary>
            /// The ActionPointClear members split: the two EventPointReward members map to
            /// DisableUI, and InvalidParameter maps to Interrupt.
            /// </summary>
            ActionPointClearEventPointRewardUnexists = 10710101,
            ActionPointClearEventPointRewardAlreadyReceived = 10710102,
            ActionPointClearInvalidParameter = 10710103,
            /// <summary>
            /// Maps to Close.
            /// </summary>
            SellEquipmentEquippingYaorozuInBattle = 10820301,
            /// <summary>
            /// The three AssistCharacterUpdateParty members map to Close.
            /// </summary>
            AssistCharacterUpdatePartyTooManyPartyMembers = 10920101,
            AssistCharacterUpdatePartyYaorozuPartyNotExists = 10920102,
            AssistCharacterUpdatePartyInvalidAssistCharacterID = 10920103,
            /// <summary>
            /// HandOver, EnsurePurchasable, InvalidSignature and RegisterBirthday all map to Close.
            /// </summary>
            HandOverIlligalProductIDDetectedID = 11010101,
            EnsurePurchasableBirthDayNotExist = 11010102,
            InvalidSignatureEndPointOwlURL = 11010103,
            RegisterBirthdayInvalidParameter = 11010104,
            /// <summary>
            /// Maps to Interrupt through an explicit case.
            /// </summary>
            RewardWareInvalidYaorozuMasterIDDetectedItemID = 11110101
        }

        /// <summary>
        /// Turns a raw result code into the follow-up outcome for an error. It first rejects any
        /// int that is not a Code value, then casts and switches. The result is one of three
        /// outcomes: Close for the long first group, DisableUI for three reward-already-handled
        /// style codes, and Interrupt for everything else.
        /// </summary>
        public static QuestWebOperatorErrorFollow Rescode2ErrorFlow(int rescode)
        {
            // Codes outside the enum return Interrupt here without reaching the switch. For
            // example, Rescode2ErrorFlow(12345) gives Interrupt.
            if (!EnumEx.IsDefined<Code>(rescode)) return QuestWebOperatorErrorFollow.Interrupt;
            // Casting an int to an enum never throws, so the switch relies on the check above only
            // to separate unknown codes from known ones.
            switch ((Code)rescode)
            {
                // Every label from here down to the return below shares a single Close result. To
                // change one code's outcome, move its label to another group; do not copy it,
                // because a duplicate case label does not compile.
                case Code.EarthTreasureActionInvalidParameter:
                case Code.EarthTreasureActionInvalidQuestID:
                case Code.EarthTreasureActionQuestNotInPlay:
                case Code.EarthTreasureActionIlligalKeyCode:
                case Code.YaorozuEnhanceYaoyorozuMasterNotFound:
                case Code.YaorozuEnhanceInvalidRank:
                case Code.YaorozuEnhanceYaoyorozuNotOwned:
                case Code.YaorozuEnhanceOutofMaterial:
                case Code.YaorozuEnhanceOutofZenny:
                case Code.BlackSmithActionInvalidParameter:
                case Code.BlackSmithActionInvalidQuestID:
                case Code.BlackSmithActionOverBlackSmithReinforceLevel:
                case Code.BlackSmithActionOverEquipmentReinforceLevel:
                case Code.BlackSmithActionNotEngoughZenny:
                case Code.BlackSmithActionMaterialEquipmentInValid:
                case Code.BlackSmithActionQuestNotInPlay:
                case Code.BlackSmithActionIlligalKeyCode:
                case Code.ShopActionInvalidParameterQuestID:
                case Code.ShopActionInvalidParameterActionPointID:
                case Code.ShopActionReachedBoughtLimit:
                case Code.ShopActionZennyNotEnough:
                case Code.ShopActionInvalidQuestID:
                case Code.ShopActionIlligalKeyCode:
                case Code.GatheringActionQuestNotInPlay:
                case Code.GatheringActionInvalidQuestID:
                case Code.GatheringActionInvalidParameter:
                case Code.GatheringActionIlligalKeyCode:
                case Code.GatheringActionNotEnoughMapItem:
                case Code.GatheringActionInvalidMapItemID:
                case Code.TreasureBoxActionQuestNotInPlay:
                case Code.TreasureBoxActionInvalidMapItem:
                case Code.TreasureBoxActionInvalidParameter:
                case Code.TreasureBoxActionIlligalKeyCode:
                case Code.TreasureBoxActionMultiActionPointUnlockable:
                case Code.TreasureBoxActionOutofTreasureBoxKey:
                case Code.GachaNotExists:
                case Code.GachaOutofdate:
                case Code.GachaConsumeMaterialNotEnough:
                case Code.GachaInvalidGachaRollTableID:
                case Code.GachaMaxOpenableNumReached:
                case Code.GachaConsumeMaterialTypeInvalid:
                case Code.InnActionInvalidParameter:
                case Code.InnActionQuestNotInPlay:
                case Code.InnActionIlligalKeyCode:
                case Code.InnActionZennyNotEnough:
                case Code.InnQuestBattleActionInvalidQuestID:
                case Code.CommunicationActionInvalidParameter:
                case Code.CommunicationActionInvalidQuestID:
                case Code.CommunicationActionInvalidCommunicationPresentItem:
                case Code.CommunicationActionQuestNotInPlay:
                case Code.CommunicationActionNotEnoughCommunicationPresentItem:
                case Code.BuyCommunicationPresentItemInvalidParameter:
                case Code.BuyCommunicationPresentItemInvalidQuestID:
                case Code.BuyCommunicationPresentItemOutofSpiritBall:
                case Code.BuyCommunicationPresentItemQuestNotInPlay:
                case Code.ChangeYaorozuEquipmentYaorozuNotExists:
                case Code.ChangeYaorozuEquipmentUnderRestrictedLevel:
                case Code.ChangeYaorozuEquipmentEquipmentNotExists:
                case Code.ChangeYaorozuEquipmentCategoryCanNotBeEquipped:
                case Code.HandOverIlligalProductIDDetectedID:
                case Code.EnsurePurchasableBirthDayNotExist:
                case Code.InvalidSignatureEndPointOwlURL:
                case Code.RegisterBirthdayInvalidParameter:
                case Code.ContinueBattleOutofSpiritBall:
                case Code.BuyEquipmentLimitIlligalExtendNum:
                case Code.BuyEquipmentLimitOutofSpiritBall:
                case Code.BuyEquipmentLimitExtendLimitOverflow:
                case Code.FollowPlayerTryToFollowBannedUser:
                case Code.FollowPlayerTryToFollowInvalidUser:
                case Code.FollowPlayerFollowMaxReached:
                case Code.SearchFriendUserNotFound:
                case Code.SearchFriendBannedUserDetected:
                case Code.SearchFriendHelperYaorozuNotFound:
                case Code.AssistCharacterUpdatePartyTooManyPartyMembers:
                case Code.AssistCharacterUpdatePartyYaorozuPartyNotExists:
                case Code.AssistCharacterUpdatePartyInvalidAssistCharacterID:
                case Code.YaorozuGraceMatchingInvalidYaorozuGraceMatchingID:
                case Code.YaorozuGraceMatchingNotEnoughYaorozuGrace:
                case Code.ConsumeMapItemQuestNotInPlay:
                case Code.ConsumeMapItemItemIsNotEnough:
                case Code.YaorozuPartyUpdateUnExistsYaorozuPassed:
                case Code.YaorozuPartyUpdatePartyNumIsLimited:
                case Code.LoginBonusCheckInNoLoginBonusAvailable:
                case Code.MessageBoxReceiveRewardInvalidParameter:
                case Code.MaterialSellInvalidParameter:
                case Code.ZennyNotEnough:
                case Code.SellEquipmentEquippingYaorozuInBattle:
                case Code.EditPlayerNameProhibitedWordExists:
                    return QuestWebOperatorErrorFollow.Close;
                // Only these three codes produce DisableUI.
                case Code.QuestReceivePresentPresentHasReceived:
                case Code.ActionPointClearEventPointRewardUnexists:
                case Code.ActionPointClearEventPointRewardAlreadyReceived:
                    return QuestWebOperatorErrorFollow.DisableUI;
                // These explicit Interrupt cases return the same value as default. Listing them
                // records which codes are known to lead to Interrupt.
                case Code.AfterQuestBattleActionQuestIDNotInPlay:
                case Code.AfterQuestBattleActionInvalidParameter:
                case Code.AfterQuestBattleActionInvalidQuestID:
                case Code.AfterQuestBattleActionIlligalKeyCode:
                case Code.AfterQuestBattleActionEnemygroupParameterCheckFailed:
                case Code.EnemyDropDoubleDropForbidden:
                case Code.QuestReceivePresentInPlayQuestNotExists:
                case Code.QuestReceivePresentIlligalKeyCode:
                case Code.QuestReceivePresentInvalidParameter:
                case Code.QuestReceivePresentInvalidQuestID:
                case Code.QuestReceivePresentNotEnoughItemsForMinusRewards:
                case Code.QuestSuccessUnClearedMissionExists:
                case Code.QuestSuccessIllgalQuestStatusDetected:
                case Code.QuestSuccessQuestStatusNotFound:
                case Code.ContinueBattleInvalidParameterQuestID:
                case Code.ContinueBattleQuestNotInInPlay:
                case Code.ActionPointClearInvalidParameter:
                case Code.UserMasterDataNotExists:
                case Code.UserDataNotExists:
                case Code.QuestFailedIllgalQuestStatusDetected:
                case Code.QuestFailedQuestStatusNotFound:
                case Code.QuestAddLikabilityInPlayQuestNotExists:
                case Code.QuestAddLikabilityIlligalKeyCode:
                case Code.QuestPauseInvalidParameterQuestID:
                case Code.QuestResumeNoQuestToResume:
                case Code.QuestCancelResumeNoResumeableQuestExists:
                case Code.RewardWareInvalidYaorozuMasterIDDetectedItemID:
                    return QuestWebOperatorErrorFollow.Interrupt;
                // Catches defined members that have no case of their own, such as the QuestStart,
                // GetFollowing and CreateUniqueMultiRoomIdFailed codes.
                // Rescode2ErrorFlow(10210101) ends here with Interrupt.
                default:
                    return QuestWebOperatorErrorFollow.Interrupt;
            }
        }
    }
}
