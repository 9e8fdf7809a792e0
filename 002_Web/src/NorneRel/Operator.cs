/*
 * Holds the five arithmetic delegates for T as static fields, built by ExpressionFactory when
 * Operator<T> is first touched. An unsupported T throws there, which surfaces as
 * TypeInitializationException on every access.
 */
using System;
namespace NorneRel
{
    public static class Operator<T>
    {
        public static readonly Func<T, T, T> Add = ExpressionFactory.MakeBinaryExpression<T>(BinaryExpressionType.Add);
        public static readonly Func<T, T, T> Subtract = ExpressionFactory.MakeBinaryExpression<T>(BinaryExpressionType.Subtract);
        public static readonly Func<T, T, T> Multiply = ExpressionFactory.MakeBinaryExpression<T>(BinaryExpressionType.Multiply);
        public static readonly Func<T, T, T> Divide = ExpressionFactory.MakeBinaryExpression<T>(BinaryExpressionType.Divide);
        public static readonly Func<T, T, T> Modulo = ExpressionFactory.MakeBinaryExpression<T>(BinaryExpressionType.Modulo);
    }
}
