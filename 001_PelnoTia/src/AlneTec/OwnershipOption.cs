/*
 * Three ownership options numbered by position: Fixed 0, Takeover 1, Request 2.
 */
using PelnoTia;

namespace AlneTec
{
	public enum OwnershipOption
	{
		Fixed,
		Takeover,
		Request
	}
}
