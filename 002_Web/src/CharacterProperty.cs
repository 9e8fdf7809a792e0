/*
 * Element matchups: Fire beats Leaf, Leaf beats Water and Water beats Fire, while Light and Dark
 * each beat the other. None and Void take part in no matchup.
 */
using System;

[Serializable]
public static class CharacterProperty
{
	/// <summary>指定の属性に対する有利属性を返す</summary>
	public static Element	WeakElement( Element element )
	{
		switch( element )
		{
		case Element.Fire: return Element.Leaf;
		case Element.Water: return Element.Fire;
		case Element.Leaf: return Element.Water;
		case Element.Light: return Element.Dark;
		case Element.Dark: return Element.Light;
		case Element.Void: return Element.None;
		default: return Element.None;
		}
	}

	/// <summary>指定の属性が得意な属性を返す</summary>
	public static Element	StrongElement( Element element )
	{
		switch( element )
		{
		case Element.Fire: return Element.Water;
		case Element.Leaf: return Element.Fire;
		case Element.Water: return Element.Leaf;
		case Element.Void:
		case Element.Dark:
		case Element.Light: return Element.None;
		default: return Element.None;
		}
	}

	/// <summary>二つの属性が有利属性にあるかを調べる</summary>
	public static bool IsStronger( this Element attacker, Element defender )
	{
		// Fire against Leaf: WeakElement(Fire) is Leaf, which matches, so the result is true;
		// Light against Dark and Dark against Light are also true.
		return IsSameElementNotNone( WeakElement( attacker ), defender );
	}

	/// <summary>二つの属性が不利属性にあるかを調べる</summary>
	public static bool IsWeaker( this Element attacker, Element defender )
	{
		// StrongElement maps Light and Dark to None, so this is false for any Light or Dark
		// attacker, and that pair shows up only in IsStronger.
		return IsSameElementNotNone( StrongElement( attacker ), defender );
	}

	/// <summary>Noneでない場合のみ、比較してboolを返す</summary>
	public static bool	IsSameElementNotNone( Element elem1, Element elem2 )
	{
		return	( Element.None != elem1 ) &&
				( elem1 == elem2);
	}
}
