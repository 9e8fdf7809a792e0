/// <summary>
/// Mutable stat snapshot for battle. The ICharacterStatus constructor copies six stats and leaves
/// SpecialMana 0. The CharacterStatus constructor also copies SpecialMana, and which one runs
/// depends on the argument's compile-time type.
/// </summary>
public class CharacterStatus : ICharacterStatus
{
	public CharacterStatus( ICharacterStatus original )
	{
		Strength	= original.Strength;
		Armor		= original.Armor;
		Hp			= original.Hp;
		Sp			= original.Sp;
		HitNum		= original.HitNum;
		Level		= original.Level;
	}

	public CharacterStatus( CharacterStatus original ) : this( (ICharacterStatus)original )
	{
		SpecialMana	= original.SpecialMana;
	}

	/// <summary>基礎攻撃力</summary>
	public int Strength { get; set; }

	/// <summary>基礎防御力</summary>
	public int Armor { get; set; }

	/// <summary>Hp</summary>
	public int Hp { get; set; }

	/// <summary>Sp</summary>
	public int Sp { get; set; }

	/// <summary>必殺技ゲージ</summary>
	public int SpecialMana { get; set; }

	/// <summary>ヒット数</summary>
	public int HitNum { get; set; }

	/// <summary>レベル</summary>
	public int Level { get; set; }
}
