/*
 * Holds a byte table of 59 UTF-8 spans, stored masked, and hands each out as a string on demand.
 * The static constructor allocates the 59-slot cache and unmasks the table in place, XOR-ing each
 * byte with a key taken from its index. Each GetStringNN reads its cache slot and, only while that
 * slot is still null, calls PrivateGetter with a fixed offset and byte length to decode the span
 * and store it. The one-letter methods forward to a GetStringNN, so they share the same cache.
 * Slots are laid end to end: each offset is the previous offset plus the previous length.
 */
using System.Runtime.InteropServices;
using System.Text;
namespace Private
{
	/// <summary>
	/// StructLayout governs instance field layout and marshalling; this class has only static
	/// members, so neither the Auto layout nor CharSet.Auto changes how they behave.
	/// </summary>
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class PrivateClass
	{
		/// <summary>
		/// Byte table shared by every slot. Until the static constructor's loop finishes it holds
		/// masked bytes; afterwards it holds the unmasked bytes that PrivateGetter slices. It is
		/// internal and writable, so replacing or editing it later changes only slots not yet
		/// cached.
		/// </summary>
		internal static byte[] PrivateData;
		
		/// <summary>
		/// Cache indexed by slot number 0 to 58. A null entry means the slot has not been decoded
		/// yet; PrivateGetter fills it, and from then on the matching GetStringNN returns it
		/// without touching PrivateData.
		/// </summary>
		internal static string[] PrivateArray;
		
		/// <summary>
		/// Decodes length bytes of PrivateData starting at offset as UTF-8, stores the result in
		/// cache slot index and returns it. Callers pass matching triples, e.g. GetString01 passes
		/// (1, 25, 10), so slot 1 holds bytes 25 through 34. Nothing checks that the three
		/// arguments belong together; a wrong triple caches the wrong text under that slot until
		/// the entry is cleared.
		/// </summary>
		private static string PrivateGetter(int index, int offset, int length)
		{
			// length counts bytes, not characters, so a span holding multi-byte UTF-8 sequences
			// yields a shorter string; an offset plus length past the end of PrivateData makes
			// GetString throw ArgumentOutOfRangeException before anything is cached.
			string text = Encoding.UTF8.GetString(PrivateClass.PrivateData, offset, length);
			// Storing before returning is what lets later calls hit the cache; an index above 58
			// throws IndexOutOfRangeException here, after the decode has already run.
			PrivateClass.PrivateArray[index] = text;
			return text;
		}
		
		/// <summary>
		/// Slot 0 covers bytes 0 to 24 (offset 0, length 25). The ?? operator calls PrivateGetter
		/// only while PrivateArray[0] is null, and GetString never returns null, so the first call
		/// decodes and every later call returns the cached string.
		/// </summary>
		public static string GetString00()
		{
			return PrivateClass.PrivateArray[0] ?? PrivateClass.PrivateGetter(0, 0, 25);
		}
		
		/// <summary>
		/// Starts at byte 25, exactly where slot 0 ends; every later offset follows the same rule,
		/// e.g. slot 2 starts at 25 + 10 = 35.
		/// </summary>
		public static string GetString01()
		{
			return PrivateClass.PrivateArray[1] ?? PrivateClass.PrivateGetter(1, 25, 10);
		}
		
		public static string GetString02()
		{
			return PrivateClass.PrivateArray[2] ?? PrivateClass.PrivateGetter(2, 35, 39);
		}
		
		public static string GetString03()
		{
			return PrivateClass.PrivateArray[3] ?? PrivateClass.PrivateGetter(3, 74, 10);
		}
		
		public static string GetString04()
		{
			return PrivateClass.PrivateArray[4] ?? PrivateClass.PrivateGetter(4, 84, 26);
		}
		
		public static string GetString05()
		{
			return PrivateClass.PrivateArray[5] ?? PrivateClass.PrivateGetter(5, 110, 40);
		}
		
		public static string GetString06()
		{
			return PrivateClass.PrivateArray[6] ?? PrivateClass.PrivateGetter(6, 150, 13);
		}
		
		public static string GetString07()
		{
			return PrivateClass.PrivateArray[7] ?? PrivateClass.PrivateGetter(7, 163, 14);
		}
		
		public static string GetString08()
		{
			return PrivateClass.PrivateArray[8] ?? PrivateClass.PrivateGetter(8, 177, 21);
		}
		
		public static string GetString09()
		{
			return PrivateClass.PrivateArray[9] ?? PrivateClass.PrivateGetter(9, 198, 42);
		}
		
		/// <summary>
		/// Slot 10 spans bytes 240 to 245; at 6 bytes only slots 30 and 44 are shorter, and slot 40
		/// is the same length.
		/// </summary>
		public static string GetString10()
		{
			return PrivateClass.PrivateArray[10] ?? PrivateClass.PrivateGetter(10, 240, 6);
		}
		
		public static string GetString11()
		{
			return PrivateClass.PrivateArray[11] ?? PrivateClass.PrivateGetter(11, 246, 23);
		}
		
		public static string GetString12()
		{
			return PrivateClass.PrivateArray[12] ?? PrivateClass.PrivateGetter(12, 269, 32);
		}
		
		public static string GetString13()
		{
			return PrivateClass.PrivateArray[13] ?? PrivateClass.PrivateGetter(13, 301, 32);
		}
		
		public static string GetString14()
		{
			return PrivateClass.PrivateArray[14] ?? PrivateClass.PrivateGetter(14, 333, 54);
		}
		
		public static string GetString15()
		{
			return PrivateClass.PrivateArray[15] ?? PrivateClass.PrivateGetter(15, 387, 68);
		}
		
		public static string GetString16()
		{
			return PrivateClass.PrivateArray[16] ?? PrivateClass.PrivateGetter(16, 455, 66);
		}
		
		public static string GetString17()
		{
			return PrivateClass.PrivateArray[17] ?? PrivateClass.PrivateGetter(17, 521, 59);
		}
		
		public static string GetString18()
		{
			return PrivateClass.PrivateArray[18] ?? PrivateClass.PrivateGetter(18, 580, 104);
		}
		
		public static string GetString19()
		{
			return PrivateClass.PrivateArray[19] ?? PrivateClass.PrivateGetter(19, 684, 54);
		}
		
		public static string GetString20()
		{
			return PrivateClass.PrivateArray[20] ?? PrivateClass.PrivateGetter(20, 738, 50);
		}
		
		public static string GetString21()
		{
			return PrivateClass.PrivateArray[21] ?? PrivateClass.PrivateGetter(21, 788, 44);
		}
		
		public static string GetString22()
		{
			return PrivateClass.PrivateArray[22] ?? PrivateClass.PrivateGetter(22, 832, 40);
		}
		
		public static string GetString23()
		{
			return PrivateClass.PrivateArray[23] ?? PrivateClass.PrivateGetter(23, 872, 43);
		}
		
		public static string GetString24()
		{
			return PrivateClass.PrivateArray[24] ?? PrivateClass.PrivateGetter(24, 915, 38);
		}
		
		public static string GetString25()
		{
			return PrivateClass.PrivateArray[25] ?? PrivateClass.PrivateGetter(25, 953, 44);
		}
		
		public static string GetString26()
		{
			return PrivateClass.PrivateArray[26] ?? PrivateClass.PrivateGetter(26, 997, 39);
		}
		
		public static string GetString27()
		{
			return PrivateClass.PrivateArray[27] ?? PrivateClass.PrivateGetter(27, 1036, 38);
		}
		
		public static string GetString28()
		{
			return PrivateClass.PrivateArray[28] ?? PrivateClass.PrivateGetter(28, 1074, 7);
		}
		
		public static string GetString29()
		{
			return PrivateClass.PrivateArray[29] ?? PrivateClass.PrivateGetter(29, 1081, 39);
		}
		
		/// <summary>
		/// Slot 30 is the single byte at 1120, so its string is always exactly one character long.
		/// </summary>
		public static string GetString30()
		{
			return PrivateClass.PrivateArray[30] ?? PrivateClass.PrivateGetter(30, 1120, 1);
		}
		
		public static string GetString31()
		{
			return PrivateClass.PrivateArray[31] ?? PrivateClass.PrivateGetter(31, 1121, 39);
		}
		
		public static string GetString32()
		{
			return PrivateClass.PrivateArray[32] ?? PrivateClass.PrivateGetter(32, 1160, 43);
		}
		
		public static string GetString33()
		{
			return PrivateClass.PrivateArray[33] ?? PrivateClass.PrivateGetter(33, 1203, 14);
		}
		
		public static string GetString34()
		{
			return PrivateClass.PrivateArray[34] ?? PrivateClass.PrivateGetter(34, 1217, 17);
		}
		
		public static string GetString35()
		{
			return PrivateClass.PrivateArray[35] ?? PrivateClass.PrivateGetter(35, 1234, 45);
		}
		
		public static string GetString36()
		{
			return PrivateClass.PrivateArray[36] ?? PrivateClass.PrivateGetter(36, 1279, 36);
		}
		
		public static string GetString37()
		{
			return PrivateClass.PrivateArray[37] ?? PrivateClass.PrivateGetter(37, 1315, 23);
		}
		
		public static string GetString38()
		{
			return PrivateClass.PrivateArray[38] ?? PrivateClass.PrivateGetter(38, 1338, 13);
		}
		
		public static string GetString39()
		{
			return PrivateClass.PrivateArray[39] ?? PrivateClass.PrivateGetter(39, 1351, 56);
		}
		
		public static string GetString40()
		{
			return PrivateClass.PrivateArray[40] ?? PrivateClass.PrivateGetter(40, 1407, 6);
		}
		
		public static string GetString41()
		{
			return PrivateClass.PrivateArray[41] ?? PrivateClass.PrivateGetter(41, 1413, 46);
		}
		
		public static string GetString42()
		{
			return PrivateClass.PrivateArray[42] ?? PrivateClass.PrivateGetter(42, 1459, 20);
		}
		
		public static string GetString43()
		{
			return PrivateClass.PrivateArray[43] ?? PrivateClass.PrivateGetter(43, 1479, 23);
		}
		
		/// <summary>
		/// Slot 44 spans bytes 1502 and 1503; two bytes decode to one or two characters depending
		/// on their values.
		/// </summary>
		public static string GetString44()
		{
			return PrivateClass.PrivateArray[44] ?? PrivateClass.PrivateGetter(44, 1502, 2);
		}
		
		public static string GetString45()
		{
			return PrivateClass.PrivateArray[45] ?? PrivateClass.PrivateGetter(45, 1504, 40);
		}
		
		public static string GetString46()
		{
			return PrivateClass.PrivateArray[46] ?? PrivateClass.PrivateGetter(46, 1544, 29);
		}
		
		public static string GetString47()
		{
			return PrivateClass.PrivateArray[47] ?? PrivateClass.PrivateGetter(47, 1573, 41);
		}
		
		public static string GetString48()
		{
			return PrivateClass.PrivateArray[48] ?? PrivateClass.PrivateGetter(48, 1614, 70);
		}
		
		public static string GetString49()
		{
			return PrivateClass.PrivateArray[49] ?? PrivateClass.PrivateGetter(49, 1684, 39);
		}
		
		public static string GetString50()
		{
			return PrivateClass.PrivateArray[50] ?? PrivateClass.PrivateGetter(50, 1723, 54);
		}
		
		/// <summary>
		/// Slot 51 is the longest span, 108 bytes from 1777 to 1884; the next slot begins at 1777 +
		/// 108 = 1885.
		/// </summary>
		public static string GetString51()
		{
			return PrivateClass.PrivateArray[51] ?? PrivateClass.PrivateGetter(51, 1777, 108);
		}
		
		public static string GetString52()
		{
			return PrivateClass.PrivateArray[52] ?? PrivateClass.PrivateGetter(52, 1885, 65);
		}
		
		public static string GetString53()
		{
			return PrivateClass.PrivateArray[53] ?? PrivateClass.PrivateGetter(53, 1950, 90);
		}
		
		public static string GetString54()
		{
			return PrivateClass.PrivateArray[54] ?? PrivateClass.PrivateGetter(54, 2040, 22);
		}
		
		public static string GetString55()
		{
			return PrivateClass.PrivateArray[55] ?? PrivateClass.PrivateGetter(55, 2062, 22);
		}
		
		public static string GetString56()
		{
			return PrivateClass.PrivateArray[56] ?? PrivateClass.PrivateGetter(56, 2084, 24);
		}
		
		public static string GetString57()
		{
			return PrivateClass.PrivateArray[57] ?? PrivateClass.PrivateGetter(57, 2108, 61);
		}
		
		/// <summary>
		/// Slot 58 is the last, bytes 2169 to 2176; the cache made in the static constructor has
		/// exactly 59 entries, so 58 is the highest valid index.
		/// </summary>
		public static string GetString58()
		{
			return PrivateClass.PrivateArray[58] ?? PrivateClass.PrivateGetter(58, 2169, 8);
		}
		
		/// <summary>
		/// The one-letter accessors take the slots in letter order, a, A, b, B and so on, the
		/// lower case first: a is slot 0, A slot 1, h slot 14. Only the letters in use are
		/// written.
		/// </summary>
		public static string a()
		{
			// a reads slot 0 through GetString00 and so shares its cache entry; whichever of the
			// two is called first fills the entry for both.
			return GetString00();
		}
		
		/// <summary>
		/// b reads slot 2 and B slot 3, as the letter order gives; a slot reached both through a
		/// letter and through its GetStringNN is still decoded only once.
		/// </summary>
		public static string b()
		{
			return GetString02();
		}
		
		public static string B()
		{
			return GetString03();
		}
		
		public static string c()
		{
			return GetString04();
		}
		
		public static string C()
		{
			return GetString05();
		}
		
		public static string d()
		{
			return GetString06();
		}
		
		public static string D()
		{
			return GetString07();
		}
		
		public static string e()
		{
			return GetString08();
		}
		
		public static string E()
		{
			return GetString09();
		}
		
		public static string f()
		{
			return GetString10();
		}
		
		public static string F()
		{
			return GetString11();
		}
		
		public static string g()
		{
			return GetString12();
		}
		
		public static string G()
		{
			return GetString13();
		}
		
		/// <summary>
		/// o is the fifteenth letter, index 14 counting a as 0, so under the letter order it takes
		/// slot 2 × 14 = 28, a 7-byte span from 1074.
		/// </summary>
		public static string o()
		{
			return GetString28();
		}
		
		public static string O()
		{
			return GetString29();
		}
		
		/// <summary>
		/// p is index 15, so it takes slot 2 × 15 = 30, the one-byte span; P takes the odd slot
		/// after it, 31.
		/// </summary>
		public static string p()
		{
			return GetString30();
		}
		
		public static string P()
		{
			return GetString31();
		}
		
		public static string q()
		{
			return GetString32();
		}
		
		public static string Q()
		{
			return GetString33();
		}
		
		public static string r()
		{
			return GetString34();
		}
		
		public static string R()
		{
			return GetString35();
		}
		
		public static string s()
		{
			return GetString36();
		}
		
		public static string S()
		{
			return GetString37();
		}
		
		public static string t()
		{
			return GetString38();
		}
		
		public static string T()
		{
			return GetString39();
		}
		
		public static string u()
		{
			return GetString40();
		}
		
		public static string U()
		{
			return GetString41();
		}
		
		public static string v()
		{
			return GetString42();
		}
		
		public static string V()
		{
			return GetString43();
		}
		
		/// <summary>
		/// w is index 22, so it takes slot 2 × 22 = 44, the two bytes at 1502 and 1503.
		/// </summary>
		public static string w()
		{
			return GetString44();
		}
		
		/// <summary>
		/// X is upper case, so it takes the odd slot after x: 2 × 23 + 1 = 47, a 41-byte span from
		/// 1573.
		/// </summary>
		public static string X()
		{
			return GetString47();
		}
		
		/// <summary>
		/// Runs once, before the first access to any static member, so both fields are ready before
		/// any GetStringNN or letter method reads them. It allocates the empty cache, then fills
		/// PrivateData and unmasks it in place; the unmasking must run exactly once, because a
		/// second XOR with the same keys would restore the masked bytes.
		/// </summary>
		static PrivateClass()
		{
			// The 59 entries match GetString00 through GetString58; all start null, which the ??
			// checks read as not yet decoded.
			PrivateClass.PrivateArray = new string[59];
			// The bytes are stored masked; PrivateGetter sees them only after the loop below,
			// because the static constructor finishes before any other member of the class can
			// run.
			PrivateClass.PrivateData = new byte[]
			{
				254, 195, 193, 218, 142, 206, 222, 223, 195, 218, 128, 194, 199, 201, 131, 209,
				154, 216, 215, 215, 200, 218, 206, 201, 156, 254, 223, 223, 217, 213, 221, 193,
				199, 233, 237, 204, 252, 253, 227, 255, 184, 163, 212, 233, 239, 244, 164, 237,
				245, 232, 236, 185, 234, 230, 236, 248, 178, 250, 227, 177, 248, 248, 224, 181,
				153, 158, 152, 153, 129, 157, 152, 136, 134, 205, 165, 147, 148, 136, 150, 223,
				218, 128, 200, 132, 187, 141, 142, 146, 128, 201, 208, 163, 153, 152, 153, 213,
				164, 170, 165, 172, 238, 166, 191, 237, 167, 174, 176, 181, 191, 233, 129, 183,
				168, 180, 170, 227, 254, 171, 180, 180, 161, 243, 163, 178, 179, 185, 177, 245,
				69, 73, 66, 76, 77, 91, 12, 89, 91, 83, 69, 1, 79, 84, 4, 72,
				83, 72, 75, 92, 90, 17, 82, 82, 70, 19, 89, 92, 70, 91, 81, 88,
				111, 101, 124, 59, 63, 63, 34, 60, 54, 51, 46, 48, 63, 50, 42, 51,
				41, 86, 119, 119, 113, 125, 117, 105, 65, 118, 98, 103, 115, 101, 71, 112,
				30, 31, 1, 7, 9, 28, 45, 30, 17, 6, 20, 18, 73, 42, 11, 11,
				21, 25, 17, 13, 94, 42, 18, 20, 6, 10, 80, 63, 19, 3, 3, 26,
				56, 32, 33, 39, 41, 96, 30, 40, 49, 44, 53, 51, 37, 34, 55, 106,
				116, 58, 43, 42, 59, 43, 17, 50, 60, 60, 50, 56, 34, 22, 33, 33,
				194, 206, 198, 221, 199, 204, 205, 217, 199, 224, 207, 197, 195, 147, 148, 149,
				223, 223, 139, 136, 140, 140, 223, 137, 132, 135, 133, 128, 131, 214, 214, 134,
				238, 234, 235, 191, 190, 185, 234, 235, 177, 230, 184, 231, 177, 183, 188, 228,
				171, 173, 173, 252, 173, 175, 172, 172, 241, 167, 166, 247, 175, 175, 160, 246,
				211, 138, 209, 136, 139, 219, 143, 139, 210, 214, 216, 208, 210, 174, 138, 147,
				155, 151, 145, 157, 191, 141, 155, 144, 151, 157, 132, 209, 204, 215, 128, 148,
				184, 172, 173, 189, 135, 171, 191, 229, 185, 243, 189, 232, 230, 174, 183, 229,
				182, 190, 171, 170, 243, 186, 173, 168, 179, 191, 240, 165, 190, 182, 186, 245,
				81, 26, 85, 102, 76, 69, 73, 78, 86, 112, 84, 83, 67, 70, 73, 5,
				105, 79, 89, 90, 85, 112, 74, 88, 64, 85, 92, 94, 65, 23, 14, 21,
				110, 106, 124, 104, 93, 102, 118, 104, 42, 120, 48, 124, 47, 39, 109, 118,
				58, 114, 107, 57, 114, 122, 111, 110, 63, 118, 97, 100, 119, 123, 52, 97,
				2, 10, 6, 73, 21, 94, 17, 46, 23, 16, 20, 14, 11, 35, 5, 17,
				27, 91, 43, 13, 31, 28, 23, 50, 4, 22, 2, 23, 26, 24, 3, 85,
				112, 107, 44, 40, 58, 46, 31, 36, 56, 38, 104, 58, 118, 58, 109, 101,
				51, 40, 120, 48, 45, 127, 48, 56, 33, 32, 125, 52, 39, 34, 53, 57,
				138, 223, 192, 200, 192, 143, 215, 156, 223, 241, 240, 226, 134, 244, 208, 196,
				217, 208, 247, 207, 219, 205, 218, 209, 221, 196, 144, 139, 150, 211, 213, 193,
				235, 216, 225, 243, 235, 167, 247, 189, 255, 170, 160, 232, 245, 167, 237, 246,
				186, 247, 253, 234, 237, 178, 249, 236, 231, 242, 252, 177, 226, 255, 245, 251,
				202, 144, 217, 148, 131, 154, 130, 178, 144, 134, 147, 142, 138, 145, 129, 151,
				218, 136, 157, 139, 136, 154, 142, 221, 151, 129, 130, 158, 132, 215, 206, 213,
				137, 170, 166, 167, 160, 160, 184, 237, 176, 166, 179, 174, 170, 177, 161, 229,
				183, 174, 182, 134, 174, 173, 179, 165, 171, 243, 163, 180, 164, 161, 177, 167,
				4, 11, 0, 89, 75, 93, 68, 76, 82, 80, 0, 82, 67, 85, 82, 64,
				72, 27, 92, 86, 73, 81, 18, 29, 66, 95, 85, 80, 69, 82, 20, 71,
				111, 127, 122, 112, 46, 99, 109, 121, 103, 113, 46, 40, 107, 114, 106, 90,
				106, 105, 119, 97, 103, 63, 111, 120, 96, 101, 117, 99, 54, 114, 102, 103,
				5, 25, 72, 83, 78, 32, 2, 46, 23, 16, 20, 14, 11, 38, 17, 17,
				18, 30, 22, 13, 23, 28, 29, 9, 27, 28, 30, 55, 23, 30, 24, 16,
				46, 101, 37, 60, 32, 16, 60, 63, 45, 59, 57, 97, 53, 34, 54, 51,
				63, 41, 120, 60, 44, 45, 51, 47, 114, 105, 112, 18, 55, 57, 58, 58,
				222, 139, 203, 219, 203, 206, 216, 200, 130, 224, 204, 200, 195, 201, 208, 133,
				239, 242, 252, 151, 236, 218, 223, 203, 237, 254, 209, 194, 194, 210, 198, 234,
				198, 228, 234, 235, 247, 208, 202, 226, 240, 224, 229, 203, 233, 238, 234, 215,
				255, 232, 237, 245, 234, 191, 238, 248, 225, 230, 252, 229, 171, 236, 164, 232,
				184, 142, 139, 159, 177, 162, 141, 158, 150, 134, 146, 190, 180, 136, 139, 136,
				165, 184, 138, 156, 159, 139, 153, 175, 151, 128, 133, 157, 130, 215, 134, 144,
				185, 190, 164, 189, 243, 180, 252, 176, 144, 166, 163, 183, 153, 138, 165, 182,
				174, 190, 170, 134, 140, 176, 179, 176, 141, 149, 191, 163, 181, 178, 158, 186,
				67, 69, 122, 76, 93, 90, 64, 89, 2, 81, 69, 82, 83, 75, 80, 24,
				65, 11, 69, 107, 91, 92, 74, 98, 127, 82, 67, 69, 83, 69, 107, 103,
				101, 100, 101, 86, 68, 96, 101, 99, 80, 102, 115, 116, 106, 115, 36, 119,
				127, 104, 109, 117, 106, 34, 103, 45, 111, 65, 117, 114, 96, 72, 89, 116,
				25, 31, 13, 27, 49, 61, 3, 2, 15, 60, 50, 0, 8, 3, 11, 8,
				48, 20, 17, 23, 44, 26, 15, 8, 30, 7, 80, 3, 19, 4, 1, 25,
				62, 118, 51, 121, 51, 29, 41, 46, 52, 28, 13, 32, 53, 51, 33, 55,
				5, 9, 55, 54, 51, 0, 16, 56, 51, 37, 53, 3, 51, 36, 33, 57,
				222, 139, 218, 204, 221, 218, 192, 217, 159, 216, 144, 220, 244, 194, 199, 211,
				229, 233, 215, 214, 211, 224, 240, 210, 213, 218, 222, 225, 218, 214, 205, 208,
				248, 217, 237, 250, 251, 227, 248, 173, 240, 230, 243, 244, 234, 243, 185, 254,
				170, 230, 227, 169, 227, 192, 231, 172, 239, 208, 248, 240, 248, 240, 241, 181,
				164, 142, 156, 158, 129, 157, 135, 132, 140, 132, 176, 132, 131, 149, 202, 182,
				142, 154, 140, 156, 222, 194, 194, 221, 176, 150, 150, 158, 132, 146, 212, 221,
				227, 136, 160, 168, 160, 168, 169, 237, 140, 166, 180, 182, 169, 181, 175, 172,
				180, 188, 136, 188, 187, 173, 242, 142, 166, 178, 164, 180, 246, 234, 234, 245,
				107, 77, 92, 76, 92, 15, 12, 5, 108, 76, 0, 98, 78, 70, 74, 66,
				83, 85, 95, 25, 112, 90, 72, 74, 93, 65, 91, 88, 88, 80, 100, 80,
				111, 121, 38, 90, 122, 110, 120, 104, 34, 62, 62, 33, 80, 102, 104, 112,
				127, 59, 48, 87, 123, 107, 107, 114, 96, 120, 121, 127, 113, 71, 113, 112,
				24, 46, 26, 27, 1, 29, 86, 77, 10, 12, 19, 21, 70, 19, 29, 21,
				31, 83, 61, 11, 12, 16, 14, 71, 82, 60, 0, 20, 4, 22, 0, 28,
				37, 37, 11, 38, 42, 42, 98, 26, 39, 33, 18, 49, 37, 103, 39, 36,
				52, 124, 44, 121, 43, 44, 57, 125, 59, 61, 112, 28, 3, 25, 122, 16,
				216, 217, 199, 219, 148, 143, 216, 197, 203, 208, 128, 213, 223, 215, 193, 133,
				213, 221, 152, 234, 202, 222, 200, 216, 146, 208, 209, 223, 145, 195, 148, 192,
				249, 238, 166, 204, 252, 253, 227, 255, 184, 163, 205, 228, 245, 244, 229, 226,
				255, 214, 253, 237, 255, 203, 229, 237, 247, 187, 185, 189, 182, 218, 241, 230,
				153, 138, 143, 140, 206, 210, 204, 168, 144, 145, 143, 147, 220, 199, 137, 164,
				153, 143, 151, 139, 141, 223, 147, 143, 210, 158, 188, 158, 149, 150, 152, 180,
				169, 191, 167, 187, 238, 174, 190, 168, 226, 141, 149, 141, 138, 231, 173, 171,
				250, 152, 176, 184, 176, 184, 185, 145, 189, 176, 177, 189, 159, 147, 252, 182,
				95, 89, 123, 74, 64, 74, 94, 95, 77, 81, 26, 1, 83, 73, 79, 75,
				85, 76, 86, 25, 90, 94, 72, 92, 18, 92, 86, 17, 85, 66, 70, 71,
				111, 101, 124, 41, 125, 108, 105, 99, 103, 35, 112, 96, 116, 102, 105, 96,
				110, 126, 106, 92, 108, 109, 115, 111, 40, 51, 121, 118, 120, 120, 102, 112,
				74, 12, 26, 6, 27, 31, 66, 40, 16, 17, 15, 19, 92, 71, 9, 12,
				9, 8, 21, 24, 10, 28, 20, 93, 17, 28, 5, 31, 2, 89, 88, 85,
				14, 46, 59, 61, 60, 32, 53, 40, 38, 99, 13, 20, 8, 103, 13, 43,
				46, 62, 42, 55, 63, 51, 124, 50, 48, 57, 53, 50, 34, 36, 122, 117,
				201, 196, 221, 199, 218, 143, 145, 141, 236, 204, 212, 201, 207, 201, 195, 133,
				247, 238, 246, 153, 247, 209, 200, 216, 192, 221, 209, 221, 150, 216, 214, 223,
				239, 232, 252, 250, 160, 219, 228, 232, 240, 230, 160, 242, 227, 226, 233, 246,
				186, 239, 247, 185, 252, 250, 188, 252, 252, 179, 245, 227, 228, 248, 230, 181,
				133, 133, 200, 157, 134, 138, 204, 158, 135, 145, 150, 132, 148, 201, 176, 141,
				147, 136, 216, 171, 145, 144, 145, 221, 188, 146, 157, 148, 214, 142, 155, 128,
				234, 174, 166, 189, 171, 189, 169, 169, 226, 170, 179, 225, 167, 171, 182, 160,
				187, 191, 161, 249, 183, 177, 252, 168, 161, 182, 254, 241, 134, 187, 177, 180,
				89, 78, 8, 76, 64, 91, 73, 95, 2, 66, 78, 78, 82, 79, 65, 87,
				26, 114, 124, 23, 106, 87, 89, 79, 87, 19, 81, 67, 83, 23, 87, 64,
				120, 121, 109, 103, 122, 99, 117, 45, 108, 108, 32, 115, 105, 104, 105, 118,
				58, 122, 110, 120, 119, 115, 125, 127, 126, 118, 62, 69, 126, 126, 103, 53,
				24, 4, 7, 4, 78, 6, 31, 77, 1, 22, 18, 19, 3, 9, 16, 9,
				3, 91, 27, 21, 17, 12, 25, 25, 94, 83, 0, 29, 19, 22, 7, 16,
				106, 63, 58, 48, 110, 46, 34, 34, 54, 43, 37, 51, 102, 40, 42, 32,
				116, 21, 55, 121, 44, 58, 47, 40, 62, 39, 35, 113, 48, 56, 33, 59,
				206, 139, 206, 198, 220, 143, 225, 194, 204, 204, 194, 200, 210, 233, 193, 209,
				205, 212, 202, 210, 144, 245, 211, 212, 220, 225, 209, 223, 210, 216, 217, 231,
				229, 228, 229, 161, 167, 161, 172, 217, 234, 230, 160, 243, 233, 232, 233, 165,
				254, 244, 253, 234, 190, 241, 243, 233, 178, 246, 232, 248, 229, 227, 180, 189,
				133, 153, 200, 136, 130, 131, 204, 153, 138, 134, 192, 147, 137, 136, 137, 150,
				218, 154, 138, 156, 222, 156, 144, 146, 129, 150, 148, 216, 216, 177, 149, 156,
				166, 174, 172, 233, 186, 160, 236, 168, 172, 183, 165, 179, 230, 179, 172, 160,
				250, 169, 183, 182, 179, 241, 252, 137, 186, 182, 240, 131, 185, 184, 185, 245,
				100, 74, 69, 76, 14, 75, 67, 72, 81, 3, 78, 78, 82, 7, 65, 93,
				83, 72, 76, 25, 22, 94, 82, 68, 95, 92, 66, 84, 31, 25, 117, 64,
				126, 99, 103, 123, 103, 117, 109, 121, 107, 108, 110, 33, 96, 102, 109, 105,
				127, 127, 54, 57, 74, 119, 121, 61, 126, 122, 125, 120, 98, 55, 123, 115,
				74, 8, 7, 7, 13, 26, 30, 31, 7, 13, 20, 65, 19, 20, 1, 23,
				9, 91, 80, 58, 61, 42, 85, 93, 20, 28, 2, 81, 2, 31, 29, 6,
				106, 42, 56, 57, 34, 38, 47, 44, 54, 42, 47, 47, 102, 46, 55, 101,
				40, 62, 57, 58, 54, 58, 56, 115, 27, 61, 38, 48, 58, 62, 48, 117,
				195, 197, 219, 221, 207, 193, 207, 200, 152, 131, 206, 212, 202, 203, 237, 203,
				204, 218, 212, 208, 218, 159, 221, 201, 198, 193, 228, 200, 198, 210, 142, 149,
				228, 254, 228, 229, 192, 224, 248, 173, 235, 237, 246, 238, 237, 226, 164, 215,
				202, 216, 162, 185, 229, 175, 225, 181, 233, 162, 237, 184, 223, 249, 226, 250,
				129, 142, 165, 140, 154, 135, 131, 137, 194, 138, 142, 146, 146, 134, 138, 134,
				159, 219, 145, 138, 222, 145, 137, 145, 158, 201, 208, 156, 147, 131, 156, 154,
				174, 133, 169, 164, 171, 242, 183, 253, 191, 227, 161, 179, 161, 180, 234, 137,
				191, 181, 191, 173, 182, 226, 167, 236, 175, 168, 224, 172, 236, 247, 175, 228,
				87
			};
			// Walks every byte once, from index 0 to the last, so each byte is XOR-ed with the key
			// for its own position.
			for (int i = 0; i < PrivateClass.PrivateData.Length; i++)
			{
				// The key is the low byte of i XOR 170, so it repeats every 256 bytes: i = 0 gives
				// 170, i = 1 gives 171, i = 170 gives 0 and leaves that byte unchanged, and i =
				// 300 gives (300 & 255) ^ 170 = 44 ^ 170 = 134. The & 255 keeps the value in byte
				// range before the cast.
				PrivateClass.PrivateData[i] ^= (byte)((i ^ 170) & 255);
			}
		}
	}
}
