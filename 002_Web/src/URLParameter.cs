/*
 * Percent-escapes a query string piece by piece, keeping a leading '?' and the '&' and first '='
 * of each piece as structure.
 */
using System;
using System.Linq;
using UnityEngine;

public static class URLParameter
{
	public static string ToURLParameter( this string self )
	{
		// 先頭がURLか確認。
		bool isTop = false;
		// An empty string has no first character to check.
		if ( self.Length > 0 && self[ 0 ] == '?' )
		{
			isTop = true;
			self = self.Substring ( 1 );
		}

		// リダイレクトURLもエンコードする
		string[]	splits	= self.Split ( '&' );
		foreach ( var i in Enumerable.Range( 0, splits.Length ) )
		{
			// Splitting at the first '=' only escapes any further '=' as part of the value:
			// "b=x=y" keeps "b=" and escapes "x=y".
			string[]	pair	= splits[ i ].Split ( new[] { '=' }, 2 );
			splits[ i ]	= ( pair.Length == 2 ) ? WWW.EscapeURL ( pair[ 0 ] ) + "=" + WWW.EscapeURL ( pair[ 1 ] ) : WWW.EscapeURL ( splits[ i ] );
		}

		// 先頭がURLなら戻す。
		string top = ( isTop == true ) ? "?" : string.Empty;

		// 各URIは&によるリストとして格納
		top += string.Join( "&", splits );
		return top;
	}
}
