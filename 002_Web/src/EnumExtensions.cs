using System;
using System.Collections.Concurrent;
using System.Linq;

/// <summary>
/// Enum型の汎用拡張メソッドクラス.
/// </summary>
public static class EnumExtensions
{
	private static readonly System.Random Random_ = new System.Random();

	/// <summary>
	/// 指定したフラグが含まれているか調べます。
	/// </summary>
	/// <typeparam name="EnumT">列挙型.</typeparam>
	/// <param name="self">列挙値.</param>
	/// <param name="flag"> 調べるフラグ.</param>
	/// <exception cref="System.ArgumentException">型が異なる時</exception>
	/// <returns>含まれている時にtrue。</returns>
	public static bool HasFlag(this Enum self, Enum flag)
	{
		// Both values must be the same enum type, or their bits would be compared across different
		// enums.
		if (self.GetType() != flag.GetType())
		{
			throw new ArgumentException("flag の型が、現在のインスタンスの型と異なっています。");
		}

		var value = Convert.ToUInt64(self);
		var fl = Convert.ToUInt64(flag);
		// All bits of flag must be set; a zero flag therefore always gives true.
		return (value & fl) == fl;
	}

	/// <summary>
	/// 指定したフラグを立てます。
	/// </summary>
	/// <typeparam name="EnumT">列挙型。</typeparam>
	/// <param name="self">列挙値。</param>
	/// <param name="flag">立てるフラグ。</param>
	/// <param name="enable">有効化する時はtrue。</param>
	/// <returns>演算結果。</returns>
	/// <exception cref="System.ArgumentException">型が異なる時</exception>
	public static EnumT SetFlag<EnumT>(this EnumT self, EnumT flag, bool enable) 
	{
		if (self.GetType() != flag.GetType())
		{
			throw new ArgumentException("flag の型が、現在のインスタンスの型と異なっています。");
		}

		var value = Convert.ToUInt64(self);
		var fl = Convert.ToUInt64(flag);
		if (enable)
		{
			value |= fl;
		}
		else
		{
			// Clears only the flag's bits; for example 0b0111 with flag 0b0011 becomes 0b0100.
			value &= ~fl;
		}

		self = (EnumT)Enum.ToObject(self.GetType(), value);
		return self;
	}

	/// <summary>
	/// 要素数を返します.
	/// </summary>
	public static int Length<T>() where T : IConvertible
	{
		// Counts names, so duplicate values with different names count separately.
		return Enum.GetNames(typeof(T)).Length;
	}


	/// <summary>
	/// ランダム要素を返します. キャッシュしてません.
	/// </summary>
	public static T Random<T>() where T : IConvertible
	{
		// Orders by a random key, so each value comes first with equal chance; an enum with no
		// values gives default(T).
		return
			Enum.GetValues(typeof(T))
				.Cast<T>()
				.OrderBy(c => Random_.Next())
				.FirstOrDefault();
	}
}
