/*
 * Base for paged friend lists. A subclass implements Operate as a coroutine that fetches from the
 * server, fills the shared ParamList and sets IsAllGet, which starts false, when nothing more
 * remains. IndexStep fixes the step size at 5.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンドデータ情報基底.
/// </summary>
public abstract class MenuFriendData
{
	/// <summary>パラメーター</summary>
	public class Param
	{
		public Web.Friend info_;
		public MenuProperty.RelationType relationType_;
	}

	private List<Param> param_;

	/// <summary>
	/// 通信処理はじめ.
	/// </summary>
	public abstract IEnumerator Operate();

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuFriendData()
	{
		param_ = new List<Param>();
		IsAllGet = false;
	}

	/// <summary>どこかから取ってきたフレンドリスト.</summary>
	public List<Param> ParamList { get { return param_; } }
	/// <summary>一度に取得するレコード数.</summary>
	public int IndexStep { get { return 5; } }
	/// <summary>全て読み込み終わったか.</summary>
	public bool IsAllGet { get; protected set; }

	/// <summary>
	/// お互いの関係情報を取得する.
	/// </summary>
	public static MenuProperty.RelationType GetRelationType(bool isFromMyself, bool isFromOther)
	{
		// Follows in both directions give EachOther, and neither gives None. One direction names
		// who follows whom: for example, (true, false) gives FromMyselfToOther.
		if (isFromMyself && isFromOther)
		{
			return MenuProperty.RelationType.EachOther;
		}
		else if (isFromMyself)
		{
			return MenuProperty.RelationType.FromMyselfToOther;
		}
		else if (isFromOther)
		{
			return MenuProperty.RelationType.FromOtherToMyself;
		}
		return MenuProperty.RelationType.None;
	}
}
