using System.Linq;
using UnityEngine;

/// <summary>
/// Battlemain中からBattleParameterを参照するときはこのクラスを使って。
/// <see cref="Param"/>,<see cref="GetHitEffectSe"/>,<see cref="GetBulletEffectSe"/>
/// とかが使用できます
/// </summary>
public class BattleParameter 
{
	private BattleParameterMasterData cachedMaster_;
	private starling.CachedObject<CommandEffectSeSetMasterDataBundle>
		cachedCommandEffectSeBundle_ =
			new starling.CachedObject<CommandEffectSeSetMasterDataBundle>
			( string.Empty, ResourceLoader.DataFolder.HitEffectSeSet );
	private starling.CachedObject<CommandEffectSeSetMasterDataBundle>
		cachedBulletEffectSeSet_ =
			new starling.CachedObject<CommandEffectSeSetMasterDataBundle>
			( string.Empty, ResourceLoader.DataFolder.BulletEffectSeSet );

    public static bool IsValid { get { return Battle.IsValid && Battle.Instance.Ruler != null; } }
	private BattleParameterMasterData Master
	{
		// The ??= pattern loads at most once per instance; later reads return the stored object.
		get { return cachedMaster_ ?? ( cachedMaster_ = BattleParameterMasterData.Load() ); }
	}

	public static BattleParameterMasterData Param { get { return GetOrLoadParam(); } }

	public BattleComboTableData ComboTable { get; private set; }
	private CommandEffectSeSetMasterDataBundle HitEffectSeSet { get { return cachedCommandEffectSeBundle_.I; } }
	private CommandEffectSeSetMasterDataBundle BulletEffectSeSet { get { return cachedBulletEffectSeSet_.I; } }

	public BattleParameter()
	{
		ComboTable = new BattleComboTableData();
	}

	public CommandEffectSeSetMasterData GetHitEffectSe( string name )
	{
		// Returns null when no entry has this id; if ids repeat, the first match wins.
		return HitEffectSeSet.values_.FirstOrDefault( d => d.id_ == name );
	}

	public CommandEffectSeSetMasterData GetBulletEffectSe( string name )
	{
		return BulletEffectSeSet.values_.FirstOrDefault( d => d.id_ == name );
	}

	private static BattleParameterMasterData GetOrLoadParam()
	{
		var parameter = Battle.GetParameter();
		if( parameter == null )
		{
			// The loaded data is not stored on this path, so every call without a battle parameter
			// loads it again.
			return BattleParameterMasterData.Load();
		}

		return parameter.Master;
	}
}
