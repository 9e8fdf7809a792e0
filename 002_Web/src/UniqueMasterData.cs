/*
 * Base class for master data records with an id, holding validation helpers that report failures
 * through ValidCheckException.THROW. VALID_CHECK first checks the length of string ids and then
 * calls VALID_CHECK_IMPL_WITH_OPTION, which by default runs the subclass's VALID_CHECK_IMPL. A
 * subclass that needs extra arguments overrides the option form instead. An int id counts as set
 * when it is 1 or more, and a string id when it is neither null nor empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// マスターデータ基底クラス.
/// </summary>
public abstract class UniqueMasterData : MasterData
{
	public const string editorMacroName_ = "UNITY_EDITOR";
	///文字列Idの最大長
	public const int maxStringIdLength_ = 24;
	///デフォルトId.
	public const int defaultId_ = 1;
	///Idの型
	public abstract object ID { get; }

	protected abstract void VALID_CHECK_IMPL();

	protected UniqueMasterData() {}
	/// <summary>
	/// Zero and negative values count as no id, so defaultId_, which is 1, is the smallest valid
	/// id.
	/// </summary>
	public static bool IsValidId( int id ) { return id >= 1; }
	public static bool IsValidId( string id ){ return ! id.IsNullOrEmpty(); }

	public static T LoadResource<T>( int id, ResourceLoader.DataFolder folder = ResourceLoader.DataFolder.Root ) 
		where T : Object
	{
		// An unset id returns null without calling ResourceLoader.
		if( ! IsValidId( id ) ) return null;
		
		var res = ResourceLoader.Load<T>( id, folder );
		return res;
	}

	public static T LoadResource<T>( string id, ResourceLoader.DataFolder folder = ResourceLoader.DataFolder.Root ) 
		where T : Object
	{
		if( ! IsValidId( id ) ) return null;

		var res = ResourceLoader.Load<T>( id, folder );
		return res;
	}

	[Conditional( UniqueMasterData.editorMacroName_ )]
	protected void SET_VALID_CHECK_HEADER( string header ){}

	/// <summary>
	/// Being Conditional on UNITY_EDITOR, calls to VALID_CHECK are removed from builds that lack
	/// that symbol.
	/// </summary>
	[Conditional( UniqueMasterData.editorMacroName_ )]
	public void VALID_CHECK( string validCheckHeader = "", params object[] args )
	{
		// Only string ids get the length check: a 24-character id passes, and a 25-character id
		// fails.
		if( TypeEx.IsString( ID.GetType() ) )
		{
			ASSERT_CHECK_ID_LENGTH( ( string )ID );
		}

		VALID_CHECK_IMPL_WITH_OPTION( args );
	}

	protected virtual void ASSERT_CHECK_ID_LENGTH( string id, string label = "" )
	{
		ASSERT_CHECK_IS_TRUE( id.Length <= maxStringIdLength_,  label + "Id length must be lower than {0}".Formats( maxStringIdLength_ ) );
	}

	protected virtual void VALID_CHECK_IMPL_WITH_OPTION( params object[] args )
	{
		VALID_CHECK_IMPL();
	}

	string LOG_MESSAGE( string message )
	{
		var positionMessage = string.Empty;

		return "{0}({1})".Formats( LOG_HEADER( message ), positionMessage );
	}

	protected virtual string LOG_HEADER( string message )
	{
		// For a class named Item with id 7 and message X, this gives "Item(Id = 7) => Error! X".
		// LOG_MESSAGE then appends "()".
		return "{0}(Id = {1}) => Error! {2}".Formats( GetType().Name, ID, message );
	}

#region Valid Check Method

	static bool IS_VALID<T>( System.Func<int, T> loader, int id, bool emptyIsValid )
	{
		// An unset id returns emptyIsValid, so an optional reference passes and a required one
		// fails. A set id passes only when the loader returns non-null.
		if( ! IsValidId( id ) ) return emptyIsValid;
		return loader( id ) != null;
	}

	static bool IS_VALID<T,U>( System.Func<int, U> loader, int id, bool emptyIsValid )
		where U : IList<T>
	{
		if( ! IsValidId( id ) ) return emptyIsValid;
		// The list forms need a non-empty result, so a loader that returns an empty collection
		// fails the same way as one returning null.
		return ! loader( id ).IsNullOrEmpty();
	}

	static bool IS_VALID<T>( System.Func<string, T> loader, string id, bool emptyIsValid )
	{
		if( ! IsValidId( id ) ) return emptyIsValid;
		return loader( id ) != null;
	}

	protected static bool IS_VALID<T,U>( System.Func<string, U> loader, string id, bool emptyIsValid )
		where U : IList<T>
	{
		if( ! IsValidId( id ) ) return emptyIsValid;
		return ! loader( id ).IsNullOrEmpty();
	}

	protected static bool IS_VALID<T>( System.Func<string, List<T>> loader, string id, bool emptyIsValid )
	{
		if( ! IsValidId( id ) ) return emptyIsValid;
		return ! loader( id ).IsNullOrEmpty();
	}
#endregion

#region ASSERT Check Method

	protected void ASSERT_CHECK<T>( System.Func<string, T> Loader, string id, string label, bool emptyIsValid = false )
	{
		// Each ASSERT_CHECK overload picks the IS_VALID form that matches the id type and the
		// loader's result shape. When the check fails, the label and id go into the message.
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID( Loader, id, emptyIsValid ), id, label );
	}


	protected void ASSERT_CHECK<T>( System.Func<string, T[]> Loader, string id, string label, bool emptyIsValid = false )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID<T, T[]>( Loader, id, emptyIsValid ), id, label );
	}

	protected void ASSERT_CHECK<T>( System.Func<string, List<T>> loader, string id, string label, bool emptyIsValid = false )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID<T, List<T>>( loader, id, emptyIsValid ), id, label );
	}
	
	protected void ASSERT_CHECK<T>( System.Func<int, T> Loader, int id, string label, bool emptyIsValid = false )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID( Loader, id, emptyIsValid ), id, label );
	}

	protected void ASSERT_CHECK<T>( System.Func<int, T[]> loader, int id, string label, bool emptyIsValid = false )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID<T, T[]>( loader, id, emptyIsValid ), id, label );
	}

	protected void ASSERT_CHECK<T>( System.Func<int, List<T>> loader, int id, string label, bool emptyIsValid = false )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( IS_VALID<T, List<T>>( loader, id, emptyIsValid ), id, label );
	}
	
	protected void ASSERT_CHECK_IS_TRUE<T>( bool isTrue, T id, string label )
	{
		ASSERT_IS_TRUE_WITH_LOG_MESSAGE( isTrue, id, label );
	}

	protected void ASSERT_CHECK_IS_TRUE( bool isTrue, string label )
	{
		// This form takes no id, so the message carries only the label and header.
		ASSERT_IS_TRUE( isTrue, LOG_MESSAGE( label ) );
	}
	
	protected void ASSERT_CHECK_IS_FALSE<T>( bool isFalse, T id, string label )
	{
		ASSERT_CHECK_IS_TRUE( ! isFalse, id, label );
	}

	protected void ASSERT_CHECK_IS_NOT_NULL<T>( T obj, string label )
	where T : class
	{
		ASSERT_IS_NOT_NULL( obj, LOG_MESSAGE( label ) );
	}

	protected void ASSERT_CHECK_BGM( string bgm, bool emptyIsValid = true )
	{
		// When emptyIsValid is true, an empty name passes. Otherwise the name must be defined in
		// Bgm.
		var nullIsValid = ! IsValidId( bgm ) && emptyIsValid;
		ASSERT_CHECK_IS_TRUE( nullIsValid || bgm.IsDefined<Bgm>(), bgm, "Bgm" );
	}

	protected void ASSERT_CHECK_SE( string se, bool emptyIsValid = true )
	{
		// The same rule as for Bgm, checked against Se.
		var nullIsValid = ! IsValidId( se ) && emptyIsValid;
		ASSERT_CHECK_IS_TRUE( nullIsValid || se.IsDefined<Se>(), se, "Se" );
	}

	void ASSERT_IS_TRUE_WITH_LOG_MESSAGE( bool res, object id, string label )
	{
		// The label and id are joined as "label(id)", for example "Item(5)", before the header is
		// added.
		ASSERT_IS_TRUE( res, LOG_MESSAGE( "{0}({1})".Formats( label, id ) ) );
	}

	static public void ASSERT_IS_TRUE( bool condition, string message )
	{
		if( ! condition )
		{
			ValidCheckException.THROW( message );
		}
	}

	static public void ASSERT_IS_NOT_NULL<T>( T obj, string message ) where T : class
	{
		if( obj == null )
		{
			ValidCheckException.THROW( message );
		}
	}

#endregion


}
