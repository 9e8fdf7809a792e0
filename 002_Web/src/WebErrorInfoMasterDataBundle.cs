/*
 * Maps server response codes to error dialog text. Each row lists its codes with a dialog title
 * and message. Get(code, notnull) returns the first row whose code list contains the code. When no
 * row matches, it returns the first row if notnull is true, and null otherwise, so row 0 serves as
 * the fallback.
 */
using UnityEngine;

/// <summary>
/// WebErrorInfoマスターデータ.
/// </summary>
[System.Serializable]
public class WebErrorInfoMasterData
{
	/// <summary>通信ステータス.</summary>
	[MasterDataField, Csv2CollectionField(typeof(int[]))]
	public int[] rescode_;
	/// <summary>ダイアログタイトル.</summary>
	[MasterDataField]
	public string dialogTitle_;
	/// <summary>表示テキスト.</summary>
	[MasterDataField]
	public string errorText_;
}

/// <summary>
/// WebErrorInfoマスターデータ
/// </summary>
public class WebErrorInfoMasterDataBundle : MasterDataBundle<WebErrorInfoMasterData>
{
	/// <summary>
	/// マスターデータを取得.
	/// </summary>
	/// <returns>マスターデータ.</returns>
	public static WebErrorInfoMasterDataBundle Get()
	{
		// The bundle is loaded by id 0 from the WebError folder on every call.
		return ResourceLoader.Load<WebErrorInfoMasterDataBundle>( 0, ResourceLoader.DataFolder.WebError );
	}

	public static WebErrorInfoMasterData Get( int code, bool notnull )
	{
		var bundle  = Get();
		var masterd = bundle.values_.Find( v => 0 <= v.rescode_.FindIndex( code ) );
		// With notnull set and no match, row 0 is returned even though its codes may differ from
		// the one asked for.
		return masterd != null ? masterd : ( notnull ? bundle.values_[ 0 ] : null );
	}

	/// <summary>
	/// バリデートチェック.
	/// </summary>
	/// <param name="index">インデックス.</param>
	/// <param name="element">マスターデータ.</param>
	protected override void VALID_CHECK_IMPL( int index, WebErrorInfoMasterData element )
	{
		
	}
}
