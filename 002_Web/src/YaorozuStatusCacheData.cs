/*
 * Serializable copy of a character's hp, sp and special mana. UpdateCache reads them from a
 * CharacterStatus, RestoreFromCache writes them back onto one, and Create builds a new snapshot
 * from a status.
 */
using System;

[Serializable]
public class YaorozuStatusCacheData
{
	#region variables
	[UnityEngine.SerializeField]
	int hp_;

	[UnityEngine.SerializeField]
	int sp_;

	[UnityEngine.SerializeField]
	int specialMana_;
	#endregion	variables

	#region accessor
	public int Hp { get { return hp_; } set { hp_ = value; } }

	public int Sp { get { return sp_; } set { sp_ = value; } }

	public int SpecialMana { get { return specialMana_; } set { specialMana_ = value; } }
	#endregion	accessor

	#region methods
	
	public void UpdateCache(int hp, int sp, int specialMana)
	{
		Hp			= hp;
		Sp			= sp;
		SpecialMana	= specialMana;
	}

	public void UpdateCache(CharacterStatus chara)
	{
		UpdateCache(chara.Hp, chara.Sp, chara.SpecialMana);
	}

	public void RestoreFromCache(CharacterStatus chara)
	{
		chara.Hp			= Hp;
		chara.Sp			= Sp;
		chara.SpecialMana	= SpecialMana;
	}

	public static YaorozuStatusCacheData Create(CharacterStatus chara)
	{
		var result	= new YaorozuStatusCacheData();
		result.UpdateCache(chara);
		return	result;
	}
	#endregion	methods
}
