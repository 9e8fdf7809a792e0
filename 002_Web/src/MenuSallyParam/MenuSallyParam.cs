using System.Collections.Generic;
using UnityEngine;

using System;

/// <summary>
/// 編成画面からクエスト(ストーリー・ワンポイント・イベント)や
/// 編成画面からコラボガチャの共通に必要な情報を記すクラス群
/// </summary>
namespace MenuSallyParam
{
	/// <summary>
	/// シングル・マルチに共通する引数
	/// </summary>
	public abstract class BaseSelect
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="type">引数側の種類</param>
		public BaseSelect(Type type)
		{
			// Lists, helper and quest data start unset; callers fill them after construction, and
			// MasterData stays null for free maps.
			ParamType = type;
			MemberList = null;
			AssistList = null;
			Helper = null;
			MasterData = null;
			IsSuspend = false;
		}

		/// <summary>
		/// 引数側の種類
		/// </summary>
		public Type ParamType { get; private set; } = Type.QuestSelect;

		/// <summary>
		/// メンバー選択リスト
		/// </summary>
		public List<MenuCharacterData> MemberList { get; set; }

		/// <summary>
		/// サポートメンバー選択リスト
		/// </summary>
		public List<MenuAssistCharacterData> AssistList { get; set; }

		/// <summary>
		/// マルチ用パーティ選択
		/// </summary>
		public int PartyNo { get; set; }

		/// <summary>
		/// サポート選択
		/// </summary>
		public MenuHelperData Helper { get; set; } = null;

		/// <summary>
		/// クエストマスター情報
		/// フリーマップの場合はnull
		/// </summary>
		public QuestMasterData MasterData { get; set; } = null;

		/// <summary>
		/// 中断バトルであるか
		/// マルチは無い
		/// </summary>
		public bool IsSuspend { get; set; } = false;
	}

	/// <summary>
	/// クエスト出撃時の引数
	/// </summary>
	public class QuestSelect : BaseSelect
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public QuestSelect() : base(Type.QuestSelect)
		{
			return;
		}
	}

	/// <summary>
	/// フリーマップ出撃時の引数
	/// </summary>
	public class FreeMapSelect : BaseSelect
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="masterList">遊べるフリーマップ一覧</param>
		public FreeMapSelect(MenuQuestMasterList masterList) : base(Type.FreeMapSelect)
		{
			// The free map list is fixed at construction and cannot be replaced afterwards.
			MasterList = masterList;
		}

		/// <summary>
		/// コンストラクタ
		/// メインメニューからの遷移用
		/// </summary>
		public FreeMapSelect():this(new MenuQuestMasterList())
		{
			return;
		}

		/// <summary>
		/// 遊べるフリーマップ一覧
		/// </summary>
		public MenuQuestMasterList MasterList{ get; private set; }
	}
	
	/// <summary>
	/// 編成からマルチクエスト選択に遷移するのに必要なデータ
	/// </summary>
	public class MultiQuestSelect
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="data">シングル・マルチ引数情報</param>
		public MultiQuestSelect(BaseSelect data)
		{
			SelectData = data;
			// -1 marks that no party slot has been assigned yet.
			MemberIndex = -1;
			IsHost = false;
			RoomName = string.Empty;
			UniqueRoomId = string.Empty;
			// No resume data by default; set only when rejoining a quest.
			ResponseResume = null;
		}

		/// <summary>
		/// シングル・マルチ引数情報
		/// </summary>
		public BaseSelect SelectData { get; private set; }

		/// <summary>
		/// 自分のパーティ番号
		/// </summary>
		public int MemberIndex { get; set; }

		/// <summary>
		/// ホストであるか
		/// </summary>
		public bool IsHost { get; set; }

		/// <summary>
		/// ルーム名
		/// </summary>
		public string RoomName { get; set; }

		/// <summary>
		/// ユニークID
		/// </summary>
		public string UniqueRoomId { get; set; }

		/// <summary>
		/// クエストレジューム座標
		/// </summary>
		public Web.ResponseQuestResume ResponseResume { get; set; }

		/// <summary>
		/// 引数側の種類
		/// </summary>
		public Type ParamType { get { return SelectData.ParamType; } }

		/// <summary>
		/// クエストマスター情報
		/// フリーマップの場合はnull
		/// </summary>
		public QuestMasterData MasterData { get { return SelectData.MasterData; } }
	}
}
