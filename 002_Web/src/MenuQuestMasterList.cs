/*
 * Turns an array of quest ids into quest master records. Ids whose Load returns null are dropped,
 * and the result is ordered by MenuProperty.Descending on priority, with id as the tiebreak.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// キャンペーン・クエスト情報をまとめたリスト
/// </summary>
public class MenuQuestMasterList
{
	/// <summary>
	/// クエストデータ
	/// </summary>
	public List<QuestMasterData> QuestData { get; private set; }

	public MenuQuestMasterList()
	{
		QuestData = new List<QuestMasterData> ();
	}
	
	public MenuQuestMasterList(int[] ids)
		: this()
	{
		SetQuestId (ids);
	}

	/// <summary>
	/// クエスト・キャンペーン情報を設定する
	/// </summary>
	public void SetQuestId(int[] ids)
	{
		// The list is replaced rather than appended to, so each call discards the records from any
		// earlier call.
		QuestData = new List<QuestMasterData>();

		foreach (int qId in ids)
		{
			QuestMasterData qmd = QuestMasterData.Load(qId);
			if (qmd != null)
			{
				QuestData.Add(qmd);
			}
		}

		QuestData.Sort(Sort);
	}

	int Sort(QuestMasterData a, QuestMasterData b)
	{
		int result = 0;

		// 優先度
		result = MenuProperty.Descending(a.priority_, b.priority_);
		if (result != 0)
		{
			return result;
		}

		// IDで比較
		result = MenuProperty.Descending(a.id_, b.id_);
		return result;
	}
}
