using System;
using System.Linq.Expressions;

/// <summary>
/// Member names read from expressions, so a rename stays checked by the compiler.
/// </summary>
public static class StaticReflection
{
    /// <summary>
    /// The name of the method called or member read in the expression, e.g. s => s.Recv(a) gives "Recv".
    /// </summary>
    public static string GetMemberName<T>(T instance, Expression<Action<T>> expression)
    {
        var call = expression.Body as MethodCallExpression;
        if (call != null) return call.Method.Name;
        return ((MemberExpression)expression.Body).Member.Name;
    }
}
