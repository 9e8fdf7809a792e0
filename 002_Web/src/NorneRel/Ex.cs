/*
 * Extension and helper classes for Unity code. TypeEx collects a type's serializable fields by
 * walking its base types. It also turns strings into enums, strings, primitives or comma-separated
 * arrays; Parse<T>, ParsePrimitive and TryParse all route through Parse(Type, string), which calls
 * itself for array elements. Array2String produces the comma-joined form that this parser splits.
 * The other classes hold small standalone helpers for swapping, chaining, sprite creation, event
 * listeners, screen size and vector math.
 */
using System.Linq;

public static class TypeEx
{
    static public bool IsString(this System.Type type)
    {
        return type == typeof(string);
    }

    /// <summary>
    /// Walks the type and each base type with DeclaredOnly, so every field comes once, from the
    /// class that declares it. Fields marked NonSerialized are skipped. Private fields are kept
    /// only with SerializeField, while public, protected and internal ones pass without it.
    /// </summary>
    static public System.Collections.Generic.IEnumerable<System.Reflection.FieldInfo> GetSerializeFields(this System.Type type)
    {
        var bindingFlags = System.Reflection.BindingFlags.Public |
                   System.Reflection.BindingFlags.NonPublic |
                   System.Reflection.BindingFlags.Instance |
                   System.Reflection.BindingFlags.DeclaredOnly;

        foreach(var it in type.GetTypeRecursive().SelectMany( x=> x.GetFields(bindingFlags)))
        {
            if (it.IsNotSerialized == true) { continue; }
            if (it.IsPrivate == true && it.IsDefined(typeof(UnityEngine.SerializeField), inherit: true) == false) { continue; }
            yield return it;

        }

    }

    /// <summary>
    /// Any exception from Parse gives false and default(T), including the wrapped FormatException
    /// raised when a primitive's Parse rejects text such as "abc" for int.
    /// </summary>
    static public bool TryParse<T>(string str, out T ret)
    {
        try
        {
            ret = (T)Parse(typeof(T), str);
            return true;
        }
        catch (System.Exception)
        {
            ret = default(T);
        }
        return false;
    }




    
    static public T Parse<T>(string str)
    {
        return (T)Parse(typeof(T), str);
    }

    static public T ParsePrimitive<T>(this string str)
    {
        return Parse<T>(str);
    }

    /// <summary>
    /// Handles, in order, enums by name or value, strings as given, primitives through their static
    /// Parse(string) called by reflection, and arrays. Any other type, such as decimal, which is
    /// not primitive, ends in ArgumentException.
    /// </summary>
    static public object Parse(System.Type type, string str)
    {
        if (type.IsEnum == true)
        {
            return System.Enum.Parse(type, str);
        }

        if (type == typeof(string))
        {
            return str;
        }

        if (type.IsPrimitive == true)
        {
            var method = type.GetMethod("Parse", new[] { typeof(string) });
            if (method != null)
            {
                return method.Invoke(null, new[] { str });
            }
        }

        if (type.IsArray == true)
        {
            var at = TypeExtend.GetArrayRankAndElement(type);
            // Null or empty text gives a zero-length array rather than one element parsed from an
            // empty string.
            if (str.IsNullOrEmpty())
            {
                return System.Array.CreateInstance(at.Second, 0);
            }

            // Text is split on commas and each piece is parsed recursively with at.Second as the
            // element type, so "1,2,3" for int[] yields three ints.
            var ssss = str.Split(new[] { ',' });

            var ary = System.Array.CreateInstance(at.Second, ssss.Length);
            foreach (var it in System.Linq.Enumerable.Range(0, ssss.Length))
            {
                ary.SetValue(Parse(at.Second, ssss[it]), it);
            }
            return ary;
        }
        throw new System.ArgumentException(string.Format("can not parse Type {0} / {1} ", type, str));
    }

    /// <summary>
    /// Yields the type itself first, then each BaseType until null, so a class ends with object.
    /// </summary>
    static public System.Collections.Generic.IEnumerable<System.Type> GetTypeRecursive(this System.Type self)
    {
        var it = self;
        while (it != null)
        {
            yield return it;
            it = it.BaseType;
        }
    }
    /// <summary>
    /// Joins the ToString of each element with the separator, so {1,2,3} gives "1,2,3", which with
    /// the default comma is the form Parse splits. A null array gives an empty string.
    /// </summary>
    static public string Array2String(this System.Array self, string spliter = ",")
    {
        if (self == null) { return string.Empty; }

        var str = new System.Text.StringBuilder();

        var index = 0;
        foreach( var it in self)
        {
            if (index > 0)
            {
                str.Append(spliter);
            }
            str.Append(it.ToString());
            index++;
        }
        return str.ToString();
    }
} public static class Std
{
    /// <summary>
    /// 値を入れ替える
    /// </summary>
    public static void Swap<T>(ref T a, ref T b)
    {
        var temp = a;
        a = b;
        b = temp;
    }

    /// <summary>
    /// メソッドチェインを強引にやる拡張
    /// ChainDoと最終的な値は一致するが用途が違うのでソースの表記だけでもわけておこう
    /// </summary>
    public static U Chain<T,U>(this T self, System.Func<T, U> func)
    {
        // Returns whatever func produces, so the chain can continue on a value of another type.
        return func(self);
    }

    /// <summary>
    /// メソッドチェインを強引にやる拡張
    /// </summary>
    public static T ChainDo<T>(this T self, System.Action<T> action)
    {
        // For a struct, the action receives a copy, so changes it makes are not in the returned
        // value.
        action(self);
        return self;
    }
} public static class Texture2DEx
{
    public static UnityEngine.Sprite CreateSprite(this UnityEngine.Texture2D self)
    {
        // Uses the whole texture with pivot zero, which is the bottom-left corner because
        // Sprite.Create takes a pivot normalised to the rect.
        return UnityEngine.Sprite.Create(self, new UnityEngine.Rect(0, 0, self.width, self.height), UnityEngine.Vector2.zero);
    }
    public static UnityEngine.Sprite CreateSprite(this UnityEngine.Texture2D self, UnityEngine.Vector2 pivot)
    {
        return UnityEngine.Sprite.Create(self, new UnityEngine.Rect(0, 0, self.width, self.height), pivot);
    }
    public static UnityEngine.Sprite CreateSprite(this UnityEngine.Texture2D self, UnityEngine.Rect rect, UnityEngine.Vector2 pivot,
        float pixelsPerUnit = 100, uint extrude = 0, UnityEngine.SpriteMeshType meshType = UnityEngine.SpriteMeshType.Tight)
    {
        return UnityEngine.Sprite.Create(self, rect, pivot, pixelsPerUnit, extrude, meshType, UnityEngine.Vector4.zero);
    }
    public static UnityEngine.Sprite CreateSprite(this UnityEngine.Texture2D self, UnityEngine.Rect rect, UnityEngine.Vector2 pivot,
        float pixelsPerUnit, uint extrude, UnityEngine.SpriteMeshType meshType, UnityEngine.Vector4 border)
    {
        return UnityEngine.Sprite.Create(self, rect, pivot, pixelsPerUnit, extrude, meshType, border);
    }

    public static UnityEngine.Vector2 GetSizeOrDefault(this UnityEngine.Texture2D self)
    {
        // A null texture gives (0,0) instead of throwing.
        return self == null ? UnityEngine.Vector2.zero : new UnityEngine.Vector2(self.width, self.height);
    }

} public static class UnityEventEx
{
    /// <summary>
    /// 登録済みのリスナを全部削除して新規でボタンを設定
    /// </summary>
    public static void ReplaceListener<T0>(this UnityEngine.Events.UnityEvent<T0> self, UnityEngine.Events.UnityAction<T0> call)
    {
        // RemoveAllListeners drops only listeners added from code, so ones set up in the inspector
        // still fire alongside call.
        self.RemoveAllListeners();
        self.AddListener(call);
    }
} namespace NorneRel
{
    /// <summary>
    /// スクリーン周りのやつ集
    /// </summary>
    public static class ScreenEx
    {
        public static UnityEngine.Vector2 Size
        {
            get { return new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height); }
        }

        public static UnityEngine.Vector2 HalfSize
        {
            // A 1920 by 1080 screen gives (960, 540).
            get { return new UnityEngine.Vector2(UnityEngine.Screen.width, UnityEngine.Screen.height) / 2; }
        }
       
    }
}


namespace NorneRel
{
    /// <summary>
    /// Vector2の拡張
    /// </summary>
    public static class Vector2Ex
    {
        public static UnityEngine.Vector2 Abs(this UnityEngine.Vector2 self)
        {
            return new UnityEngine.Vector2(UnityEngine.Mathf.Abs(self.x), UnityEngine.Mathf.Abs(self.y));
        }

        public static UnityEngine.Vector2 Clamp(this UnityEngine.Vector2 x, float min, float max)
        {
            // The same bounds apply to both components: (5, -3) clamped to 0..1 gives (1, 0).
            return new UnityEngine.Vector2(UnityEngine.Mathf.Clamp(x.x, min, max), UnityEngine.Mathf.Clamp(x.y, min, max));
        }

        public static UnityEngine.Vector2 Clamp(this UnityEngine.Vector2 x, UnityEngine.Vector2 min, UnityEngine.Vector2 max)
        {
            return new UnityEngine.Vector2(UnityEngine.Mathf.Clamp(x.x, min.x, max.x), UnityEngine.Mathf.Clamp(x.y, min.y, max.y));
        }

        public static float Angle360(UnityEngine.Vector2 from , UnityEngine.Vector2 to)
        {
            // Vector2.Angle is unsigned, 0 to 180, and the cross product's sign adds direction.
            // From (1,0) to (0,1) gives 90 and to (0,-1) gives -90; Mathf.Sign of a zero cross is
            // 1, so opposite vectors give 180.
            return UnityEngine.Vector2.Angle (from, to) * UnityEngine.Mathf.Sign (Cross (from, to));
        }

        public static float Cross(UnityEngine.Vector2 a, UnityEngine.Vector2 b)
        {
            // The z part of the 3D cross product, positive when b lies counterclockwise of a.
            return a.x * b.y - a.y * b.x;
        }
        
    }
}

namespace NorneRel
{
    /// <summary>
    /// Vector3の拡張
    /// </summary>
    public static class Vector3Ex
    {
        public static UnityEngine.Vector3 Abs(this UnityEngine.Vector3 self)
        {
            return new UnityEngine.Vector3(UnityEngine.Mathf.Abs(self.x), UnityEngine.Mathf.Abs(self.y), UnityEngine.Mathf.Abs(self.z));
        }

        public static UnityEngine.Vector3 Clamp(this UnityEngine.Vector3 x, float min, float max)
        {
            return new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(x.x, min, max), UnityEngine.Mathf.Clamp(x.y, min, max), UnityEngine.Mathf.Clamp(x.z, min, max));
        }

        public static UnityEngine.Vector3 Clamp(UnityEngine.Vector3 x, UnityEngine.Vector3 min, UnityEngine.Vector3 max)
        {
            return new UnityEngine.Vector3(UnityEngine.Mathf.Clamp(x.x, min.x, max.x), UnityEngine.Mathf.Clamp(x.y, min.y, max.y), UnityEngine.Mathf.Clamp(x.z, min.z, max.z));
        }
        
    }
}
