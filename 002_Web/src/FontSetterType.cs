/*
 * Each of the four subclasses keeps one static FontSetData shared by all its instances, and its
 * constructor binds to that record. On the first bind, SetData loads the prefab for the subclass's
 * Type and reads the font of the prefab's TextMeshProUGUI into the shared record. Later instances
 * find prefab_ already set and skip the load. GetFont, SetFont, Add and Remove all work on the
 * bound shared record and do nothing when no record is bound.
 */
using UnityEngine;
using TMPro;
using System;
using System.Collections.Generic;


public class FontSetterMain : FontSetterType
{

	/// <summary>
	/// Shared by every FontSetterMain instance, so the prefab is loaded once and all instances read
	/// the same font and setter list.
	/// </summary>
	private static FontSetData setData_ = null;

	public FontSetterMain()
	{
		// Type must be assigned before SetData, because SetData passes it to GetPrefab on the
		// first load.
		Type = FontSetter.Type.Main;
		if( setData_ == null )
		{
			setData_ = new FontSetData();
		}


		SetData(setData_);
	}
}

public class FontSetterNumber : FontSetterType
{
	private static FontSetData setData_ = null;
	
	public FontSetterNumber()
	{
		Type = FontSetter.Type.Number;
		if( setData_ == null )
		{
			setData_ = new FontSetData();
		}
		
		SetData(setData_);
	}
}

public class FontSetterDecoration1 : FontSetterType
{
	private static FontSetData setData_ = null;
	
	public FontSetterDecoration1()
	{
		Type = FontSetter.Type.Decoration1;
		if( setData_ == null )
		{
			setData_ = new FontSetData();
		}
		
		SetData(setData_);
	}
}

public class FontSetterDecoration2 : FontSetterType
{
	private static FontSetData setData_ = null;
	
	public FontSetterDecoration2()
	{
		Type = FontSetter.Type.Decoration2;
		if( setData_ == null )
		{
			setData_ = new FontSetData();
		}
		
		SetData(setData_);
	}
}


/// <summary>
/// Shared record for one font type: the font read from the prefab, the setters registered for the
/// type, and the prefab itself. A non-null prefab_ marks the record as already loaded.
/// </summary>
public class FontSetData
{
	public TMP_FontAsset	font_;
	public List<FontSetter> list_;
	public GameObject		prefab_;

	public FontSetData()
	{
		list_ = new List<FontSetter>();
		font_ = null;
	}

}

public abstract class FontSetterType
{
	FontSetData		refData_ = null;

	public FontSetterType()
	{
		refData_ = null;
	}


	public FontSetter.Type         Type { get; protected set; }

	/// <summary>
	/// Binds this instance to the record and loads it only when prefab_ is still null. It throws if
	/// the prefab's text component has no font, which leaves prefab_ set while font_ stays null.
	/// </summary>
	public void SetData( FontSetData setData )
	{
		refData_ = setData;
		if( refData_ == null )
		{
			return;
		}

		if(refData_.prefab_ != null )
		{
			return;
		}

		refData_.prefab_ = GetPrefab(Type);

		TextMeshProUGUI tm = refData_.prefab_.GetComponent<TextMeshProUGUI>();
		if(tm == null )
		{
			Debug.LogFormat("not found text mesh {0}", refData_.prefab_.name);
		}
		TMP_FontAsset fo = tm.font;
		if( fo == null )
		{
			Debug.LogFormat("not found font {0}", Type);
			throw new System.Exception();
		}

		refData_.font_ = fo;
	}

	public TMP_FontAsset GetFont()
	{
		if( refData_ == null )
		{
			return null;
		}

		return refData_.font_;
	}

	/// <summary>
	/// The font is written into the shared record, so every instance of the same subclass then gets
	/// it from GetFont.
	/// </summary>
	public void SetFont( TMP_FontAsset font )
	{
		if( refData_ == null )
		{
			return;
		}

		if( refData_.font_ == font )
		{
			return;
		}
		refData_.font_ = font;
	}

	/// <summary>
	/// Setters are compared by ==, so adding the same setter twice keeps a single entry.
	/// </summary>
	public void Add( FontSetter setter )
	{
		if( refData_ == null )
		{
			return;
		}

		FontSetter set = refData_.list_.Find((FontSetter param) => param == setter);
		if( set != null )
		{
			return;
		}

		refData_.list_.Add(setter);
	}
	
	public void Remove( FontSetter setter )
	{
		if( refData_ == null )
		{
			return;
		}

		FontSetter set = refData_.list_.Find((FontSetter param) => param == setter);
		if( set == null )
		{
			return;
		}

		refData_.list_.Remove(setter);
	}
	
	public void Execute()
	{
		if( refData_ == null )
		{
			return;
		}

		foreach( FontSetter set in refData_.list_ )
		{
		}
	}


	/// <summary>
	/// A type with no matching case yields null.
	/// </summary>
	static private GameObject GetPrefab( FontSetter.Type type )
	{
		GameObject prefab = null;
	
		switch( type )
		{
		case FontSetter.Type.Main:			prefab = ResourceLoader.Load<GameObject>("FontTypePrefab/MainFont"); break;
		case FontSetter.Type.Number:		prefab = ResourceLoader.Load<GameObject>("FontTypePrefab/NumberFont"); break;
		case FontSetter.Type.Decoration1:	prefab = ResourceLoader.Load<GameObject>("FontTypePrefab/Decoration1Font"); break;
		case FontSetter.Type.Decoration2:	prefab = ResourceLoader.Load<GameObject>("FontTypePrefab/Decoration2Font"); break;
		}

		return prefab;
	}

	public void ReplacePrefab( GameObject obj )
	{
	}
}
