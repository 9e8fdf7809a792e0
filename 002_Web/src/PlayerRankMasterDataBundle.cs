/*
 * Loads the player rank rows. Each row's enemy group ID and quest ID are checked against their
 * loaders, and at least one of them must be valid.
 */
using UnityEngine;


public class PlayerRankMasterDataBundle
	: MasterDataBundle<PlayerRankMasterData>
{
	public PlayerRankMasterDataBundle(){}

	public static PlayerRankMasterDataBundle Load()
	{
		return ResourceLoader.Load<PlayerRankMasterDataBundle>("PlayerRank/PlayerRank",
			ResourceLoader.DataFolder.Root);
	}

	protected override void VALID_CHECK_IMPL(
		int index,
		PlayerRankMasterData element)
	{
		ASSERT_CHECK(EnemyGroupMasterData.LoadAll, element.enemyGroupId_,
			"EnemyGroup", true);

		ASSERT_CHECK(QuestMasterData.Load, element.questId_,
			"QuestId", true);

		// A row where neither the enemy group ID nor the quest ID passes IsValidId fails this
		// check.
		ASSERT_CHECK_IS_TRUE(UniqueMasterData.IsValidId(element.enemyGroupId_) ||
			UniqueMasterData.IsValidId(element.questId_),
			string.Empty,
			" Both of EnemyGroup and QuestId is null");
	}
}
