/*
 * Quest master rows and their list bundle. QuestMasterData fields carry MasterDataField for the
 * TSV mapping and, where needed, SQLField, SQLFieldRename and SQLColumnString for the SQL side.
 * The row offers small derived values plus LOAD_ACTION_DATA, which resolves a map action against
 * the bundle that matches its type. QuestMasterDataBundle checks every row against the masters it
 * references, including mission replacement chains walked by CHECK_MISSION. Its id lookups do a
 * linear search over values_.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

[Serializable]
public class QuestMasterData
{
	/// <summary>チュートリアル用QuestId</summary>
	public const int tutorialId_ = 1;

	/// <summary>クエストマスターユニークID</summary>
	[MasterDataField]
	[SQLField]
	public int id_;

	/// <summary>クエストタイプ</summary>
	[MasterDataField]
	[SQLField]
	public QuestType type_;

	/// <summary>クエスト名</summary>
	[MasterDataField]
	public string name_;

	/// <summary>概要</summary>
	[MasterDataField]
	public string brief_;

	/// <summary>説明文</summary>
	[MasterDataField][Multiline]
	public string description_;

	/// <summary>クエストアイコンファイル名(FieldMapIconMasterDataと共通)</summary>
	[MasterDataField]
	public string iconName_;

	/// <summary>難易度(敵のレベルなどに影響)</summary>
	[MasterDataField][SQLField]
	public int difficulty_;

	/// <summary>HARDモード時に追加される難易度の数値</summary>
	[MasterDataField][SQLField]
	public int hardModeAddLevel_;

	/// <summary>VRHARDモード時に追加される難易度の数値</summary>
	[MasterDataField][SQLField]
	public int veryHardModeAddLevel_;

	/// <summary>優先度（小）表示を上へ</summary>
	[MasterDataField][SQLField]
	public int priority_;

	/// <summary>移動時の経過演出時間</summary>
	[MasterDataField]
	public int guideTime_;

	/// <summary>親イベントイベントマスターのユニークID</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("event_master_id")]
	public int parentEventId_;

	/// <summary>表示条件クエストID</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("viewable_condition_quest_id")]
	public int needQuestId_;

	/// <summary>表示条件グローバル フラグ (24桁文字列)</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("viewable_condition_flag_id")]
	[SQLColumnString(24)]
	public string needGlobalFlag_;

	/// <summary>表示条件必要チケットマスターのユニークID</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("viewable_condition_war_ticket_id")]
	public int needTicket_;

	/// <summary>消費チケットマスターのユニークID</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("war_ticket_master_id")]
	public int consumeTickertId_;

	/// <summary>クリア可能回数 0=無制限</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("beatable_num")]
	public int clearableNum_;

	/// <summary>クリア条件になるミッションID</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("clear_condition_mission_id")]
	public int needMissionIdToClear_;
	/// <summary>
	/// Unlike the fields around it, this one has no MasterDataField or SQLField attribute.
	/// </summary>
	public int lastNeedMissionIdToClear_;

	/// <summary>メインミッション 確率抽選</summary>
	[MasterDataField(IsValueArray = true)]
	public int[] mainMissions_;

	/// <summary>フリーミッション 確率抽選</summary>
	[MasterDataField(IsValueArray = true)]
	public int[] freeMissions_;

	/// <summary>継続フラグ</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("uncontinuable_flag")]
	public bool continueUnable_;

	/// <summary>最高AP回数</summary>
	[MasterDataField]
	public int maxApNum_;

	/// <summary>霧濃度</summary>
	[MasterDataField]
	public int fogDensity_;

	/// <summary>霧イベント濃度</summary>
	[MasterDataField]
	public int fogEventDensity_;

	/// <summary>クリア報酬経験値</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("clear_reward_exp")]
	public int rewardExp_;

	/// <summary>クリア報酬銭</summary>
	[MasterDataField][SQLField]
	[SQLFieldRename("clear_reward_zenny")]
	public int rewardZenny_;

	/// <summary>初回クリア報酬ID(リワードテーブルマスターのユニークID)</summary>
	[MasterDataField(IsValueArray = true)][SQLField]
	[SQLFieldRename("first_clear_reward")]
	[SQLColumnString(24)]
	public string[] firstRewardTableId_;

	/// <summary>クリア報酬ID(リワードテーブルマスターのユニークID)</summary>
	[MasterDataField(IsValueArray = true)][SQLField]
	[SQLFieldRename("clear_rewards")]
	[SQLColumnString(24)]
	public string[] rewardTableId_;

	/// <summary>戦闘背景ファイル名</summary>
	[MasterDataField]
	public string battleBgFileName_;

	/// <summary>ボス戦闘背景ファイル名</summary>
	[MasterDataField]
	public string bossBgFileName_;

	/// <summary>クエストBGMファイル名</summary>
	[MasterDataField]
	public string questBgmFileName_;

	/// <summary>戦闘BGMファイル名</summary>
	[MasterDataField]
	public string battleBgmFileName_;

	/// <summary>ボス戦闘BGMファイル名</summary>
	[MasterDataField]
	public string bossBgmFileName_;

	/// <summary>クエスト用スタートluaファイル名</summary>
	[MasterDataField]
	public string questStartluaFileName_;

	/// <summary>連続動作最終処理 true=マップ場所で終了 false=マップ画面へ遷移</summary>
	[MasterDataField]
	public bool continueOnFinishedFlg;

	/// <summary>指定時、よろず選択時に、テーブルに記載の妖怪と装備が選択される。</summary>
	[MasterDataField][SQLField]
	public int settedYaorozuMasterId_;

	/// <summary>指定レベル  (1～90)</summary>
	[MasterDataField][SQLField]
	public int settedYaorozuLevel_;

	/// <summary>指定装備－１</summary>
	[MasterDataField][SQLField]
	public int settedEquipment1_;

	/// <summary>指定装備－２</summary>
	[MasterDataField][SQLField]
	public int settedEquipment2_;

	/// <summary>よろず抽選確率</summary>
	[MasterDataField(IsValueArray = true)]
	public int[] yaorozuMissions_;

	/// <summary>選択禁止よろず</summary>
	[MasterDataField(IsValueArray = true)][SQLField]
	[SQLFieldRename("forbidden_yaorozus")]
	public int[] forbiddenYaorozus_;

	/// <summary>追加説明文</summary>
	[MasterDataField]
	public string additionalDescription_;

	/// <summary>APキャラが動いて良い間隔(APMasterDataのポイント間) 0ならAPMaster.m</summary>
	[MasterDataField]
	[SerializeField]
	private int apIntervalMeter_;

	/// <summary>
	/// A stored value of 0 or below counts as unset. With apIntervalMeter_ = 0 and a default of 50
	/// the result is 50; with 30 stored it is 30.
	/// </summary>
	public int GetApIntervalMeterOrDefault(int defaultApIntervalMeter)
	{
		return apIntervalMeter_<=0 ? defaultApIntervalMeter : apIntervalMeter_;
	}

	/// <summary>
	/// Hard returns hardModeAddLevel_ and VeryHard returns veryHardModeAddLevel_. Every other
	/// difficulty falls through to 0, so with hardModeAddLevel_ = 5 only a Hard call gets 5.
	/// </summary>
	public int GetDifferentLevel( MenuQuestSelect.Difficulty diffId )
	{
		switch ( diffId )
		{
			case MenuQuestSelect.Difficulty.Hard:		return hardModeAddLevel_;
			case MenuQuestSelect.Difficulty.VeryHard:	return veryHardModeAddLevel_;
		}
		return 0;
	}


	/// <summary>
	/// Only the quest whose id_ equals tutorialId_ (1) counts as the tutorial.
	/// </summary>
	public bool IsTutorial	{ get { return id_ == tutorialId_; } }

/// <summary>
/// Static shortcuts that forward the quest type to QuestTypeEx.
/// </summary>
public static bool IsMultiQuest( QuestType	type	){	return QuestTypeEx.IsMultiQuest( type );	}
public static bool IsMapMultiQuest( QuestType type	){ return QuestTypeEx.IsMapMultiQuest( type );	}


	/// <summary>
	/// QuestMasterDataを取得する
	/// </summary>
	public static QuestMasterData Load(int id)
	{
		return QuestMasterDataBundle.Load(id);
	}

	public static IEnumerable<QuestMasterData> LoadAll()
	{
		return QuestMasterDataBundle.LoadAll();
	}


	/// <summary>
	/// Loads the master row a map action points to, picking the bundle by the action's type and
	/// passing actionId_ as the id. Battle and MultiBattle share the battle bundle, and Npc and
	/// MultiNpc share the NPC bundle. Returns true when a row was found. For an unlisted type it
	/// raises an assertion and returns false.
	/// </summary>
	public static bool LOAD_ACTION_DATA( MapActionData data )
	{
		object btlData = null;

		switch (data.type_) {
		case MapActionType.Battle:
		case MapActionType.MultiBattle:			btlData = MapActionBattleMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.MultiTreasureBox:	btlData = MapActionMultiTreasureBoxMasterDataBundle.Load( data.actionId_ );	break;
		case MapActionType.TreasureBox:			btlData = MapActionTreasureBoxMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Gathering:			btlData = MapActionGatheringMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Shop:				btlData = MapActionShopMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Inn:					btlData = MapActionInnMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Blacksmith:			btlData = MapActionBlacksmithMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Pharmacy:			btlData = MapActionPharmacyMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Enhance:				btlData = MapActionEnhanceMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Npc:
		case MapActionType.MultiNpc:			btlData = MapActionNpcMasterDataBundle.Load(data.actionId_);	break;
		case MapActionType.Communication:		btlData = MapActionCommunicationMasterDataBundle.Load(data.actionId_);	break;
		default:UniqueMasterData.ASSERT_IS_TRUE(false, "Invalid MapActionType " + data.type_); return false;
		}
		return (btlData != null);
	}
}

public class QuestMasterDataBundle : MasterDataBundle<QuestMasterData>
{
	/// <summary>バンドルファイル名</summary>
	public const string fileName_ = "Quest";

	#region MasterDataBundle

	/// <summary>
	/// Checks one quest row against each master it references, then checks its missions and, for
	/// event quests, its reward counts.
	/// </summary>
	protected override void VALID_CHECK_IMPL(int index, QuestMasterData element)
	{
		// アイコン
		ASSERT_CHECK((string str) => QuestIconUtility.LoadQuestIcon(str), element.iconName_, "Icon", false);

		// 親EventMaster
		ASSERT_CHECK(EventMasterData.Load, element.parentEventId_, "Event", true);

		// QuestMaster存在
		ASSERT_CHECK(Load, element.needQuestId_, "NeedQuest", true);

		// NeedFlag
		ASSERT_CHECK_ID_LENGTH(element.needGlobalFlag_);

		// WarTicketMaster存在
		ASSERT_CHECK(WarTicketMasterData.Load, element.needTicket_, "NeedTicket", true);
		ASSERT_CHECK(WarTicketMasterData.Load, element.consumeTickertId_, "ConsumeTicket", true);

		// RewardTableMaster IDチェック
		IEnumerable<string> ids = IEnumerableEx.Concat(element.firstRewardTableId_, element.rewardTableId_);
		foreach (string rewardId in ids)
		{
			ASSERT_CHECK((string id) => RewardTableMasterData.Load(id), rewardId, "RewardId", false);
		}

		// 戦闘背景ファイル名
		ASSERT_CHECK((string fieldName) => BattleArea.LoadFieldPrefab(fieldName), element.battleBgFileName_, "BattleBackground", false);

		// 戦闘背景ファイル名
		ASSERT_CHECK((string fieldName) => BattleArea.LoadFieldPrefab(fieldName), element.bossBgFileName_, "BossBattleBackground", false);

		// BGMファイル名

		ASSERT_CHECK_BGM(element.bossBgmFileName_, false);
		ASSERT_CHECK_BGM(element.questBgmFileName_, false);

		// スタートLuaファイル名
		ASSERT_CHECK(MapActionLua.DEBUG_LOAD_LUA, element.questStartluaFileName_, "StartLuaFile", true);

		// 指定よろず
		ASSERT_CHECK(YaorozuMasterData.Load, element.settedYaorozuMasterId_, "SettedYaorozu", true);

		// 指定装備
		ASSERT_CHECK(EquipmentMasterData.Load, element.settedEquipment1_, "SettedEquipment1", true);
		ASSERT_CHECK(EquipmentMasterData.Load, element.settedEquipment2_, "SettedEquipment2", true);

		// Each forbidden yaorozu id is checked against the yaorozu master.
		foreach( int yaorozuId in element.forbiddenYaorozus_ ) { ASSERT_CHECK( YaorozuMasterData.Load, yaorozuId, "ForbiddenYaorozu", false ); }

		// QuestAP
		var actionPoints = ActionPointMasterData.LoadAll(element.id_).ToDictionary(a => a.id_, a => a);
		bool isMulti = QuestTypeEx.IsMultiQuest( element.type_ );

		// The clear-condition mission may be unset because emptyIsValid is true. Every id in the
		// main and yaorozu arrays must resolve. Free missions get null action points, so their
		// missions may not reference any action point.
		CHECK_MISSION( isMulti, element.needMissionIdToClear_	, actionPoints, true );
		foreach( int missionId	in element.mainMissions_	) { CHECK_MISSION( isMulti, missionId	, actionPoints, false ); }
		foreach( int missionId  in element.freeMissions_    ) { CHECK_MISSION( isMulti, missionId	, null, false ); }
		foreach( int missionId  in element.yaorozuMissions_	) { CHECK_MISSION( isMulti, missionId	, actionPoints, false ); }

		// 報酬
		if ( element.parentEventId_.IsValidId() )
		{
			ASSERT_CHECK_IS_TRUE( ( element.firstRewardTableId_.LengthOrDefault() >= 3), string.Format( "Event Quest must have 3 or more first rewerds(current={0}). ", element.firstRewardTableId_.LengthOrDefault() ));
			ASSERT_CHECK_IS_TRUE( ( element.      rewardTableId_.LengthOrDefault() >= 3), string.Format( "Event Quest must have 3 or more rewards(current={0}). ", element.      rewardTableId_.LengthOrDefault() ));
		}
	}

	#endregion

	/// <summary>
	/// Checks a mission and each mission reached through ReplaceMissionId, until a load returns
	/// null. A null questActionPoints means free-mission mode, where a mission may list no related
	/// action points. Otherwise each related action point must belong to the quest. Multi quests
	/// also reject some clear types.
	/// </summary>
	protected void CHECK_MISSION( bool isMulti, int missionId,
	                              Dictionary<int, ActionPointMasterData> questActionPoints,
	                              bool emptyIsValid=true )
	{
		// An invalid id returns early only when emptyIsValid is set. Otherwise it goes on to the
		// load and the null assertion below.
		if ( !missionId.IsValidId() && emptyIsValid ) return;
		MissionMasterData master = MissionMasterData.Load( missionId );
		ASSERT_CHECK_IS_TRUE( ( master != null ), missionId, "MissionId" );

		while( master != null )
		{
			ASSERT_CHECK_IS_TRUE( ( questActionPoints != null || master.RelationActionPointsSet .IsNullOrEmpty() ), "FreeMission forbidden RelationActionPointIdSet" );
			ASSERT_CHECK_IS_TRUE( ( questActionPoints != null || master.RelationActionPointsView.IsNullOrEmpty() ), "FreeMission forbidden RelationActionPointIdView" );
			if ( questActionPoints != null )
			{
				foreach ( int actionPointId in master.RelationActionPointsSet  ) ASSERT_CHECK_IS_TRUE( ( questActionPoints.ContainsKey( actionPointId ) ), actionPointId, "Mission RelationActionPointIdSet Not found in Quest" );
				foreach ( int actionPointId in master.RelationActionPointsView ) ASSERT_CHECK_IS_TRUE( ( questActionPoints.ContainsKey( actionPointId ) ), actionPointId, "Mission RelationActionPointIdView Not found in Quest" );
			}


			// マルチの時に Move、Point、銭はだめ
			if ( isMulti )
			{
				bool isInvalid = ( master.ClearType == MissionClearType.PurifyPoint ||
				                   master.ClearType == MissionClearType.Zenny ||
				                   master.ClearType == MissionClearType.MoveDistance );
				ASSERT_CHECK_IS_TRUE( !isInvalid, master.Id, string.Format( "Invalid MissionType({0}) In MultiQuest ", master.ClearType ) );
				// For MapItemCount missions the referenced map item is loaded. When the N call
				// with MapItemProperty.IsGatherItem on its Type returns true, the mission is
				// reported as invalid for a multi quest.
				if ( master.ClearType == MissionClearType.MapItemCount )
				{
                    MapItemMasterData map = MapItemMasterData.Load( master.ClearVariableIdInt );
					if ( map.N( ( i ) => MapItemProperty.IsGatherItem( i.Type ) ) )
					{
						isInvalid = true;
						ASSERT_CHECK_IS_TRUE( !isInvalid, master.Id, string.Format( "Invalid Mission ClearType = Quest MapItem In MultiQuest " ) );
					}
				}
			}


			// Moves along the replacement chain. The loop ends once the replacement id loads
			// nothing.
			master = MissionMasterData.Load( master.ReplaceMissionId );
		}
	}


	/// <summary>
	/// Invalid ids return null without touching the bundle. Otherwise the first row in values_ with
	/// a matching id_ wins, so a duplicate id later in the list is never returned.
	/// </summary>
	public static
	QuestMasterData Load(int id)
	{
		if (false == id.IsValidId()) return null;

		return QuestMasterDataBundle.Load().values_.FirstOrDefault( x => x.id_ == id );
	}

	public static
	IEnumerable<QuestMasterData>				LoadAll()
	{
		return QuestMasterDataBundle.Load().values_;
	}


	/// <summary>
	/// Loads through ResourceLoader.Load from the Quest folder, unlike the mission and quiz
	/// bundles, which use UniqueMasterData.LoadResource.
	/// </summary>
	public static
	QuestMasterDataBundle												Load()
	{
		return ResourceLoader.Load<QuestMasterDataBundle>( fileName_, ResourceLoader.DataFolder.Quest);
	}
}
