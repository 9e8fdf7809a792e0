/*
 * Holds one login-bonus campaign for the menus. Read copies a downloaded save-data response into
 * the begin and end dates, the current day number and a list of per-day entries, each with one
 * reward. The constructor creates the list empty, and each Read clears it first, so a Read
 * replaces the entries and does not add to them.
 */
using System.Collections.Generic;
using Web;
using UnityEngine;

/// <summary>
/// ログインボーナス項目.
/// </summary>
public struct LoginBonusItemData
{
	public int DayNum { get; set; }
	public string Title { get; set; }
	public string Text { get; set; }
	public Web.ItemInfo Reward { get; set; }
}

/// <summary>
/// ログインボーナスデータ.
/// </summary>
public class LoginBonusData
{
	/// <summary>開始日.</summary>
	public System.DateTime BeginDate { get; set; }
	/// <summary>終了日.</summary>
	public System.DateTime EndDate { get; set; }
	/// <summary>今日は.</summary>
	public int CurrentDayNum { 
		get { return dayNum_; } 
		set 
		{ 
			dayNum_ = value;
		}
	}
	/// <summary>報酬リスト.</summary>
	public List<LoginBonusItemData> LoginBonusItemList { get; set; }

	private int dayNum_;

	/// <summary>
	/// Turns the one-based day number into a zero-based list index clamped at zero: day 3 gives 2,
	/// and day 0 or a negative day gives 0.
	/// </summary>
	public int DayNum2Index { get { return Mathf.Max(dayNum_ - 1, 0); } }

	/// <summary>
	/// コンストラクタ.
	/// </summary>
	public LoginBonusData()
	{
		this.LoginBonusItemList = new List<LoginBonusItemData>();
	}

	/// <summary>
	/// 値を初期化する.
	/// </summary>
	public void SetDefault()
	{
	}

	/// <summary>
	/// 値を読み込んで登録する.
	/// </summary>
	public void Read(Web.ResponseSaveDataDownload.LoginBonus info)
	{
		if (info == null)
		{
			// A null response leaves every value, the list included, as it was.
			return;
		}

		if (info.begin_date != null)
		{
			this.BeginDate = System.DateTime.Parse(info.begin_date);
		}
		if (info.end_date != null)
		{
			this.EndDate = System.DateTime.Parse(info.end_date);
			// The parsed end date is replaced by the result of MenuLoginParameter.EndDateAddHMS.
			this.EndDate = MenuLoginParameter.EndDateAddHMS(EndDate);
		}
		this.CurrentDayNum = info.current_day_num;

		this.LoginBonusItemList.Clear();
		if (info.login_bonus_info != null)
		{
			foreach (Web.ResponseSaveDataDownload.LoginBonus.Info element in info.login_bonus_info)
			{
				LoginBonusItemData item;
				item = new LoginBonusItemData();
				item.DayNum = element.day_num;
				item.Title = element.title;
				item.Text = element.text;
				// A day with an empty reward array is skipped and never reaches the list.
				// Otherwise only the first reward of the day is kept.
				if( 0 >= element.rewards.Length )
				{
					continue;
				}
				Web.ItemInfo setdt = new Web.ItemInfo();
				setdt.item_type = element.rewards[ 0 ].item_type;
				setdt.item_id   = element.rewards[ 0 ].item_id;
				setdt.item_num  = element.rewards[ 0 ].item_num;
				item.Reward = setdt;
				this.LoginBonusItemList.Add(item);
			}
		}
	}

}
