/*
 * Three rigid body choices numbered 0 to 2 by position, with All as 2.
 */
using PelnoTia;

namespace AlneTec
{
	public enum OnSerializeRigidBody
	{
		OnlyVelocity,
		OnlyAngularVelocity,
		All
	}
}
