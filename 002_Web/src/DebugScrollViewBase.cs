/*
 * Builds a scrollable debug panel of keyed columns. The first access to Scroll instantiates a
 * scroll-view prefab under this object. Every ADD_* helper funnels into the private ADD, which
 * creates the column under the scroll content and records it in Table by key. Callers then read
 * and write column values by key through VALUE and SET_VALUE, fetch or check columns, and remove
 * them, which also destroys their GameObjects. OnEnable and ReloadValue refresh every registered
 * column. MAKE_GROUP moves columns that were already added into a horizontal row while leaving
 * their keys in Table.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using System.Linq;


/// <summary>
/// デバッグビュー基底クラス
/// </summary>
public class DebugScrollViewBase<Key> : MonoBehaviour
{
	/// <summary>
	/// Backing field for Scroll; it stays null until Scroll is first read.
	/// </summary>
	ScrollRect scroll_;

	protected ScrollRect Scroll
	{
		// The prefab is loaded and instantiated only while scroll_ is null, so all columns share
		// one scroll view. The first ADD or MAKE_GROUP call triggers it.
		get { return scroll_ ?? (scroll_ = ResourceLoader.LoadAndInstantiate< ScrollRect >( "Debug/_Common/DebugScrollView/DebugScrollView", this.transform, false, false )); }
	}

	/// <summary>
	/// Conditional symbol for VALUE and SET_VALUE. Calls to them are kept only in builds that
	/// define it; in other builds a VALUE call leaves the caller's variable unchanged.
	/// </summary>
	public const string macroName_ = "TL_DEBUG";

	// Key で DebugScrollViewColumnBase を参照したい
	private Dictionary< Key, DebugScrollViewColumnBase > table_ = new Dictionary< Key, DebugScrollViewColumnBase >();

	// Key で DebugScrollViewColumnBase を参照したい
	protected Dictionary< Key, DebugScrollViewColumnBase > Table
	{
		get { return table_; }
	}


	/// <summary>
	/// カラムを追加する
	/// </summary>
	/// <returns>カラム</returns>
	/// <param name="key">キー</param>
	/// <param name="factory">カラム生成処理</param>
	private Column ADD< Column >( Key                   key,
	                              System.Func< Transform, Column > factory ) where Column : DebugScrollViewColumnBase
	{
		// A duplicate key is refused before the factory runs, so no second column is instantiated,
		// and the caller gets null rather than the existing column.
		if ( Table.ContainsKey( key ) )
		{
			return null;
		}

		Column column = factory( Scroll.content );
		Table[ key ] = column;
		// Called once, right after the column is registered and before it is returned.
		column.ReloadValue();
		return column;
	}

	public DebugScrollViewColumnField <T > ADD_FIELD     <T       >( Key     key , string text, System.Action <T  > setter, System.Func <T  > getter, InputField.ContentType type )
	{
		return ADD        <DebugScrollViewColumnField  <T       > >( key,
		                                                              p => new DebugScrollViewColumnField  <T       >( p, text, setter, getter, type ) );
	}

	public DebugScrollViewColumnDropdown <T > ADD_DROPDOWN  <T       >( Key    key , string text, System.Action <T  > setter, System.Func <T  > getter, T[] options = null,
	                                                                   T seed = default( T ) )
	{
		// Only enum types get options filled in automatically, from the values EnumEx.GetValues
		// yields. A non-enum type with no options passes null on to the column.
		if ( options == null && typeof(T).IsEnum )
		{
			options = EnumEx.GetValues< T >().ToArray();
		}

		return ADD        <DebugScrollViewColumnDropdown <T        > >( key,
		                                                               p => new DebugScrollViewColumnDropdown <T        >( p, text, setter, getter, options, seed ) );
	}

	public DebugScrollViewColumnToggle   ADD_TOGGLE    ( Key     key , string text, System.Action <bool> setter, System.Func <bool> getter = null,
	                                                                bool seed = false )
	{
		return ADD        <DebugScrollViewColumnToggle   > ( key,
		                                                     p => new DebugScrollViewColumnToggle   ( p, text,         seed, setter, getter ) );
	}

	public DebugScrollViewColumnToggle   ADD_TOGGLE    ( Key     key , string text,                                                             bool seed = false )
	{
		// Overload without callbacks: it forwards a null setter and getter and keeps only the
		// seed.
		return ADD_TOGGLE( key, text, null, null, seed );
	}

	public DebugScrollViewColumnSlider   ADD_SLIDER    ( Key     key , string text, float min, float max, System.Action <float> setter, System.Func <float> getter = null )
	{
		return ADD        <DebugScrollViewColumnSlider   > ( key,
		                                                     p => new DebugScrollViewColumnSlider   ( p, text, min, max, false, setter, getter ) );
	}

	public DebugScrollViewColumnSlider   ADD_SLIDER    ( Key    key , string text, int   min, int   max, System.Action <int  > setter = null, System.Func <int  > getter = null )
	{
		// Int variant: it passes true where the float overload passes false, and it adapts the int
		// delegates to the column's float ones. The cast to int truncates, so a slider value of
		// 3.7 reaches the setter as 3.
		return ADD        <DebugScrollViewColumnSlider   > ( key,
		                                                     p => new DebugScrollViewColumnSlider   ( p, text, min, max, true,
		                                                                                              s => NullEx.N( setter   , x => x( ( int ) s ) ),
		                                                                                              NullEx.N( getter    ) ? null : ( System.Func< float > )( () => getter() ) ) );
	}
	
	public DebugScrollViewColumnButton   ADD_BUTTON    ( Key     key , string text, System.Action onClick )
	{
		return ADD        <DebugScrollViewColumnButton   > ( key, p => new DebugScrollViewColumnButton  ( p, text, onClick ) );
	}

	public DebugScrollViewColumnLabel    ADD_LABEL     ( Key     key , string text, System.Func <string> getter = null )
	{
		return ADD        <DebugScrollViewColumnLabel    > ( key, p => new DebugScrollViewColumnLabel   ( p, text, getter ) );
	}

	public DebugScrollViewColumnPlusMinusButton ADD_PLUS_MINUS_BUTTON( Key key, string text, int seed = 0, int delta = 1, int min = int.MinValue, int max = int.MaxValue, System.Action <int> setter = null, System.Func <int> getter = null )
	{
		return ADD        <DebugScrollViewColumnPlusMinusButton> ( key,  p => new DebugScrollViewColumnPlusMinusButton( p, text, seed, delta, min, max, setter, getter ) );
	}

	// ･タイプセーフな引数を持つ
	//   データのセットと上手くやって欲しい
	// ･その他の引数は省略可能

	#region Just add

	// 戻り値は特にカラム型にする必要がないため base クラスにしている
	public DebugScrollViewColumnBase ADD       <T       >( Key     key , string text, System.Action <T  > setter, System.Func <T  > getter = null )
	{
		// Enum types become dropdowns listing every enum value, and any other T becomes a Standard
		// text field. For int, float, double and bool, overload resolution picks the non-generic
		// overloads below instead, giving IntegerNumber fields, DecimalNumber fields or toggles.
		Type type = typeof( T );

		if( type.IsEnum )
		{
			return ADD_DROPDOWN<T>( key, text, setter, getter );
		}

		return ADD_FIELD<T>( key, text, setter, getter, InputField.ContentType.Standard );
	}

	public DebugScrollViewColumnField< int > ADD         ( Key                              key , string text, System.Action <int> setter , System.Func <int> getter = null )
	{
		return ADD_FIELD< int > (key, text, setter, getter, InputField.ContentType.IntegerNumber);
	}

	public DebugScrollViewColumnField< float > ADD       ( Key                              key , string text, System.Action <float > setter , System.Func <float > getter = null )
	{
		return ADD_FIELD< float > ( key, text, setter, getter, InputField.ContentType.DecimalNumber );
	}

	public DebugScrollViewColumnField< double > ADD      ( Key                              key , string text, System.Action <double > setter, System.Func <double > getter = null )
	{
		return ADD_FIELD< double > ( key, text, setter, getter, InputField.ContentType.DecimalNumber );
	}

	public DebugScrollViewColumnToggle   ADD       ( Key                              key , string text, System.Action <bool > setter, System.Func <bool > getter = null, bool seed = false)
	{
		return ADD_TOGGLE ( key, text, setter, getter, seed );
	}

	// 複数カラムまとめて 1 つのまとめとして扱いたい時に使う
	public DebugScrollViewColumnBase[]      MAKE_GROUP ( params DebugScrollViewColumnBase[] args )
	{
		// Each call instantiates a new horizontal group under the scroll content, and the columns
		// are reparented into it with worldPositionStays false. They stay in Table under their own
		// keys, so VALUE, SET_VALUE and Remove still reach them; Remove destroys only the column,
		// not the group.
		Transform tr = DebugResourceLoader.LOAD_AND_INSTANTIATE_OR_NULL( "_Common/DebugScrollView/DebugHorizontalGroup", Scroll.content, false, true );

		foreach ( var it in args )
		{
			it.Tr.SetParent( tr, false );
		}

		return args;
	}

	
	#endregion
	
	private void OnEnable()
	{
		// Refreshes every column each time the component is enabled, so values that changed while
		// the panel was hidden are shown again.
		ReloadValue();
	}

	/// <summary>
	/// テーブルに記録されている値を再読み込みする
	/// </summary>
	public void ReloadValue()
	{
		foreach ( var it in Table )
		{
			it.Value.ReloadValue();
		}
	}
	
	public static T Create< T >( Transform parent ) where T : DebugScrollViewBase< Key >
	{
		// Returns the T already on parent if there is one, so repeated calls do not stack panels.
		return parent.GetOrAddComponent< T >();
	}

	/// <summary>
	/// 値を設定する
	/// </summary>
	/// <param name="key">キー</param>
	/// <param name="value">値</param>
	/// <typeparam name="T">値の型</typeparam>
	[Conditional( macroName_ )]
	public void VALUE< T >( Key key, ref T value )
	{
		if ( Table.ContainsKey( key ) )
		{
			var column = Table[ key ];
			// IsSubclassOf is false for the type itself, so the column's runtime type must derive
			// from DebugScrollViewColumnBase<T> with exactly this T. A column of another value
			// type leaves value as it was, and so does a missing key.
			if ( column.GetType().IsSubclassOf( typeof( DebugScrollViewColumnBase< T > ) ) )
			{
				value = ( column                    as DebugScrollViewColumnBase< T > ).Value;
			}
		}
	}

	public bool HasKey( Key key )
	{
		return Table.ContainsKey( key );
	}

	public DebugScrollViewColumnBase GetColumnOrDefault( Key key )
	{
		return Table.GetValueOrDefault( key );
	}

	public T GetColumnOrDefaultAs<T>( Key key ) where T : DebugScrollViewColumnBase
	{
		return Table.GetValueOrDefault( key ) as T;
	}

	public bool Remove( Key key )
	{
		// A missing key gives null here, so nothing is destroyed and Table.Remove returns false.
		// Unity defers Destroy to the end of the frame, while the table entry is removed at once.
		var column = Table.GetValueOrDefault( key );
		if ( column != null )
		{
			Destroy( column.Tr.gameObject );
		}
		return Table.Remove( key );
	}

	/// <summary>
	/// テーブルから削除する
	/// 指定したカラムが見つからない場合何もしない
	/// </summary>
	/// <param name="column">カラム</param>
	/// <returns>成功したら true</returns>
	/// <remarks>パフォーマンスが低いため乱用しない</remarks>
	public bool Remove( DebugScrollViewColumnBase column )
	{
		var pair = Table.DefaultKeyValue(); // clean-code-point: ウラ処理目立たせたくない
		// Linear search that compares column references; only the first matching entry is removed.
		if ( Table.TryFirst( x => x.Value == column, out pair ) )
		{
			Destroy( pair.Value.Tr.gameObject );
			Table.Remove( pair.Key );
			return true;
		}
		return false;
	}

	/// <summary>
	/// 値をセットする
	/// </summary>
	/// <remarks>値が再描画されない</remarks>
	/// <param name="key">キー</param>
	/// <param name="value">値</param>
	/// <typeparam name="T">値の型</typeparam>
	[Conditional( macroName_ )]
	public void SET_VALUE< T >( Key key, T value )
	{
		if ( !Table.ContainsKey( key ) )
		{
			return;
		}

		var column = Table[ key ];
		// Same type rule as VALUE: a missing key, or a column that does not derive from
		// DebugScrollViewColumnBase<T>, is ignored silently.
		if ( column.GetType().IsSubclassOf( typeof( DebugScrollViewColumnBase< T > ) ) )
		{
			( column                    as DebugScrollViewColumnBase< T > ).Value = value;
		}
	}
}
