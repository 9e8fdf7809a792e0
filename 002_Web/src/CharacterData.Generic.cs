/*
 * Defines two battle character abstractions. ACharacterData binds a character master record and a
 * stat source: it reads name, element, tribe and rarity from the master, reads every stat through
 * Status, and loads the basic command from the master's action type. CharacterData pairs such data
 * with a mutable CharacterStatus for display. It clamps current Hp, Sp and the special gauge
 * between zero and maxima taken from the character data.
 */
using System;
using UnityEngine;

/// <summary>
/// バトルで使う一人分のキャラクター情報を保持クラス
/// </summary>
public abstract class ACharacterData
{
	/// <summary>使用するマスターデータ</summary>
	private CharacterMasterData character_;

	public ACharacterData( CharacterMasterData character, ICharacterStatus status )
	{
		// ReBind is virtual and runs from this constructor, so an override runs before the derived
		// constructor body has set its own fields.
		ReBind( character, status );
	}

	/// <summary>キャラクターのマスターデータを取得する</summary>
	public CharacterMasterData	CharaMasterData { get { return character_; } }

	/// <summary>基礎ステータス</summary>
	public ICharacterStatus Status { get; private set; }

	/// <summary>基礎攻撃力</summary>
	public int Strength { get { return Status.Strength; } }

	/// <summary>基礎防御力</summary>
	public int Armor	{ get { return Status.Armor; } }

	/// <summary>体力</summary>
	public int Hp		{ get { return Status.Hp; } }

	/// <summary>精神力</summary>
	public int Sp		{ get { return Status.Sp; } }

	/// <summary>ヒット数</summary>
	public int HitNum { get { return Status.HitNum; } }

	/// <summary>レベル</summary>
	public int Level	{ get { return Status.Level; } }

	/// <summary>属性</summary>
	public Element	Element	{ get { return character_.element_; } }

	/// <summary>所属</summary>
	public Tribe	Tribe	{ get { return character_.tribe_; } }

	public RarityValue.Type	Rarity	{ get { return character_.rarity_; } }

	/// <summary>名前</summary>
	public string	Name	{ get { return character_.name_; } }

	/// <summary>基本コマンド</summary>
	public CommandData BasicCommand { get; private set; }

	/// <summary>キャラクターのマスターデータを上書きする</summary>
	protected virtual void ReBind( CharacterMasterData character, ICharacterStatus status )
	{
		character_ = character;
		Status		= status;
		// The command is loaded by the enum name of actionType_ and is given this object; it comes
		// last so that object already carries the new master and status.
		BasicCommand	= CommandData.LoadBasic( character.actionType_.ToString(), this );
	}

	public abstract int SpecialMana { get; }

	public override string ToString()
	{
		System.Text.StringBuilder	sb	= new System.Text.StringBuilder();
		sb.AppendLine( Name + "(" + Element + "," + Tribe + ")" );
		sb.AppendLine( "Id  : " + character_.id_ );
		sb.AppendLine( "NickName  : " + character_.nickName_ );
		sb.AppendLine( "HP  : " + Status.Hp );
		sb.AppendLine( "SP  : " + Status.Sp );
		sb.AppendLine( "Lev : " + Status.Level );
		sb.AppendLine( "Str : " + Status.Strength );
		sb.AppendLine( "Arm : " + Status.Armor );
		sb.AppendLine( "ActType: " + character_.actionType_ );
		sb.AppendLine( "HitNum: " + HitNum );

		return sb.ToString();
	}
}

/// <summary>バトルにて表示を管理するデータのインターフェイス</summary>
public abstract class CharacterData<TCharaData, TCharaStatus>
	where TCharaData : ACharacterData
	where TCharaStatus : CharacterStatus
{
	public abstract TCharaData	CharaData { get; }
	public abstract TCharaStatus Status { get; }

	public virtual int MaxHp { get { return CharaData.Hp; } }
	public virtual int MaxSp { get { return CharaData.Sp; } }
	/// <summary>
	/// Comes from the character data: the special command's NeedPoint for a YaorozuData, and 0 for
	/// an AragamiData.
	/// </summary>
	public int MaxSpecialMana { get { return CharaData.SpecialMana; } }

	/// <summary>
	/// Reading also writes: the getter passes Status.Hp back through the setter, so an out-of-range
	/// value is corrected in Status itself. With MaxHp 100, a stored 120 becomes 100 and a stored
	/// -5 becomes 0.
	/// </summary>
	public int Hp { get { Hp = Status.Hp; return Mathf.Clamp( Status.Hp, 0, MaxHp ); } set { var characterStatus = Status; characterStatus.Hp = Mathf.Clamp( value, 0, MaxHp ); } }
	public int Sp { get { Sp = Status.Sp; return Mathf.Clamp( Status.Sp, 0, MaxSp ); } set { var characterStatus = Status; characterStatus.Sp = Mathf.Clamp( value, 0, MaxSp ); } }
	public int SpecialMana { get { SpecialMana = Status.SpecialMana; return Mathf.Clamp( Status.SpecialMana, 0, MaxSpecialMana ); } set { var characterStatus = Status; characterStatus.SpecialMana = Mathf.Clamp( value, 0, MaxSpecialMana ); } }

	/// <summary>名前</summary>
	public string Name { get { return CharaData.Name; } }
	public string NickName { get { return CharaData.CharaMasterData.nickName_; } }

	public Element Element { get { return CharaData.Element; } }
}
