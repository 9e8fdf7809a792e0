/*
 * Describes one wave of an enemy group: the aragami ids, tags and placements to spawn, the boss
 * number, area effect, escape rule, background and BGM. Placements are read from and written to
 * text through the named custom converters. The bundle validates each row by resolving every
 * referenced aragami, area effect, background prefab and BGM, and by bounding the boss number by
 * the aragami count.
 */
using System;
using UnityEngine;
using SERIALIZABLE = UnityEngine.SerializeField; // NOTE ダンプ用


[Serializable]
public class EnemyGroupMasterData
{
	/// <summary>
	/// IsTutorial treats only this group id as the tutorial.
	/// </summary>
	public const int tutorialId_ = 99990100;

	[MasterDataField()]
    [SQLField()]
    public int id_;

	[MasterDataField()]
    [SQLField()]
    [SQLFieldRename("enemy_group_master_id")]
	public int groupId_;

	[MasterDataField()]
	public int waveNo_;

	[MasterDataField(IsValueArray = true)]
    [SQLField()]
	public string[] aragamiIdTbl_;

	[MasterDataField(IsValueArray = true)]
	public int[] enemyTagTbl_;
	
	[MasterDataField(CustomRead = "Str2Vector2Array", CustomWrite = "Vector2Array2Str")]
	public Vector2[] enemyPlacementTbl_;

    [MasterDataField()]
    public int bossNo_;

    [MasterDataField()]
    public int areaEffect_;

	[MasterDataField()]
	public bool escapeUnable_;

	[MasterDataField]
	public string bgFileName_;

    [MasterDataField]
    public string bgmFileName_;
    


	/// <summary>
	/// Returns the rows for one group number through EnemyGroupDataBundle.
	/// </summary>
	public static EnemyGroupMasterData[] LoadAll(int enemyGroupNo)
	{
		return EnemyGroupDataBundle.Load(enemyGroupNo);
	}

	public static bool IsTutorial(int enemyGroupId)
	{
		return enemyGroupId == tutorialId_;
	}
}


public class EnemyGroupMasterDataBundle : MasterDataBundle<EnemyGroupMasterData>
{
	public const string fileName_ = "EnemyGroup";
	
    protected override void VALID_CHECK_IMPL(int index, EnemyGroupMasterData element)
    {
        // A row must list at least one aragami. SelfOrEmpty on the next line lets the loop run
        // when the table is null.
        this.ASSERT_CHECK_IS_TRUE(element.aragamiIdTbl_.IsNullOrEmpty() == false, element.aragamiIdTbl_, "No Aragami");
        foreach (var id in element.aragamiIdTbl_.SelfOrEmpty()) {
            this.ASSERT_CHECK(AragamiMasterData.Load, id, "Aragami");
        }
        // bossNo_ may equal the aragami count: with three ids, bossNo_ 3 passes and 4 fails.
        this.ASSERT_CHECK_IS_TRUE(element.bossNo_ <= element.aragamiIdTbl_.LengthOrDefault(), element.bossNo_, "InValidBossNo");
        this.ASSERT_CHECK(BattleAreaEffectMasterData.Load, element.areaEffect_, "AreaEffect", true);
        this.ASSERT_CHECK(BattleArea.LoadFieldPrefab, element.bgFileName_, "Background", true);
        ASSERT_CHECK_BGM(element.bgmFileName_, true);
    }

    public static EnemyGroupMasterDataBundle Load()
	{
		return ResourceLoader.Load<EnemyGroupMasterDataBundle>
			(fileName_, ResourceLoader.DataFolder.BattleEnemyGroup);
	}
}
