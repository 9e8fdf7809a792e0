/*
 * Builds typed two-operand arithmetic delegates for the built-in numeric types. A static table
 * maps each supported element type to a nested helper class. MakeBinaryExpression looks the type
 * up, finds that class's public static Make by reflection, and invokes it with the requested
 * operation. Each helper's Make switches on the operation and returns a method group for one of
 * five static methods that apply the type's own operator. The table is filled once by the static
 * constructor before any lookup can run.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NorneRel
{
    public static class ExpressionFactory
    {
        /// <summary>
        /// Returns a delegate for the operation on T, or throws NotSupportedException when T is not
        /// a table key, including nullable forms such as int?. An operation value outside the five
        /// handled cases makes Make return null, so the result is then null rather than an
        /// exception. Reflection runs on every call; Operator&lt;T&gt; stores the results in static
        /// fields, so there it happens once per T.
        /// </summary>
        public static Func<T, T, T> MakeBinaryExpression<T>(BinaryExpressionType type)
        {
            Func<T, T, T> ret = null;
            Type part;
            if (type2Arithmetic_.TryGetValue(typeof(T), out part))
            {
                // GetMethod with only a name finds public members, which is why each helper's Make
                // is public even though the nested helper classes are private. Invoke gets null as
                // its target because Make is static.
                var method = part.GetMethod("Make");
                // The cast holds only because each key is paired with the helper whose Make
                // returns a Func of that same type; a mismatched pair in the table would throw
                // InvalidCastException here.
                ret = (Func<T, T, T>)method.Invoke(null, new object[] { type });
            }
            else
            {
                throw new NotSupportedException($"{typeof(T).Name}はサポートされていません");
            }

            return ret;
        }

        /// <summary>
        /// Key is the element type and value is the nested helper class holding Make. This
        /// initializer runs before the static constructor body, so the dictionary exists when
        /// registration starts.
        /// </summary>
        private static Dictionary<Type, Type> type2Arithmetic_ = new Dictionary<Type, Type>();

        /// <summary>
        /// Runs once, before the first use of any ExpressionFactory member. Registering a type
        /// twice makes Add throw ArgumentException, which would surface as
        /// TypeInitializationException and disable the whole factory. A new type needs both an
        /// entry here and a helper with a public static Make.
        /// </summary>
        static ExpressionFactory()
        {
            //サポートタイプの登録
            type2Arithmetic_.Add(typeof(Byte), typeof(Arithmetic_byte));
            type2Arithmetic_.Add(typeof(SByte), typeof(Arithmetic_sbyte));
            type2Arithmetic_.Add(typeof(Decimal), typeof(Arithmetic_decimal));
            type2Arithmetic_.Add(typeof(Double), typeof(Arithmetic_double));
            type2Arithmetic_.Add(typeof(float), typeof(Arithmetic_float));
            type2Arithmetic_.Add(typeof(Int32), typeof(Arithmetic_int));
            type2Arithmetic_.Add(typeof(UInt32), typeof(Arithmetic_uint));
            type2Arithmetic_.Add(typeof(Int64), typeof(Arithmetic_long));
            type2Arithmetic_.Add(typeof(UInt64), typeof(Arithmetic_ulong));
            type2Arithmetic_.Add(typeof(Int16), typeof(Arithmetic_short));
            type2Arithmetic_.Add(typeof(UInt16), typeof(Arithmetic_ushort));
        }

        /// <summary>
        /// C# promotes byte operands to int, so each result is cast back and keeps only the low 8
        /// bits in the default unchecked context: Add(200, 100) is 300, stored as 44, and
        /// Subtract(1, 2) gives 255.
        /// </summary>
        static class Arithmetic_byte
        {
            /// <summary>
            /// There is no default branch, so an operation outside the five cases leaves ret null;
            /// every helper's Make below behaves the same way.
            /// </summary>
            public static Func<byte, byte, byte> Make(BinaryExpressionType type)
            {
                Func<byte, byte, byte> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static byte Add(byte left, byte right)
            {
                return (byte)(left + right);
            }

            static byte Subtract(byte left, byte right)
            {
                return (byte)(left - right);
            }

            static byte Multiply(byte left, byte right)
            {
                // 16 * 16 is 256 as int and wraps to 0 after the cast.
                return (byte)(left * right);
            }

            static byte Divide(byte left, byte right)
            {
                // The division runs on int, so a zero divisor throws DivideByZeroException;
                // Divide(7, 2) truncates to 3.
                return (byte)(left / right);
            }

            static byte Modulo(byte left, byte right)
            {
                // A zero divisor throws DivideByZeroException here as well.
                return (byte)(left % right);
            }
        }

        /// <summary>
        /// Uses the same promote-and-cast scheme as the byte helper, over the range -128 to 127.
        /// </summary>
        static class Arithmetic_sbyte
        {
            public static Func<sbyte, sbyte, sbyte> Make(BinaryExpressionType type)
            {
                Func<sbyte, sbyte, sbyte> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static sbyte Add(sbyte left, sbyte right)
            {
                // Add(100, 100) is 200 as int and becomes -56 after the cast.
                return (sbyte)(left + right);
            }

            static sbyte Subtract(sbyte left, sbyte right)
            {
                return (sbyte)(left - right);
            }

            static sbyte Multiply(sbyte left, sbyte right)
            {
                return (sbyte)(left * right);
            }

            static sbyte Divide(sbyte left, sbyte right)
            {
                // Divide(-128, -1) is 128 as int, which does not fit, so the cast yields -128; a
                // zero divisor throws DivideByZeroException.
                return (sbyte)(left / right);
            }

            static sbyte Modulo(sbyte left, sbyte right)
            {
                // The sign follows the left operand: Modulo(-7, 3) is -1.
                return (sbyte)(left % right);
            }
        }

        /// <summary>
        /// Decimal needs no casts. Its operators throw OverflowException when a result exceeds the
        /// type's range, whatever the checked context, and dividing or taking the modulo by zero
        /// throws DivideByZeroException.
        /// </summary>
        static class Arithmetic_decimal
        {
            public static Func<decimal, decimal, decimal> Make(BinaryExpressionType type)
            {
                Func<decimal, decimal, decimal> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static decimal Add(decimal left, decimal right)
            {
                return (left + right);
            }

            static decimal Subtract(decimal left, decimal right)
            {
                return (left - right);
            }

            static decimal Multiply(decimal left, decimal right)
            {
                return (left * right);
            }

            static decimal Divide(decimal left, decimal right)
            {
                // Division keeps the fraction: Divide(1, 4) is 0.25, unlike the integer helpers.
                return (left / right);
            }

            static decimal Modulo(decimal left, decimal right)
            {
                return (left % right);
            }
        }

        /// <summary>
        /// Floating-point results never throw: overflow gives infinity and undefined operations
        /// give NaN.
        /// </summary>
        static class Arithmetic_double
        {
            public static Func<double, double, double> Make(BinaryExpressionType type)
            {
                Func<double, double, double> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static double Add(double left, double right)
            {
                return (left + right);
            }

            static double Subtract(double left, double right)
            {
                return (left - right);
            }

            static double Multiply(double left, double right)
            {
                return (left * right);
            }

            static double Divide(double left, double right)
            {
                // Divide(1, 0) is positive infinity and Divide(0, 0) is NaN.
                return (left / right);
            }

            static double Modulo(double left, double right)
            {
                // Modulo(5.5, 2) is 1.5; the sign follows the left operand, and a zero divisor
                // yields NaN.
                return (left % right);
            }
        }

        /// <summary>
        /// Behaves like the double helper at single precision: no exceptions, with infinities and
        /// NaN for out-of-range or undefined results.
        /// </summary>
        static class Arithmetic_float
        {
            public static Func<float, float, float> Make(BinaryExpressionType type)
            {
                Func<float, float, float> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static float Add(float left, float right)
            {
                return (left + right);
            }

            static float Subtract(float left, float right)
            {
                return (left - right);
            }

            static float Multiply(float left, float right)
            {
                return (left * right);
            }

            static float Divide(float left, float right)
            {
                // Divide(1f, 3f) rounds to the nearest float, about 0.33333334.
                return (left / right);
            }

            static float Modulo(float left, float right)
            {
                return (left % right);
            }
        }

        /// <summary>
        /// The int and wider integer helpers need no casts, since their operators already return
        /// the operand type; overflow wraps silently in the default unchecked context.
        /// </summary>
        static class Arithmetic_int
        {
            public static Func<int, int, int> Make(BinaryExpressionType type)
            {
                Func<int, int, int> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static int Add(int left, int right)
            {
                // int.MaxValue + 1 wraps to int.MinValue.
                return (left + right);
            }

            static int Subtract(int left, int right)
            {
                return (left - right);
            }

            static int Multiply(int left, int right)
            {
                return (left * right);
            }

            static int Divide(int left, int right)
            {
                // Truncates toward zero: Divide(-7, 2) is -3; a zero divisor throws
                // DivideByZeroException.
                return (left / right);
            }

            static int Modulo(int left, int right)
            {
                // Modulo(-7, 3) is -1, and a zero divisor throws DivideByZeroException.
                return (left % right);
            }
        }

        /// <summary>
        /// Unsigned 32-bit results wrap modulo 2^32 when unchecked.
        /// </summary>
        static class Arithmetic_uint
        {
            public static Func<uint, uint, uint> Make(BinaryExpressionType type)
            {
                Func<uint, uint, uint> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static uint Add(uint left, uint right)
            {
                return (left + right);
            }

            static uint Subtract(uint left, uint right)
            {
                // Subtract(3, 5) wraps to 4294967294 rather than going negative.
                return (left - right);
            }

            static uint Multiply(uint left, uint right)
            {
                // Multiply(65536, 65536) is 2^32, which wraps to 0.
                return (left * right);
            }

            static uint Divide(uint left, uint right)
            {
                return (left / right);
            }

            static uint Modulo(uint left, uint right)
            {
                return (left % right);
            }
        }

        /// <summary>
        /// Works like the int helper, over 64 bits.
        /// </summary>
        static class Arithmetic_long
        {
            public static Func<long, long, long> Make(BinaryExpressionType type)
            {
                Func<long, long, long> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static long Add(long left, long right)
            {
                // long.MaxValue + 1 wraps to long.MinValue.
                return (left + right);
            }

            static long Subtract(long left, long right)
            {
                return (left - right);
            }

            static long Multiply(long left, long right)
            {
                return (left * right);
            }

            static long Divide(long left, long right)
            {
                // Divide(-7, 2) truncates to -3; a zero divisor throws DivideByZeroException.
                return (left / right);
            }

            static long Modulo(long left, long right)
            {
                return (left % right);
            }
        }

        /// <summary>
        /// Unsigned 64-bit operands need no promotion or cast.
        /// </summary>
        static class Arithmetic_ulong
        {
            public static Func<ulong, ulong, ulong> Make(BinaryExpressionType type)
            {
                Func<ulong, ulong, ulong> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static ulong Add(ulong left, ulong right)
            {
                return (left + right);
            }

            static ulong Subtract(ulong left, ulong right)
            {
                // Subtract(0, 1) wraps to 18446744073709551615, the type's maximum.
                return (left - right);
            }

            static ulong Multiply(ulong left, ulong right)
            {
                return (left * right);
            }

            static ulong Divide(ulong left, ulong right)
            {
                // Divide(7, 2) is 3; a zero divisor throws DivideByZeroException.
                return (left / right);
            }

            static ulong Modulo(ulong left, ulong right)
            {
                return (left % right);
            }
        }

        /// <summary>
        /// Promotes operands to int and casts back like the byte helper, keeping the low 16 bits as
        /// a signed value.
        /// </summary>
        static class Arithmetic_short
        {
            public static Func<short, short, short> Make(BinaryExpressionType type)
            {
                Func<short, short, short> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static short Add(short left, short right)
            {
                // Add(30000, 10000) is 40000 as int, which casts to -25536.
                return (short)(left + right);
            }

            static short Subtract(short left, short right)
            {
                return (short)(left - right);
            }

            static short Multiply(short left, short right)
            {
                return (short)(left * right);
            }

            static short Divide(short left, short right)
            {
                // Divide(short.MinValue, -1) gives 32768 as int, which casts back to -32768.
                return (short)(left / right);
            }

            static short Modulo(short left, short right)
            {
                // The sign follows the left operand: Modulo(-7, 3) is -1.
                return (short)(left % right);
            }
        }

        /// <summary>
        /// Promotes operands to int and casts back, keeping the low 16 bits as a value from 0 to
        /// 65535.
        /// </summary>
        static class Arithmetic_ushort
        {
            public static Func<ushort, ushort, ushort> Make(BinaryExpressionType type)
            {
                Func<ushort, ushort, ushort> ret = null;

                switch (type)
                {
                    case BinaryExpressionType.Add: ret = Add; break;
                    case BinaryExpressionType.Subtract: ret = Subtract; break;
                    case BinaryExpressionType.Multiply: ret = Multiply; break;
                    case BinaryExpressionType.Divide: ret = Divide; break;
                    case BinaryExpressionType.Modulo: ret = Modulo; break;
                }

                return ret;
            }

            static ushort Add(ushort left, ushort right)
            {
                return (ushort)(left + right);
            }

            static ushort Subtract(ushort left, ushort right)
            {
                // Subtract(2, 3) is -1 as int and casts to 65535.
                return (ushort)(left - right);
            }

            static ushort Multiply(ushort left, ushort right)
            {
                // Multiply(256, 256) is 65536 as int and casts to 0.
                return (ushort)(left * right);
            }

            static ushort Divide(ushort left, ushort right)
            {
                // Divide(9, 4) is 2; a zero divisor throws DivideByZeroException.
                return (ushort)(left / right);
            }

            static ushort Modulo(ushort left, ushort right)
            {
                return (ushort)(left % right);
            }
        }
    }
}
