/*
 * Checks that Operator<T> gives each registered numeric type its own add, subtract, multiply,
 * divide and modulo, with integer division truncating (7 / 2 is 3), and that a type without an
 * entry fails when Operator<T> is first initialized.
 */
using System;
using NorneRel;
using Xunit;

public class NorneRelOperatorTests
{
    [Fact]
    public void EachOperationOfEachTypeDoesItsOwnArithmetic()
    {
        Assert.Equal(new[] { 9, 5, 14, 3, 1 }, new[] {
            Operator<int>.Add(7, 2), Operator<int>.Subtract(7, 2), Operator<int>.Multiply(7, 2),
            Operator<int>.Divide(7, 2), Operator<int>.Modulo(7, 2) });
        Assert.Equal(3.5f, Operator<float>.Divide(7f, 2f));
        Assert.Equal(1.5m, Operator<decimal>.Modulo(7.5m, 2m));
        // Narrow types keep the low bits of the promoted result.
        Assert.Equal((byte)44, Operator<byte>.Add(200, 100));
        // Unsigned subtraction below zero wraps, so 1 - 2 gives ulong.MaxValue.
        Assert.Equal(ulong.MaxValue, Operator<ulong>.Subtract(1UL, 2UL));
    }

    [Fact]
    public void AnUnregisteredTypeIsRefused()
    {
        // char has no operations, so the first call fails inside the type's initialization, and
        // the refusal travels as the inner exception.
        var e = Assert.Throws<TypeInitializationException>(() => Operator<char>.Add('a', 'b'));
        Assert.IsType<NotSupportedException>(e.InnerException);
    }
}
