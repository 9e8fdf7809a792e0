/*
 * Serializable debug quest state: the helper player, the helper yaorozu and the party number. It
 * is converted into the ResponseQuestResume helper and status shapes.
 */
using System;
using UnityEngine;
using Web;

[Serializable]
public class DebugWebUserDataQuest
{
	[SerializeField] Web.Player helper_;
	public Web.Player HelperPlayer { get { return helper_; } set { helper_ = value; } }
	[SerializeField] Web.Yaorozu helperYaorozu_;
	public Web.Yaorozu HelperYaorozu { get { return helperYaorozu_; } set { helperYaorozu_ = value; } }
	[SerializeField] int partyNo_;
	public int PartyNo { get { return partyNo_; } set { partyNo_ = value; } }
	public ResponseQuestResume.HelperInfo GetResumeHelperInfo()
	{
		return GetHelperInfo(HelperPlayer, HelperYaorozu);
	}
	public ResponseQuestResume.QuestStatus GetResumeQuestStatus()
	{
		// The party number is the only value set on the status.
		return new ResponseQuestResume.QuestStatus { yaorozu_party_id = PartyNo };
	}

	/// <summary>
	/// Both arguments are dereferenced, so passing null for either throws.
	/// </summary>
	public static ResponseQuestResume.HelperInfo GetHelperInfo(Web.Player player, Web.Yaorozu yaorozu)
	{
		// The yaorozu master id comes from yaorozu.id, and the rank comes from
		// material_enhance_rank.
		return new ResponseQuestResume.HelperInfo
		{
			player_unique_id = player.player_unique_id,
			is_followed = player.is_followed,
			is_following = player.is_following,
			player_rank = player.player_rank,
			player_nickname = player.player_nickname,
			yaorozu_master_id = yaorozu.id,
			yaorozu_level = yaorozu.level,
			yaorozu_equipment_1_master_id = yaorozu.equipment_1_master_id,
			yaorozu_equipment_2_master_id = yaorozu.equipment_2_master_id,
			yaorozu_rank = yaorozu.material_enhance_rank,
			yaorozu_stock = yaorozu.stock,
		};
	}
}
