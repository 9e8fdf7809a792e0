/*
 * Reflection helpers on Type: default values, lookup by name across assemblies, numeric-type tests
 * and a measure of nested array and List<> depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

//------------------------------------------
// タイプ拡張.
// @article : タイプ関係のエクステンション
//------------------------------------------
public static class TypeExtend
{
	/*--------------------------------------
	 * 指定型のデフォルト値を取得する
	 *-------------------------------------*/
	private static object GetDefalutValueImpl<T>()
	{
		return default ( T );
	}

	public static object GetDefalutValue( this Type type )
	{
		var method		= typeof ( TypeExtend ).GetMethod ( "GetDefalutValueImpl", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.InvokeMethod );
		// Closing the generic helper over type yields default(T) boxed: typeof(int) gives 0, any
		// class gives null.
		return method.MakeGenericMethod( type ).Invoke ( null, new object[]{} );
	}

	/*--------------------------------------
	 * 文字列から型を検索する
	 *-------------------------------------*/
	public static Type GetType ( string typeName )
	{
		// Type.GetType without an assembly name only searches the calling assembly and mscorlib,
		// so the later steps widen the search.
		var type = Type.GetType ( typeName );
		if ( type != null )
		{
			return type;
		}

		if ( typeName.Contains ( "." ) )
		{
			// Takes the text before the first dot as an assembly name: "UnityEngine.Vector3" loads
			// UnityEngine and looks the full name up there.
			var assemblyName	= typeName.Substring( 0, typeName.IndexOf( '.' ) );
			Assembly assembly	= null;
			try
			{
				assembly		= Assembly.Load ( assemblyName );
			}
			catch ( Exception )
			{
				// A failed load falls through to the referenced-assembly search.
				assembly		= null;
			}

			if ( assembly != null )
			{
				type = assembly.GetType ( typeName );
				if ( type != null )
				{
					return type;
				}
			}
		}

		var currentAssembly	= Assembly.GetExecutingAssembly();
		var refAssemblyies	= currentAssembly.GetReferencedAssemblies();
		foreach ( var assemblyName in refAssemblyies )
		{
			var assembly = Assembly.Load( assemblyName );
			if ( assembly != null )
			{
				type = assembly.GetType( typeName );
				if ( type != null )
				{
					return type;
				}
			}
		}
		// Null when no searched assembly has the type.
		return null;
	}

	public static bool IsNumric( this Type type )
	{
		// char counts as numeric here; decimal and bool do not.
		return type == typeof(byte) || type == typeof(sbyte)
			|| type == typeof(short) || type == typeof(ushort)
			|| type == typeof(int) || type == typeof(uint)
			|| type == typeof(long) || type == typeof(ulong)
			|| type == typeof(char) || type == typeof(double)
			|| type == typeof(float);
	}

	public static bool IsSignedNumber( this Type type )
	{
		return type == typeof(sbyte)
			|| type == typeof(short)
			|| type == typeof(int)
			|| type == typeof(long);
	}

	public static bool IsUnsignedNumber( this Type type )
	{
		return type == typeof(byte)
			|| type == typeof(ushort)
			|| type == typeof(uint)
			|| type == typeof(ulong);
	}

	public static bool IsDecimal( this Type type )
	{
		// Only double and float count; System.Decimal returns false.
		return type == typeof(double)
			|| type == typeof(float);
	}

	public static bool IsSubOrSelfOf( this Type self, Type baseType )
	{
		// IsSubclassOf is false for the type itself, hence the equality test.
		return self == baseType || self.IsSubclassOf( baseType );
	}

	public static bool IsCollection( this Type type )
	{
		// Only arrays and List<> count; other IList types return false.
		return type.IsArray || ( type.IsGenericType && type.GetGenericTypeDefinition() == typeof( List<> ) );
	}

	public static Pair<int, Type> GetArrayRankAndElement( this Type type )
	{
		int depth	= 0;
		Type element = null;
		GetArrayRankAndElement ( type, ref depth, ref element );

		// Returns total index depth and leaf type: int[,][] gives 3 and int, List<int[]> gives 2
		// and int, int gives 0 and int.
		return new Pair<int, Type>( depth, element );
	}

	private static void GetArrayRankAndElement( Type type, ref int depth, ref Type elementType )
	{
		// 配列か.
		if ( type.IsArray )
		{
			int rank	= type.GetArrayRank ();
			depth		+= rank;
			GetArrayRankAndElement ( type.GetElementType (), ref depth, ref elementType );
		}
		// リストか.
		else if ( type.IsGenericType && ( type.GetGenericTypeDefinition () == typeof( List<> ) ) )
		{
			var genericTypes	= type.GetGenericArguments ();
			depth ++;

			GetArrayRankAndElement ( genericTypes[ 0 ], ref depth, ref elementType );
		}
		else
		{
			elementType = type;
		}
	}
}
