namespace Web
{
	public static class Utility
	{
		/// <summary>
		/// 取得したプラットフォームを返します
		/// </summary>
		/// <returns>The platform.</returns>
		public static string Platform()
		{
			var platform = string.Empty;
			// Unity（エディター、シミュレータ含む）
			#if   UNITY_EDITOR
			platform = "Unity Editor";
			#elif UNITY_STANDALONE
			platform = "Unity";
			#elif UNITY_ANDROID
			platform = "Android";
			#elif UNITY_IPHONE
			platform = "iPhone";
			#else
			platform = "Unknown";
			#endif

			return platform;
		}
	}
}
