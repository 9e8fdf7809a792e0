/*
 * String helpers that convert between snake_case and camel case and add or strip the trailing
 * underscore used for field names.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

public static class StringExtend
{
	private static Func<string, string>		ftc = null;
	private static Func<string, string, string> ftd = null;

	public static string SnakeToUpperCamel(this string self)
	{
		if (string.IsNullOrEmpty (self)) {
			return self;
		}

		string result = "";
		// Empty pieces are dropped, so repeated or edge underscores vanish: "foo__bar_" becomes
		// "FooBar", and all-underscore input becomes empty.
		var	a = self.Split ( new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries );

		foreach (string item in a)
		{
			result += SnakeToCamel_Impl (item);
		}
		return result;
	}
	static string SnakeToCamel_Impl( string s )
	{
		// Only the first letter changes; "FOO" stays "FOO". Pieces are never empty here.
		return char.ToUpperInvariant ( s[ 0 ] ) + s.Substring( 1, s.Length - 1 );
	}

	public static string SnakeToLowerCamel( this string self )
	{
		if (string.IsNullOrEmpty (self)) {
			return self;
		}

		// Lowercases the first character of the upper camel result, so "_ab" gives "ab".
		string upper = SnakeToUpperCamel ( self );
		if (upper.Length == 0) {
			return upper;
		}
		return upper.Insert( 0, char.ToLowerInvariant ( upper[ 0 ] ).ToString() ).Remove( 1, 1 );
	}

	public static string CamelToSnake( this string self )
	{
		Regex r = new Regex ( "([a-z])([A-Z])" );
		// Splits only where a lowercase letter meets an uppercase one: "fooBar" gives "foo_bar"
		// but "HTTPServer" gives "httpserver".
		return r.Replace ( self, "$1_$2" ).ToLower();
	}

	public static string ToClientFieldName( this string self )
	{
		Regex r = new Regex ( "_$" );
		if ( r.IsMatch ( self ) )
		{
			return self;
		}

		// "user_name" becomes "userName_"; names already ending in an underscore pass through
		// unchanged.
		return SnakeToLowerCamel ( self ) + "_";
	}

	public static string FieldToRawName( this string self )
	{
		Regex r = new Regex ( "_$" );
		return r.Replace ( self, string.Empty );
	}
		
	public static string InitialsToLower( this string self )
	{
		// Needs at least one character.
		return self.Insert( 0, char.ToLowerInvariant( self[ 0 ] ).ToString() ).Remove( 1, 1 );
	}

	public static string InitialsToUpper( this string self )
	{
		return self.Insert( 0, char.ToUpper( self[ 0 ] ).ToString() ).Remove( 1, 1 );
	}
}
