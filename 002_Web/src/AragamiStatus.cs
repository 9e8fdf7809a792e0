/*
 * Read-only ICharacterStatus over an aragami master record: every stat is read from masterData_ on
 * each access, and Sp is always 0.
 */
using UnityEngine;

public class AragamiStatus : ICharacterStatus
{
	/// <summary>アラガミのマスターデータ群</summary>
	public AragamiMasterData masterData_;

	public AragamiStatus( AragamiMasterData masterData )
	{
		masterData_		= masterData;
	}

	/// <summary>基礎攻撃力</summary>
	public int Strength					{ get { return masterData_.status_.Stength; } }

	/// <summary>基礎防御力</summary>
	public int Armor					{ get { return masterData_.status_.Armor; } }

	/// <summary>Hp</summary>
	public int Hp						{ get { return masterData_.status_.Hp; } }

	/// <summary>Sp</summary>
	public int Sp						{ get { return 0; } }

	/// <summary>ヒット数</summary>
	public int HitNum					{ get { return masterData_.status_.HitNum; } }

	/// <summary>アラガミの大きさ</summary>
	public EnemySize Size				{ get { return masterData_.baseSize_; } }

	/// <summary>レベル</summary>
	public int Level					{ get { return masterData_.level_; } }
}
