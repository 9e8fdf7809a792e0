/*
 * Five transform choices, OnlyPosition as 0 through All as 4, numbered by declaration order.
 */
using PelnoTia;

namespace AlneTec
{
	public enum OnSerializeTransform
	{
		OnlyPosition,
		OnlyRotation,
		OnlyScale,
		PositionAndRotation,
		All
	}
}
