/*
 * Declares local save and load entry points for plain, raw and password-protected files, plus a
 * password history. Every method is Conditional on the debug symbol, so the compiler drops each
 * call when that symbol is undefined. Loads return through ref because a Conditional method must
 * return void.
 */
using UnityEngine;
using System.Diagnostics;

public static class DebugSaveLoadUtility
{
	/// <summary>
	/// When the call is compiled out, ret keeps the caller's value, so callers should give it a
	/// usable default first.
	/// </summary>
	[Conditional(DebugPage.macroName_)]
	public static void LOAD_BY_LOCAL_IMMEDIATELY<T>(ref T ret)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void LOAD_BY_LOCAL_IMMEDIATELY<T>(string filePath, ref T ret)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void LOAD_BY_RAW_LOCAL_IMMEDIATELY<T>(string filePath, ref T ret)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void LOAD_BY_CRYPT_LOCAL_IMMEDIATELY<T>(string filePath, string password, ref T ret)
	{
	}

	/// <summary>
	/// Public overload that takes both a file path and a password.
	/// </summary>
	[Conditional(DebugPage.macroName_)]
	public static void LOAD_BY_LOCAL_IMMEDIATELY<T>(string filePath, string password, ref T ret)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void SAVE_BY_LOCAL_IMMEDIATELY<T>(T data)
	{
	}

	[Conditional(DebugPage.macroName_)]
	public static void SAVE_BY_LOCAL_IMMEDIATELY<T>(string filePath, T data)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void SAVE_BY_RAW_LOCAL_IMMEDIATELY<T>(string filePath, T data)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void SAVE_BY_CRYPT_LOCAL_IMMEDIATELY<T>(string filePath, string password, T data)
	{
	}

	/// <summary>
	/// Takes a file path and the password to record for it.
	/// </summary>
	[Conditional(DebugPage.macroName_)]
	public static void ADD_PASSWORD_HISTORY(string filePath, string password)
	{
	}

	[Conditional(DebugPage.macroName_)]
	static void LOAD_PASSWORD_HISTORY()
	{
	}
}
