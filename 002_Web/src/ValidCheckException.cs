/*
 * Lets data checks raise ValidCheckException only in builds that define THROW_DATA_EXCEPTION; in
 * other builds THROW does nothing.
 */
using System;
using System.Diagnostics;

public class ValidCheckException : Exception
{
	private ValidCheckException(string message)
		: base(message)
	{
	}

	public static void THROW(string message)
	{
		THROW_EXCEPTION(message);
	}

	[Conditional("THROW_DATA_EXCEPTION")]
	private static void THROW_EXCEPTION(string message)
	{
		throw new ValidCheckException(message);
	}
}
