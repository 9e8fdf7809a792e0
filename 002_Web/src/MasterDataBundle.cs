/*
 * Holds the master-data rows of one type in a single asset and validates them. The non-generic
 * base gives importers a type-free view through ElementType, Elements, Add and Clear. The generic
 * class stores rows in values_. Its full check runs the per-row VALID_CHECK_IMPL on each index in
 * order, then the whole-set hook. VALID_CHECK checks a single row by index and can pass extra
 * arguments to VALID_CHECK_IMPL_WITH_OPTION.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;


public abstract class MasterDataBundle
	:UniqueMasterData
{
	public override object ID
	{
	    // Every bundle returns 0 as its ID, whatever rows it holds.
	    get { return 0; }
	}

	/// <summary>
	/// 全てのデータをチェックする
	/// </summary>
	public void VALID_CHECK_FOR_ALL()
	{
		VALID_CHECK_IMPL_FOR_ALL();
	}

	/// <summary>
	/// 有効性のチェック
	/// </summary>
	public abstract void VALID_CHECK(
		int      index,
		string   validHeader,
		params object[] args);

	protected MasterDataBundle(){}

	/// <summary>
	/// 全てのデータをチェックする
	/// </summary>
	protected virtual void VALID_CHECK_IMPL_FOR_ALL()
	{
	}

	/// <summary>
	/// 格納するタイプ
	/// </summary>
	public abstract Type ElementType {get;}

	/// <summary>
	/// 格納する要素
	/// </summary>
	public abstract IEnumerable<object> Elements {get;}

	/// <summary>
	/// 追加(CSVImport)
	/// </summary>
	public abstract void Add(object obj);

	/// <summary>
	/// 全消去
	/// </summary>
	public abstract void Clear();
}


/// <summary>
/// マスターデータバンドル
/// </summary>
public abstract class MasterDataBundle<T>
	: MasterDataBundle
	where T : new()
{
	[SerializeField]
	public List<T> values_ = new List<T>();

	protected abstract void VALID_CHECK_IMPL(
		int index,
		T element);

	protected MasterDataBundle(){}

	public override void Add(object obj)
	{
		// The type match is exact, so an instance of a subclass of T is rejected, and a null obj
		// fails at GetType.
		if(ElementType != obj.GetType())
		{
			throw new Exception(
				string.Format(
					" obj.GetType() = {0} ElementType = {1} が同値でなければいけません",
					obj.GetType().Name,
					ElementType.Name));
		}

		values_.Add((T)obj);
	}

	public override void Clear()
	{
		values_.Clear();
	}

	public override Type ElementType
	{
	    get
	    {
	        return typeof(T);
	    }
	}

	public override IEnumerable<object> Elements
	{
		get
		{
			return values_.Cast<object>();
		}
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	protected static void AssertIsNotNull(
		T      obj,
		object id)
	{
		var isNull = ReferenceEquals(null, obj);
		if( isNull )
		{
		}
	}

	[System.Diagnostics.Conditional("UNITY_EDITOR")]
	protected void SET_ELEMENT_ID_HEADER(T element)
	{
	}

	protected virtual object GetIdFrom(T element)
	{
		return string.Empty;
	}

	/// <summary>
	/// 整合性のチェック
	/// </summary>
	public sealed override void VALID_CHECK(
		int      index,
		string   header,
		params object[] args)
	{
		ASSERT_IS_TRUE(index < values_.Count,
			"DataNotFound (index={0})".Formats(index));

		// The assert above reports an out-of-range index. This return then skips the row, so
		// values_[index] is never read past the end.
		if(index >= values_.Count)
		{
			return;
		}

		// GetIdFrom returns an empty string unless a subclass overrides it, and in that case the
		// ID length check is skipped.
		var id = GetIdFrom(values_[index]);
		var type = id.GetType();
		if(type.IsString())
		{
			var idStr = (string)id;
			if(!idStr.IsNullOrEmpty())
			{
				ASSERT_CHECK_ID_LENGTH(idStr);
			}
		}

		// By default the args are dropped, and the row goes through the same VALID_CHECK_IMPL used
		// in the full pass.
		VALID_CHECK_IMPL_WITH_OPTION(index, values_[index], args);
	}

	protected sealed override void VALID_CHECK_IMPL()
	{
		// Rows are checked in index order, then the whole-set hook runs once. An empty list runs
		// only the hook.
		foreach(var i in Enumerable.Range(0, values_.Count))
		{
			VALID_CHECK_IMPL(i, values_[i]);
		}

		VALID_CHECK_FOR_ALL();
	}

	protected virtual void VALID_CHECK_IMPL_WITH_OPTION(
		int index,
		T element,
		params object[] args)
	{
		VALID_CHECK_IMPL(
			index,
			element);
	}

	protected override string LOG_HEADER(string message)
	{
		var id = string.Empty;
		// The id slot stays empty, so a header reads like "BannerMasterData() => message".
		return "{0}({1}) => {2}".Formats(
			ElementType,
			id,
			message);
	}
}
