/*
 * Named int values: zero, minus one to minus three, and 32767 (short.MaxValue) less a fixed
 * offset, each CeilingMinusN being 32767 - N, e.g. CeilingMinus16 = 32751.
 */
namespace App.Serialization
{
	internal enum LimitCode
	{
		Zero = 0,
		NegativeThree = -3,
		NegativeTwo = -2,
		NegativeOne = -1,
		Ceiling = 32767,
		CeilingMinus1 = 32766,
		CeilingMinus2 = 32765,
		CeilingMinus3 = 32764,
		CeilingMinus7 = 32760,
		CeilingMinus8 = 32759,
		CeilingMinus9 = 32758,
		CeilingMinus10 = 32757,
		CeilingMinus11 = 32756,
		CeilingMinus14 = 32753,
		CeilingMinus15 = 32752,
		CeilingMinus16 = 32751
	}
}
