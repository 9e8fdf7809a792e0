/*
 * Attributes that tie master data fields and classes to TSV and SQL columns, with static Get
 * helpers that read them back through reflection. The Get helpers return the first attribute of
 * their kind on a field, and SQLDefineRenameAttribute.GetTypeName falls back to the type's full
 * name. The two converter attributes look up public static methods by name in their constructors
 * and later call them with one boxed value. A wrong method name therefore shows up when reflection
 * creates the attribute, not at compile time.
 */
using System;
using System.Linq;
using System.Reflection;

/// <summary>
/// マスターデータのメンバxFieldと、TSVやSQLのカラムを対応するために使う
/// </summary>
[AttributeUsage( AttributeTargets.Field )]
public class MasterDataFieldAttribute : Attribute
{
	/// <summary>マスターコピー処理で、このフィールドをコピーしないためのフラグ</summary>
    public bool DontCopy { get; set; }

	/// <summary>マスターデータのID検索</summary>
    public bool ID { get; set; }

	/// <summary>占有カラム数</summary>
    private int occupancyColumn_ = 1;
    /// <summary>
    /// Values of zero or below are ignored. Assigning 0 or -3 keeps the previous value, which
    /// starts at 1, so a field always occupies at least one column.
    /// </summary>
    public int OccupancyColumn { get { return this.occupancyColumn_; } set { if (0 < value) this.occupancyColumn_ = value; } }

	/// <summary>手動コンバートか?</summary>
    public bool ManualConvert { get; set; }

	/// <summary>カスタム関数</summary>
	public string CustomRead  { get; set; }
	public string CustomWrite { get; set; }
    /// <summary>
    /// True only when both names are non-empty, so a field that sets just CustomRead reports false.
    /// </summary>
    public bool HasCustomConvert { get { return !string.IsNullOrEmpty(this.CustomRead) && !string.IsNullOrEmpty(this.CustomWrite); } }

    public bool IsValueArray { get; set; }

    /// <summary>
    /// Throws on a null field. Returns the first matching attribute, or null when the field carries
    /// none.
    /// </summary>
    public static MasterDataFieldAttribute Get(FieldInfo fieldInfo)
    {
        if (fieldInfo == null) throw new System.ArgumentNullException();
        return fieldInfo.GetCustomAttributes(typeof(MasterDataFieldAttribute), true).OfType<MasterDataFieldAttribute>().FirstOrDefault();
    }
}


/// <summary>
/// MasterDataのフィールドがSQL時対象カラムになる
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SQLFieldAttribute : Attribute
{

}


/// <summary>
/// 配列カラム
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public class SQLColumnArrayAttribute : Attribute
{
    public int Size { get; set; }

    public static SQLColumnArrayAttribute Get(FieldInfo fieldInfo)
    {
        if (fieldInfo == null) throw new System.ArgumentNullException();
        return fieldInfo.GetCustomAttributes(typeof(SQLColumnArrayAttribute), true).OfType<SQLColumnArrayAttribute>().FirstOrDefault();
    }
}


/// <summary>
/// 文字列カラム
/// </summary>
[AttributeUsage( AttributeTargets.Field )]
public class SQLColumnStringAttribute : Attribute
{
    /// <summary>
    /// Length is 24 when the attribute is written without an argument.
    /// </summary>
    public SQLColumnStringAttribute(uint length = 24)
    {
        this.Length = length;
    }

    public uint Length { get; set; }

    public static SQLColumnStringAttribute Get(FieldInfo fieldInfo)
    {
        if (fieldInfo == null) throw new System.ArgumentNullException();
        return fieldInfo.GetCustomAttributes(typeof(SQLColumnStringAttribute), true).OfType<SQLColumnStringAttribute>().FirstOrDefault();
    }
}


[AttributeUsage(AttributeTargets.Field)]
public class SQLFieldRenameAttribute : Attribute
{
    public SQLFieldRenameAttribute(string name)
    {
        this.Name = name;
    }

    public string Name { get; set; }

    public static SQLFieldRenameAttribute Get(FieldInfo fieldInfo)
    {
        if (fieldInfo == null) throw new System.ArgumentNullException();
        return fieldInfo.GetCustomAttributes(typeof(SQLFieldRenameAttribute), true).OfType<SQLFieldRenameAttribute>().FirstOrDefault();
    }
}


[AttributeUsage(AttributeTargets.Class)]
public class SQLDefineRenameAttribute : Attribute
{
    public SQLDefineRenameAttribute(string name)
    {
        this.Name = name;
    }

    public string Name { get; set; }

    /// <summary>
    /// Returns the Name of a SQLDefineRenameAttribute on the type, searching inherited attributes
    /// too. Without one it returns FullName, so a class Foo in namespace Bar gives Bar.Foo.
    /// </summary>
    public static string GetTypeName(System.Type type)
    {
        if (type == null) throw new System.ArgumentNullException();

        var name = string.Empty;

        var attirbute = type.GetCustomAttributes(typeof(SQLDefineRenameAttribute), true).OfType<SQLDefineRenameAttribute>().FirstOrDefault();
        if (attirbute != null)
        {
            name = attirbute.Name;
        }
        else
        {
            name = type.FullName;
        }

        return name;
    }
}


[AttributeUsage(AttributeTargets.Field)]
public class MasterDataConvertFieldAttribute : Attribute
{
    private MethodInfo toSrc_;
	private MethodInfo toDst_;

	public MasterDataConvertFieldAttribute(Type toSrcType, string toSrcMethodName, Type toDstType, string toDstMethodName)
	{
        if (toSrcType == null) throw new System.ArgumentNullException("toSrcTypeがnull");
        if (toDstType == null) throw new System.ArgumentNullException("toDstTypeがnull");

        // Only public static methods are found. A missing one throws with the type and method name
        // in the message, so ToCell and ToValue always hold a resolved method.
        this.toSrc_ = toSrcType.GetMethod(toSrcMethodName, BindingFlags.Static | BindingFlags.Public);
        if (this.toSrc_ == null) throw new System.Exception(string.Format("{0}.{1}がみつかりません", toSrcType, toSrcMethodName));

		this.toDst_ = toDstType.GetMethod(toDstMethodName, BindingFlags.Static | BindingFlags.Public);
        if (this.toDst_ == null) throw new System.Exception(string.Format("{0}.{1}がみつかりません", toDstType, toDstMethodName));
	}

    /// <summary>
    /// Passes value as the only argument to the static toSrc method and returns its result
    /// unchanged. ToValue does the same with toDst.
    /// </summary>
    public object ToCell(object value)
    {
        return this.toSrc_.Invoke(null, new[] { value });
    }

    public object ToValue(object value)
    {
        return this.toDst_.Invoke(null, new[] { value });
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class MasterDataAssertCheckAttribute : Attribute
{
	private MethodInfo checkMethod_;

	public MasterDataAssertCheckAttribute(Type checkerClassType, string checkMethodName)
	{
		this.checkMethod_ = checkerClassType.GetMethod(checkMethodName, BindingFlags.Static | BindingFlags.Public);
	}

	/// <summary>
	/// The invoked method's result is unboxed to bool, so the check method must return bool.
	/// </summary>
	public bool Check(object value)
	{
		return (bool)this.checkMethod_.Invoke(null, new[] { value });
	}
}
