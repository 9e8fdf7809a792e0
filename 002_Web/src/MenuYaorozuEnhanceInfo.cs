/*
 * Builds the list of enhancement steps for one character by comparing consecutive rows of its
 * enhance table. Each step records what changed between two rows and whether the character's
 * enhanced rank reaches it. Setup clears and rebuilds the list, so it can be called again. Rows
 * that change nothing are skipped, so an Infos index need not match a table index.
 */
using System.Collections.Generic;

// 強化情報をまとめたクラス.
public class MenuYaorozuEnhanceInfo
{
	/// <summary>
	/// Kept in table order, holding only the steps that have at least one change.
	/// </summary>
	private List<MenuYaorozuEnhanceInfoDataList> infos_;
	private YaorozuData yaorozuData_;


	public MenuYaorozuEnhanceInfo( YaorozuData yaorozuData )
	{
		infos_ = new List<MenuYaorozuEnhanceInfoDataList>();
		yaorozuData_ = yaorozuData;
	}

	public List<MenuYaorozuEnhanceInfoDataList> Infos
	{
		get { return infos_; }
	}

	public void Setup()
	{
		infos_.Clear();

		// テーブルデータ取得.
		EnhanceData[] tableData = yaorozuData_.StatusExtend.YaorozuStatus.EnhanceData.TableData;
		// Indexは1から開始.(0は初期値).
		for ( int i = 1 ; i < tableData.Length ; ++i )
		{
			EnhanceData prev = tableData[i-1];
			EnhanceData next = tableData[i];
			MenuYaorozuEnhanceInfoDataList dataList = MakeInfoList( next, prev );
			if ( dataList.DataList.Count <= 0 ) continue;

			// With EnhancedRank 2, the steps of rank 1 and rank 2 count as obtained and rank 3
			// does not.
			bool isGet = ( yaorozuData_.EnhancedRank >= next.MasterData.rank_ );
			dataList.SetInfo( next.MasterData, isGet );

			infos_.Add( dataList );
		}
	}

	// 強化情報を list に変換.
	public static MenuYaorozuEnhanceInfoDataList MakeInfoList( EnhanceData next, EnhanceData prev )
	{
		MenuYaorozuEnhanceInfoDataList dataList = new MenuYaorozuEnhanceInfoDataList();

		EnhanceData.IdData info;

		// スキル情報.
		if ( next.MasterData.skill1_ != prev.MasterData.skill1_ )
		{
			info = next.SkillId[0];
			if ( info.IsValid )
			{
				dataList.Add( new EnhancePlateSkillUtility.Info( info.Id, info.IsEvolve, 1 ));
			}
		}
		if ( next.MasterData.skill2_ != prev.MasterData.skill2_ )
		{
			info = next.SkillId[1];
			if ( info.IsValid )
			{
				dataList.Add( new EnhancePlateSkillUtility.Info( info.Id, info.IsEvolve, 2 ));
			}
		}


		// 特性.
		if ( next.MasterData.ability1_ != prev.MasterData.ability1_ )
		{
			info = next.AbilityId[0];
			if ( info.IsValid )
			{
				dataList.Add( new EnhancePlateAbilityUtility.Info( info.Id, info.IsEvolve, 1 ) );
			}
		}
		if ( next.MasterData.ability2_ != prev.MasterData.ability2_ )
		{
			info = next.AbilityId[1];
			if ( info.IsValid )
			{
				dataList.Add( new EnhancePlateAbilityUtility.Info( info.Id, info.IsEvolve, 2 ) );
			}
		}
		if ( next.MasterData.ability3_ != prev.MasterData.ability3_ )
		{
			info = next.AbilityId[2];
			if ( info.IsValid )
			{
				dataList.Add( new EnhancePlateAbilityUtility.Info( info.Id, info.IsEvolve, 3 ) );
			}
		}

		// 基礎ステータス.
		if ( next.MasterData.hp_ != prev.MasterData.hp_ )
		{
			// Stat entries carry the difference between rows: hp going from 120 to 150 gives 30.
			// The order of Add calls (skills, then abilities, then stats) decides which entry
			// comes first, and the plate control picks the plate kind from that first entry.
			dataList.Add( new EnhancePlateHpUtility.Info( next.MasterData.hp_ - prev.MasterData.hp_ ) );
		}
		if ( next.MasterData.strength_ != prev.MasterData.strength_ )
		{
			dataList.Add( new EnhancePlateStrengthUtility.Info( next.MasterData.strength_ - prev.MasterData.strength_ ) );
		}
		if ( next.MasterData.sp_ != prev.MasterData.sp_ )
		{
			dataList.Add( new EnhancePlateSpUtility.Info( next.MasterData.sp_ - prev.MasterData.sp_ ) );
		}
		if ( next.MasterData.hitNum_ != prev.MasterData.hitNum_ )
		{
			dataList.Add( new EnhancePlateHitNumUtility.Info( next.MasterData.hitNum_ - prev.MasterData.hitNum_ ) );
		}
		if ( next.MasterData.limitLv_ != prev.MasterData.limitLv_ )
		{
			dataList.Add( new EnhancePlateLimitLevelUtility.Info( next.MasterData.limitLv_ - prev.MasterData.limitLv_ ) );
		}

		return dataList;
	}
}
