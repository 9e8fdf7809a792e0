/*
 * Pages through the player's followers. Each Operate call runs one request unless IsAllGet is
 * already set. On Complete, RegisterList appends the followers and sets up the next request. The
 * first page asks for two steps, 10 entries, and every later page asks for one step, 5 entries.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド情報(フォロワー).
/// </summary>
public class MenuFriendFollowerData : MenuFriendData
{
	/// <summary>通信リクエスト.</summary>
	private Web.RequestFriendGetFollowerList request_;
	/// <summary>通信処理.</summary>
	private MenuWebUtility<Web.RequestFriendGetFollowerList, Web.ResponseFriendGetFollowerList> webOp_;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuFriendFollowerData()
	{
		request_ = new Web.RequestFriendGetFollowerList();
		request_.page_index = 1;
		request_.user_per_page = IndexStep * 2;
		webOp_ = new MenuWebUtility<Web.RequestFriendGetFollowerList, Web.ResponseFriendGetFollowerList>();
	}

	/// <summary>
	/// 通信処理はじめ.
	/// </summary>
	public override IEnumerator Operate()
	{
		if (!this.IsAllGet)
		{
			yield return webOp_.ExecuteCoroutine(this.request_);
			if (webOp_.Result == MenuWebUtility<Web.RequestFriendGetFollowerList, Web.ResponseFriendGetFollowerList>.ResultId.Complete)
			{
				this.RegisterList(webOp_.Response);
			}
		}
		yield return null;
	}

	/// <summary>
	/// リスト登録.
	/// </summary>
	private void RegisterList(Web.ResponseFriendGetFollowerList response)
	{
		if (response == null)
		{
			return;
		}
		// A page shorter than the size that was asked for is taken as the last page.
		if (response.friends.Length < this.request_.user_per_page)
		{
			this.IsAllGet = true;
		}
		foreach (var info in response.friends)
		{
			var data = new MenuFriendData.Param();
			data.info_ = info;
			// Everyone in this list follows the player, so isFromOther is always true. The other
			// direction comes from is_following.
			data.relationType_ = MenuFriendData.GetRelationType(info.is_following, true);
			this.ParamList.Add(data);
		}

		// The next page index comes from the count now held. After the first 10 entries, 10/5+1
		// gives page 3, which lines up once pages hold 5 each.
		this.request_.page_index = this.ParamList.Count / this.IndexStep + 1;
		this.request_.user_per_page = this.IndexStep;

		// After each page is taken in, Result goes back to None.
		webOp_.Result = MenuWebUtility<Web.RequestFriendGetFollowerList, Web.ResponseFriendGetFollowerList>.ResultId.None;
	}
}
