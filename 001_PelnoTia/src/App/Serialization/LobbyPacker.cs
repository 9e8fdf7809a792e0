using mun.STREAM;

namespace App.Serialization
{
	/// <summary>
	/// Converts the names of lobby-listed room parameters to and from wire texts.
	/// </summary>
	internal static class LobbyPacker
	{
		/// <summary>
		/// A null list gives an empty array.
		/// </summary>
		public static Text[] Pack(ref string[] names)
		{
			if (names == null)
			{
				return new Text[0];
			}
			Text[] texts = new Text[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				texts[i] = new Text(names[i]);
			}
			return texts;
		}

		public static string[] Unpack(ref Text[] texts, ushort count)
		{
			string[] names = new string[count];
			for (int i = 0; i < count; i++)
			{
				names[i] = texts[i].text;
			}
			return names;
		}
	}
}
