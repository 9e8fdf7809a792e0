/*
 * Four view synchronization modes numbered 0 to 3; Off is 0, the default value.
 */
using PelnoTia;

namespace AlneTec
{
	public enum ViewSynchronization
	{
		Off,
		ReliableDeltaCompressed,
		Unreliable,
		UnreliableOnChange
	}
}
