using System.Collections;
using System.Collections.Generic;

/// <summary>
/// フレンド情報(フォロー).
/// </summary>
public class MenuFriendFollowData : MenuFriendData
{
	/// <summary>通信リクエスト.</summary>
	private Web.RequestFriendGetFollowList request_;
	/// <summary>通信処理.</summary>
	private MenuWebUtility<Web.RequestFriendGetFollowList, Web.ResponseFriendGetFollowList> webOp_;
	
	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuFriendFollowData()
	{
		request_ = new Web.RequestFriendGetFollowList();
		request_.page_index   = 1;
		// The first page asks for two steps (10 users), and later pages ask for one step (5).
		request_.user_per_page = IndexStep * 2;
		webOp_ = new MenuWebUtility<Web.RequestFriendGetFollowList, Web.ResponseFriendGetFollowList>();
	}

	/// <summary>
	/// 通信処理はじめ.
	/// </summary>
	public override IEnumerator Operate()
	{
		// Once the end is reached, calls to Operate send no further requests.
		if (!this.IsAllGet)
		{
			// The next page number comes from the count now held, which an unfollow lowers as it
			// shifts the server's list: after 10 entries, 10/5+1 gives page 3, since pages are one
			// step in size from then on.
			this.request_.page_index = this.ParamList.Count / this.IndexStep + 1;
			yield return webOp_.ExecuteCoroutine(this.request_);
			if (webOp_.Result == MenuWebUtility<Web.RequestFriendGetFollowList, Web.ResponseFriendGetFollowList>.ResultId.Complete)
			{
				this.RegisterList(webOp_.Response);
			}
		}
		yield return null;
	}

	/// <summary>
	/// リスト登録.
	/// </summary>
	private void RegisterList(Web.ResponseFriendGetFollowList response)
	{
		if (response == null)
		{
			return;
		}
		// A page shorter than the size requested is taken as the last page.
		if (response.friends.Length < this.request_.user_per_page)
		{
			this.IsAllGet = true;
		}
		foreach (var info in response.friends)
		{
			// A page that starts inside the list repeats players already listed.
			if (this.ParamList.Exists((MenuFriendData.Param x) => x.info_.unique_id == info.unique_id)) continue;
			var data = new MenuFriendData.Param();
			data.info_ = info;
			// Everyone in a follow list is followed by this user, so only the other direction
			// varies.
			data.relationType_ = MenuFriendData.GetRelationType(true, info.is_follower);
			this.ParamList.Add(data);
		}

		this.request_.user_per_page = this.IndexStep;

		// The result is reset so that a later call cannot register this response a second time.
		webOp_.Result = MenuWebUtility<Web.RequestFriendGetFollowList, Web.ResponseFriendGetFollowList>.ResultId.None;
	}
}
