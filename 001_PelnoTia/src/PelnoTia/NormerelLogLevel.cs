/*
 * Three log levels numbered 0 to 2 by position; ErrorsOnly is 0, the default.
 */
using PelnoTia.Definitions;

namespace PelnoTia
{
	public enum NormerelLogLevel
	{
		ErrorsOnly,
		Informational,
		Full
	}
}
