/*
 * Two stream modes, Off as 0 and DeltaCompressed as 1, numbered by declaration order.
 */
using PelnoTia;

namespace AlneTec
{
	public enum CompressedStream
	{
		Off,
		DeltaCompressed
	}
}
