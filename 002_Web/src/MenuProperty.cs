using UnityEngine;
using TMPro;
using Web;

/// <summary>
/// メニュー毎の値集
/// </summary>
public static class MenuProperty
{
	// 定数定義
	public const int MaxMemberWithoutHelper = 3;	// ヘルパー無しは3人
	/// <summary>
	/// One more than MaxMemberWithoutHelper, the extra place being the helper.
	/// </summary>
	public const int MaxMember = 4;					// ヘルパー有りは4人
	public const int MaxAssistMember = 3;			// アシストキャラは最大3人
	public const int MaxParty = 8;
	public const int MaxCandidate = 10;
	public const float MemberPlateMoveTime = 0.5f;	// キャラクタープレートが移動する時に要する時間
	/// <summary>
	/// Fractions of the swipe width, so 0.25 means a quarter of the width.
	/// </summary>
	public const float SwipeThreshold = 0.25f;		// スワイプでメニューの切り替えに必要な移動距離
	public const float FlickThreshold = 0.25f;		// フリックでメニューの切り替えに必要な移動距離
	public const int StockStartNumber = 0;			// 保有可能数の増減の開始数値
	public const TMP_InputField.ContentType MultiRoomIdType = TMP_InputField.ContentType.IntegerNumber;
	public const int MultiRoomIdLimit = 5;			// ルームID入力制限

	/// <summary>
	/// 絞り込みと並び替え用分類
	/// </summary>
	public enum SortType
	{
		/// <summary>
		/// Stored sort settings hold these values as ints, so reordering or inserting entries
		/// changes what saved data means.
		/// </summary>
		None,				// 並び替え
		Id,					// 図鑑順
		Element,			// 属性
		Rarity,				// 識別
		Level,				// レベル
		NativeStrength,		// 初期ATK
		NativeHp,			// 初期HP
		NativeSp,			// 初期SP
		NativeHit,			// 初期HIT数
		Tribe,				// 種族
		Skill,				// スキル種別
		New,				// 入手順
		TotalStrength,		// 総合攻撃力
		TotalHp,			// 総合HP
		/// <summary>
		/// The Total entries have no label in SortType2String and show as OFF.
		/// </summary>
		TotalSp,				// 総合ATSP値
		TotalHit,			// 総合Hit数
	}
	
	/// <summary>
	/// 絞り込みでのその他のトグル用分類
	/// </summary>
	public enum OthersFilter
	{
		Favorite,			// お気に入り
	}

	/// <summary>
	/// チュートリアル再開位置
	/// </summary>
	public enum TutorialRestorePoint : int
	{
		/// <summary>
		/// Ordered by progress; the later points send tutorial telemetry when set.
		/// </summary>
		None,			// 未設定
		MovieEnd,		// タイトルムービー試聴完了
		NameEntry,		// 名前入力待ち
		IntroEnd,		// サンプルイベント完了
		QuestEnd,		// クエスト完了
		GachaEnd,		// ガチャ完了
		Complete,		// チュートリアル完了
	}

	/// <summary>
	/// 必要精霊玉種別
	/// </summary>
	public enum NeedSpiritBall
	{
		ExtendEquipment,	// 装備品枠拡張費用
		Continue,			// コンティニュー費用
		SalePresentItem,	// プレゼントアイテム売却
	}

	/// <summary>
	/// プレイヤーの完了種別
	/// </summary>
	public enum PlayerDone
	{
		None,				// 指定無し
		TutorialQuest,		// チュートリアルクエスト完了
		TutorialGacha,		// チュートリアルガチャ完了
		Prologue,			// プロローグ完了
		Chapter_1_1,		// 1-1完了
	}

	/// <summary>
	/// プレイヤーとの関係種別
	/// </summary>
	public enum RelationType
	{
		None,				// なし
		FromMyselfToOther,	// 自分から相手へのリクエスト
		FromOtherToMyself,	// 相手から自分へのリクエスト
		EachOther,			// フレンド
	}

	/// <summary>
	/// ソートに表示する名前を返す処理
	/// </summary>
	public static string SortType2String( SortType type )
	{
		// ソート名称を用意
		string sortName = "OFF";
		
		// 種類に応じて設定
		switch( type )
		{
		// None and any unlisted type fall back to OFF.
		case SortType.Id:				sortName = "ID";				break;
		case SortType.Element:			sortName = "属性";				break;
		case SortType.Rarity:			sortName = "レアリティ";		break;
		case SortType.Level:			sortName = "レベル";			break;
		case SortType.NativeStrength:	sortName = "攻撃力";			break;
		case SortType.NativeHp:			sortName = "HP";				break;
		case SortType.NativeSp:			sortName = "SP";				break;
		case SortType.NativeHit:		sortName = "Hit数";				break;
		case SortType.Tribe:			sortName = "種族";				break;
		case SortType.Skill:			sortName = "スキル種別";		break;
		case SortType.New:				sortName = "入手順";			break;
		}
		
		// ソート名称を返す
		return sortName;
	}

	/// <summary>
	/// ソート情報の取得
	/// </summary>
	public static int SortType2Index( SortType type )
	{
		// 返す
		return (int)type;
	}

	/// <summary>
	/// ソート情報の判別取得
	/// </summary>
	public static SortType Index2SortType( int index )
	{
		// 指定の数値がEnumに当てはまるかを確認する
		if(System.Enum.IsDefined(typeof(SortType),index)==true)
		{
			// Out-of-range indexes from old or damaged save data fall back to New below.
			return (SortType)System.Enum.ToObject(typeof(SortType),index);
		}
		
		// 当てはまらない場合は「入手順」を返す
		return SortType.New;
	}

	/// <summary>
	/// 名前対比用の文字列化処理
	/// </summary>
	static public string FilteringString( bool isFiltering )
	{
		return isFiltering ? "ON" : "OFF";
	}

	/// <summary>
	/// スキル種別による優先度の取得
	/// </summary>
	public static int SkillPriority( CommandProperty.ButtonType type )
	{
		int retValue = 0;
		switch( type )
		{
		// Lower values come first; unlisted types also get 0 and sort with Atk.
		case CommandProperty.ButtonType.Atk:	retValue = 0;	break;
		case CommandProperty.ButtonType.Heal:	retValue = 1;	break;
		case CommandProperty.ButtonType.Sup:	retValue = 2;	break;
		}

		return retValue;
	}

	/// <summary>
	/// 属性による優先度の取得
	/// </summary>
	public static int ElementalPriority( Element element )
	{
		int retValue = 0;
		switch( element )
		{
		case Element.Fire:	retValue = 0;	break;
		case Element.Water:	retValue = 1;	break;
		case Element.Leaf:	retValue = 2;	break;
		case Element.Light:	retValue = 3;	break;
		case Element.Dark:	retValue = 4;	break;
		case Element.Void:	retValue = 5;	break;
		// Any element not listed also gets 0 and sorts with Fire.
		case Element.None:	retValue = 6;	break;
		}
		return retValue;
	}

	/// <summary>
	/// 値比較[昇順]
	/// </summary>
	public static int Ascending( int a, int b )
	{
		// 比較
		return ( a > b ) ? 1 : ( a < b ) ? -1 : 0;
	}
	
	/// <summary>
	/// 値比較[昇順]
	/// </summary>
	public static int Ascending( ulong a, ulong b )
	{
		// 比較
		return ( a > b ) ? 1 : ( a < b ) ? -1 : 0;
	}
	
	/// <summary>
	/// 値比較[昇順]
	/// </summary>
	public static int Ascending( float a, float b )
	{
		// 比較
		return ( a > b ) ? 1 : ( a < b ) ? -1 : 0;
	}
	
	/// <summary>
	/// 値比較[降順]
	/// </summary>
	public static int Descending( int a, int b )
	{
		// 比較
		return ( a > b ) ? -1 : ( a < b ) ? 1 : 0;
	}
	
	/// <summary>
	/// 値比較[降順]
	/// </summary>
	public static int Descending( ulong a, ulong b )
	{
		// 比較
		return ( a > b ) ? -1 : ( a < b ) ? 1 : 0;
	}
	
	/// <summary>
	/// 値比較[降順]
	/// </summary>
	public static int Descending( float a, float b )
	{
		// 比較
		return ( a > b ) ? -1 : ( a < b ) ? 1 : 0;
	}

	/// <summary>
	/// オーバー時のカラーを取得
	/// </summary>
	public static Color GetStockOverColor()
	{
		return new Color( 1.0f, 0.0f, 0.0f );
	}
}
