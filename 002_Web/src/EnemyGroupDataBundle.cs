/*
 * Singleton index of field enemy groups. Construction loads the master bundle and groups its
 * records into one array per groupId_; Load then looks a group up by id.
 */
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// EnemyGroup
/// マスターにはフィールド敵のデータが格納されている
/// それをフィールドに配置するように整形している
/// </summary>
public class EnemyGroupDataBundle : Singleton<EnemyGroupDataBundle>
{
	private Dictionary<int, EnemyGroupMasterData[]> Table { get; set; }

	public EnemyGroupDataBundle()
	{
		var drop		= EnemyGroupMasterDataBundle.Load();
		Table	= IEnumerableEx.Merge2Dictionary( drop.values_, x => x.groupId_, x => x )
								.ToDictionary( x => x.Key, x => x.Value.ToArray());
	}

	public static EnemyGroupMasterData[] Load( int enemyGroupId )
	{
		// An invalid id and an unknown group both give an empty array, so callers never receive
		// null; a found group returns the stored array itself.
		if( !UniqueMasterData.IsValidId( enemyGroupId ) ) { return new EnemyGroupMasterData[0]; }

		var ret	= Singleton<EnemyGroupDataBundle>.Instance.Table.GetValueOrDefault( enemyGroupId );	// 該当グループが無かった時はnullを返すので注意
		if( ret == null )
		{
			return new EnemyGroupMasterData[0];
		}

		return ret;
	}
}
