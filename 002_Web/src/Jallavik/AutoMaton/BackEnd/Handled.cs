/*
 * Bit flags for an event-handling outcome; values combine with bitwise OR, and False is zero.
 */
using System;

namespace Jallavik.AutoMaton.BackEnd
{
	[Flags]
	enum Handled
	{
		False        = 0,
		Success      = 0b00000001,
		GuardReject  = 0b00000010,
		Deferred     = 0b00000100,
	}
}
