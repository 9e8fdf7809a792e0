/*
 * Helpers around Unity's Application: stack-trace modes can be set for every LogType at once, set
 * from a table, or read back into a table that the table setter can later restore; a platform
 * label is computed once when the class loads.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace NorneRel
{
    public static class ApplicationEx
    {
		/// <summary>
		/// シンプルなプラットフォーム
		/// </summary>
        public static readonly string simplePlatform_ = RuntimePlatform2SimplePlatform(Application.platform);

		/// <summary>
		/// 全型ログのStackTraceを設定
		/// </summary>
		public static void SetAllStackTraceLogType(StackTraceLogType type)
		{
			// Enumerates every LogType value through EnumEx and applies the same mode to each.
			foreach (var lt in EnumEx.GetValues<LogType>())
			{
				Application.SetStackTraceLogType(lt, type);
			}
		}

		/// <summary>
		/// テーブルに従ってログのStackTraceを設定
		/// </summary>
		public static void SetStackTraceLogType(Dictionary<LogType, StackTraceLogType> table)
		{
			foreach (var kv in table)
			{
				Application.SetStackTraceLogType(kv.Key, kv.Value);
			}
		}

		/// <summary>
		/// 全型ログのStackTraceを取得
		/// </summary>
		public static Dictionary<LogType, StackTraceLogType> GetAllStackTraceLogType()
		{
			// Reads each LogType's current setting, giving a snapshot to pass back to
			// SetStackTraceLogType.
			return EnumEx.GetValues<LogType>().ToDictionary(x => x, Application.GetStackTraceLogType);
		}
		
		/// <summary>
		/// バックグランドでも終了
		/// </summary>
		public static void CompletelyQuit()
		{
			Application.Quit();
		}

        /// <summary>
        /// Only Android and iPhone players get their own labels; every other platform, editors
        /// included, maps to "PC".
        /// </summary>
        private static string RuntimePlatform2SimplePlatform(RuntimePlatform self)
        {
            switch (self)
            {
            case RuntimePlatform.Android:
                return "Android";

            case RuntimePlatform.IPhonePlayer:
                return "iOS";

            default:
                return "PC";
            }
        }
    }
}
