/*
 * Holds one GraceMatchingData per grace-matching master record and tracks which combinations are
 * active. The list is built on first access through DataList. OnDownload drops it, and the next
 * access rebuilds it from the master bundle. ApplyServerData clears every flag, then sets the
 * flags for the ids the server sent. IsMatchingData checks a record against a character list
 * without using the stored flags.
 */
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// 抱擁組み合わせの管理クラス
/// </summary>
public class GraceMatchingBundle : SingletonAssetDownloadHandler<GraceMatchingBundle>
{
	public GraceMatchingBundle()
	{
		dataList_ = null;
	}

	/// <summary>
	/// ロードと生成を行う
	/// 個別にロードしないことでリソース消費を抑える
	/// </summary>
	private void LoadImpl()
	{
		if( dataList_ != null )
		{
			// 生成済み
			return;
		}

		// マスタをロードして取得する
		var masterBundle = ResourceLoader.Load<GraceMatchingMasterDataBundle>( "GraceMatching", ResourceLoader.DataFolder.GraceMatching );

		// Each entry is created with its flag off; ApplyServerData sets the flags later.
		dataList_ = new List<GraceMatchingData>();

		foreach( var master in masterBundle.values_ )
		{
			// マスタからデータを作る
			// 組み合わせのフラグは自分で操作する必要が出てくるため false で作っておく
			var matching = new GraceMatchingData( master, false );

			dataList_.Add( matching );
		}
	}

	/// <summary>
	/// いったんすべてのフラグを折る
	/// </summary>
	private void Clear()
	{
		// Goes through DataList, so Clear also builds the list if it does not exist yet.
		foreach( var data in DataList )
		{
			data.IsMatching = false;
		}
	}

	/// <summary>
	/// ロードと生成を行う
	/// 本体が復帰した時にも呼ばれる
	/// ロード自体は必ず呼ばれ生成が初回のみ
	/// dataList_を使用する場合はロードはおこなわれます
	/// </summary>
	public static void Load()
	{
		Instance.LoadImpl();
	}

	/// <summary>
	/// データリスト
	/// </summary>
	public static List<GraceMatchingData> DataList
	{
        get
        {
            Load();
            return Instance.dataList_;
        }
    }

	/// <summary>
	/// idを指定してデータを取得
	/// </summary>
	public static GraceMatchingData Data( int id )
	{
		var list = DataList;
		// A linear search that returns null when no record has this id.
		return list.Find( data => data.MasterData.id_ == id );
	}

	/// <summary>
	/// 引数のキャラクターのIDを含むすべてのデータリストを作って返す
	/// </summary>
	public static List<GraceMatchingData> CharacterIncludeList( int yaorozuId )
	{
		var list = DataList;

		var queryable = list
			.WhereOrEmpty( data => data.MasterData.yaorozus_.FindIndex( yaorozuId ) >= 0 );

		return queryable.ToList();
	}

	/// <summary>
	/// 引数のデータが適合するかどうか判定する
	/// 
	/// キャラクターのスキル習得状態も含む
	/// </summary>
	public static bool IsMatchingData( GraceMatchingMasterData masterData, List<YaorozuData> yaorozuList )
	{
		// Example: a record listing ids 1 and 2, checked against characters 1, 2 and 3, yields 2
		// hits, which equals its length, so the learned check runs next. With only character 1
		// there is 1 hit and the check fails.
		var list = yaorozuList.Where( data => masterData.yaorozus_.FindIndex( data.MasterId ) >= 0 ).ToList();

		// 人数のチェック
		if( list.Count != masterData.yaorozus_.Length )
		{
			return false;
		}

		// キャラクターの習得フラグチェック
		if( list.Exists( data => !data.IsGetGrace ) )
		{
			// ひとりでも習得していなければアウトです
			return false;
		}

		return true;
	}

	/// <summary>
	/// サーバーのデータとローカルのデータを反映する
	/// </summary>
	public static void ApplyServerData( int[] availableGraceMatchingIds )
	{

		// 対象をいったんすべて非対象にする
		Instance.Clear();
		
		// サーバーからきたものと同じIDを探して有効フラグを立てていく
		foreach( var id in availableGraceMatchingIds.SelfOrEmpty() )
		{
			// 同じIDを含むデータを取得
			var data = DataList.FirstOrDefault( x => x.MasterData.id_ == id );

			// Ids with no matching record are ignored.
			if( data != null )
			{
				// フラグを立てる
				data.IsMatching = true;
			}
		}
	}

	/// <summary>
	/// リソースダウンロード時に呼ばれる
	/// 該当アセットのリソースのダウンロード処理が行われた時に呼ばれる処理
	/// </summary>
	/// <remarks>
	/// 本データはダウンロードしたら破棄することが設計上の最善手としました
	/// 理由はDLキャンセルすると残骸データのロードが起きて不具合の原因になるためです
	/// </remarks>
	public override void OnDownload()
	{
		// Nulling the list makes the next DataList access rebuild it, and any flags from
		// ApplyServerData are gone until that method runs again.
		dataList_ = null;
	}

	/// <summary>
	/// 抱擁の組み合わせの種類データ
	/// </summary>
	private List<GraceMatchingData> dataList_;
}
