/*
 * Captures Unity log messages and debug-build RPC payload sizes into in-memory buffers, then
 * appends them once per frame to files under the Log/Current folder in the app's persistent data
 * path. Setting EnablePutLog to true subscribes LogCallback to Application.logMessageReceived and
 * lets Update start flushing. Setting it to false unsubscribes again, and OnFinalize does this on
 * teardown. The Current folder must exist before the first flush, for example via
 * CreateCurrentDirectory, because File.AppendAllText does not create folders. The static RPCLog
 * overloads estimate a payload size with CalcRPCMessageSize and pass it to the singleton instance.
 */
using PelnoTia;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// デバッグログ保存
/// </summary>
public class DebugLogExport : SingletonBehaviour<DebugLogExport>
{
	[Serializable]
	public class Header
	{
		/// <summary>
		/// When the platform hides the device name, the key falls back to model and unique id
		/// joined by a hyphen; e.g. name "&lt;unknown&gt;", model "M1" and id "abc" give "M1-abc",
		/// while any other name is used as it is.
		/// </summary>
		public string DeviceKey { get { return (deviceName_ == SystemInfo.unsupportedIdentifier || deviceName_ == "<unknown>") ? string.Format("{0}-{1}", deviceModel_, deviceUniqueId_) : deviceName_; } }

		public int svnRevision_;
		public string dateToStr_;
		public Platform platform_;
		public string deviceModel_;
		public string deviceUniqueId_;
		public string deviceName_;
		public string userId_;
	}

	public enum Platform
	{
		Unknown = -1,
		Android,
		IPhone,
		Windows,
		OSX,
	}

	private const string HeaderFileName = "header.json";
	private const string BodyFileName = "body.log";
	private const string MunFileName = "mun.log";

	private bool putlog_;
	private StringBuilder stackBodyBuilder_ = new StringBuilder();
	private StringBuilder stackMunBuilder_ = new StringBuilder();

	/// <summary>
	/// Log lives under Application.persistentDataPath, and the Current and Unsent folders below are
	/// subfolders of it.
	/// </summary>
	public static string GetLogDirectory() { return Path.Combine(Application.persistentDataPath, "Log"); }
	/// <summary>
	/// Directory.CreateDirectory also builds any missing parent folders, so each Create helper
	/// works even when the Log folder does not exist yet.
	/// </summary>
	public static string CreateLogDirectory()
	{
		var path = GetLogDirectory();
		if (false == Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}

	public static string GetCurrentDirectory() { return Path.Combine(GetLogDirectory(), "Current"); }
	public static string CreateCurrentDirectory()
	{
		var path = GetCurrentDirectory();
		if (false == Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
	/// <summary>
	/// Only builds the path; the folder itself is created by CreateCurrentDirectory.
	/// </summary>
	public static string CurrentCombine(string filename)
	{
		return Path.Combine(GetCurrentDirectory(), filename);
	}

	public static string GetUnsentDirectory() { return Path.Combine(GetLogDirectory(), "Unsent"); }
	public static string CreateUnsentDirectory()
	{
		var path = GetUnsentDirectory();
		if (false == Directory.Exists(path))
		{
			Directory.CreateDirectory(path);
		}
		return path;
	}
	public static string UnsentCombine(string dirname)
	{
		return Path.Combine(GetUnsentDirectory(), dirname);
	}

	public bool EnablePutLog
	{
		get { return putlog_; }
		// The change check keeps repeated assignments of true from subscribing LogCallback twice,
		// which would buffer every message twice.
		set
		{
			if (value != putlog_)
			{
				putlog_ = value;
				if (putlog_)
				{
					// Full stack traces are requested for errors and exceptions so that
					// LogCallback receives them; these settings are not reset when logging is
					// turned off.
					Application.SetStackTraceLogType(LogType.Error, StackTraceLogType.Full);
					Application.SetStackTraceLogType(LogType.Exception, StackTraceLogType.Full);
					Application.logMessageReceived += LogCallback;
				}
				else
				{
					Application.logMessageReceived -= LogCallback;
				}
			}
		}
	}

	protected override void OnAwake()
	{
	}
	protected override void OnFinalize()
	{
		// Unsubscribes so that the static logMessageReceived event no longer holds this instance's
		// callback after teardown.
		EnablePutLog = false;
	}

	private void LogCallback(string logString, string stackTrace, LogType type)
	{
		// While the component is disabled, messages are dropped rather than buffered, and Update
		// does not run to flush either.
		if (enabled)
		{
			switch (type)
			{
				// Only errors and exceptions carry their stack trace into body.log; every other
				// type records just the time and the message.
				case LogType.Error:
				case LogType.Exception:
					stackBodyBuilder_.AppendFormat("{0} : {1}\n{2}\n", DateTime.Now.ToString(), logString, stackTrace);
					break;
				default:
					stackBodyBuilder_.AppendFormat("{0} : {1}\n", DateTime.Now.ToString(), logString);
					break;
			}
		}
	}

	private void RPCLog(RpcTargets targets, int bufferSize)
	{
		if (enabled && putlog_)
		{
			// Each record is a JSON object followed by a comma, so mun.log is a comma-separated
			// run of objects rather than one JSON document; the timestamp comes from
			// DateTime.ToBinary and can be read back with DateTime.FromBinary.
			stackMunBuilder_.AppendFormat("{0},", JsonUtility.ToJson(new RpcLog { timestamp_ = DateTime.Now.ToBinary(), targets_ = targets, bufferSize_ = bufferSize }));
		}
	}

	/// <summary>
	/// Because of the Conditional attribute, calls to this method and the evaluation of their
	/// arguments are removed from callers compiled without TL_DEBUG.
	/// </summary>
	[Conditional("TL_DEBUG")]
	public static void RPCLog(MonobitPlayer targetPlayer, params object[] parameters)
	{
		// targetPlayer is not recorded; only the Player target kind and the payload size are
		// logged.
		SingletonBehaviour<DebugLogExport>.Instance.RPCLog(RpcTargets.Player, CalcRPCMessageSize(parameters));
	}

	[Conditional("TL_DEBUG")]
	public static void RPCLog(MonobitTargets monobitTargets, params object[] parameters)
	{
		var targets = RpcTargets.All;
		switch (monobitTargets)
		{
			case MonobitTargets.All:		targets = RpcTargets.All;		break;
			case MonobitTargets.Others:		targets = RpcTargets.Others;	break;
			case MonobitTargets.Player:		targets = RpcTargets.Player;	break;
			// Any MonobitTargets value not listed above is recorded as All.
			default:						targets = RpcTargets.All;		break;
		}
		SingletonBehaviour<DebugLogExport>.Instance.RPCLog(targets, CalcRPCMessageSize(parameters));
	}

	/// <summary>
	/// Each element must be non-null, since GetType is called on it. A string adds its UTF-8 byte
	/// count, e.g. "abc" adds 3. An array of a fixed-size element type adds element size times
	/// length, e.g. int[4] adds 16. Hashtable and Dictionary entries add the fixed sizes of their
	/// key and value types, with 0 for types such as string.
	/// </summary>
	public static int CalcRPCMessageSize(params object[] parameters)
	{
		int length = parameters.Length;
		int size = 0;
		for (int i = 0; i < length; ++i)
		{
			var parameter = parameters[i];

			var type = parameter.GetType();
			var unitSize = GetUnitTypeSize(type);
			if (unitSize == 0)
			{
				if (type == typeof(string))
				{
					size += Encoding.UTF8.GetByteCount((string)parameter);
					continue;
				}
				if (type == typeof(object))
				{
					continue;
				}
				// Arrays whose element type has no fixed size, such as string[], fall through to
				// the checks below and add nothing.
				if (type.IsArray)
				{
					var array = (Array)parameter;
					var extype = type.GetElementType();
					var exts = GetUnitTypeSize(extype);
					if (exts != 0)
					{
						size += exts * array.Length;
						continue;
					}
				}
				if (type == typeof(Hashtable))
				{
					var hashtable = (Hashtable)parameter;
					foreach (DictionaryEntry entry in hashtable)
					{
						size += GetUnitTypeSize(entry.Key.GetType());
						// Entry values must be non-null, since GetType is called on them.
						size += GetUnitTypeSize(entry.Value.GetType());
					}
					continue;
				}
				if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
				{
					var dictionary = (System.Collections.IDictionary)parameter;
					foreach (DictionaryEntry entry in dictionary)
					{
						size += GetUnitTypeSize(entry.Key.GetType());
						size += GetUnitTypeSize(entry.Value.GetType());
					}
					continue;
				}
			}
		}
		return size;
	}

	/// <summary>
	/// Returns 0 for any type not listed, and the caller uses that 0 to choose its string, array
	/// and collection branches. Marshal.SizeOf gives marshalled sizes, so bool counts as 4 bytes.
	/// </summary>
	private static int GetUnitTypeSize(Type type)
	{
		int size = 0;
		if (type == typeof(bool) ||
			type == typeof(byte) ||
			type == typeof(sbyte) ||
			type == typeof(short) ||
			type == typeof(ushort) ||
			type == typeof(int) ||
			type == typeof(uint) ||
			type == typeof(long) ||
			type == typeof(ulong) ||
			type == typeof(float) ||
			type == typeof(double))
		{
			size = Marshal.SizeOf(type);
		}
		else if (type == typeof(Vector2))
		{
			size = sizeof(float) * 2;
		}
		else if (type == typeof(Vector3))
		{
			size = sizeof(float) * 3;
		}
		else if (type == typeof(Vector4))
		{
			size = sizeof(float) * 4;
		}
		else if (type == typeof(Quaternion))
		{
			size = sizeof(float) * 4;
		}

		return size;
	}

	private void Update()
	{
		if (putlog_)
		{
			// Buffers are written and cleared once per frame, so no file I/O happens inside each
			// log callback; while logging is off, any leftover text stays in the buffers.
			if (0 < stackBodyBuilder_.Length)
			{
				File.AppendAllText(CurrentCombine(BodyFileName), stackBodyBuilder_.ToString());
				stackBodyBuilder_.Length = 0;
			}
			if (0 < stackMunBuilder_.Length)
			{
				File.AppendAllText(CurrentCombine(MunFileName), stackMunBuilder_.ToString());
				stackMunBuilder_.Length = 0;
			}
		}
	}
}
