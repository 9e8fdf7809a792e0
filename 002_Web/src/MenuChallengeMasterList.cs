/*
 * Holds the challenge entries for the menu. MenuChallengeMasterList turns the server's
 * viewable-challenge array into MenuChallengeParam objects that carry id, progress and clear flag.
 * Each param loads its ChallengeMasterData lazily through Load, and MasterData stays null until
 * then.
 */
using System.Collections.Generic;
using Web;

public class MenuChallengeParam
{
	public MenuChallengeParam(int id, int progress, bool isClear)
	{
		MasterData = null;
		this.MasterId = id;
		this.Progress = progress;
		this.IsCleared = isClear;
	}

	public ChallengeMasterData MasterData
	{
		get;
		private set;
	}

	public int MasterId
	{
		get;
		private set;
	}

	public int Progress
	{
		get;
		private set;
	}

	public bool IsCleared
	{
		get;
		private set;
	}

	/// <summary>
	/// Load
	/// </summary>
	public void Load()
	{
		// Repeated calls return early, so master data is loaded at most once per entry.
		if (this.MasterData != null) {
			return;
		}

		MasterData = ChallengeMasterData.Load(this.MasterId);
	}
}

public class MenuChallengeMasterList
{
	private List<MenuChallengeParam> list_;

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuChallengeMasterList(ResponseChallengeGetViewableChallengeList.Challenge[] challenges)
	{
		this.list_ = new List<MenuChallengeParam>();

		// Order follows the response array, and an empty array gives an empty list.
		foreach (var input in challenges) {
			var param = new MenuChallengeParam(input.id, input.progress, input.is_cleared);
			this.list_.Add(param);
		}
	}

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public MenuChallengeMasterList()
	{
		this.list_ = new List<MenuChallengeParam>();
	}

	/// <summary>
	/// リストのゲッター.
	/// </summary>
	public List<MenuChallengeParam> List
	{
		get { return this.list_; }
	}
}
