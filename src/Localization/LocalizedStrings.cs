/*
 * Holds a fixed list of UI and registry strings as one byte table and hands them out on demand.
 * The static constructor transforms the whole table once, before any getter can run. Each getter
 * then checks its own cache slot and, only on the first call, reads its slice of the table as
 * UTF-8 through Decode and stores the result. Later calls return the cached string.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Localization
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	internal class LocalizedStrings
	{
		/// <summary>
		/// Holds UTF-8 bytes once the static constructor finishes. Every getter slice is listed by
		/// byte offset and byte length, not by character count.
		/// </summary>
		internal static byte[] EncodedData;

		/// <summary>
		/// One slot per getter, indices 0 to 16. A null slot means that string has not been read
		/// yet.
		/// </summary>
		internal static string[] CachedStrings;

		/// <summary>
		/// Converts the byte slice and fills slot index, so the calling getter's null check passes
		/// on every later call.
		/// </summary>
		private static string Decode(int index, int offset, int length)
		{
			string value = Encoding.UTF8.GetString(EncodedData, offset, length);
			CachedStrings[index] = value;
			return value;
		}

		public static string GetSubKeyPath()
		{
			// Slices are laid end to end, starting here at byte 0 for 33 bytes. Each getter's
			// offset is the previous offset plus its length.
			return CachedStrings[0] ?? Decode(0, 0, 33);
		}

		public static string GetRegistryBasePath()
		{
			// This slice starts at byte 33, where the previous one ends, and takes 34 bytes,
			// reaching byte 66. The next slice therefore starts at 67.
			return CachedStrings[1] ?? Decode(1, 33, 34);
		}

		public static string GetSignedVersionValueName()
		{
			return CachedStrings[2] ?? Decode(2, 67, 20);
		}

		public static string GetMessageBoxText()
		{
			return CachedStrings[3] ?? Decode(3, 87, 27);
		}

		public static string GetMessageBoxCaption()
		{
			return CachedStrings[4] ?? Decode(4, 114, 5);
		}

		public static string GetEulaDocumentPath()
		{
			return CachedStrings[5] ?? Decode(5, 119, 29);
		}

		public static string GetAcceptCheckBoxName()
		{
			return CachedStrings[6] ?? Decode(6, 148, 12);
		}

		public static string GetAcceptCheckBoxText()
		{
			return CachedStrings[7] ?? Decode(7, 160, 118);
		}

		public static string GetAcceptButtonName()
		{
			return CachedStrings[8] ?? Decode(8, 278, 9);
		}

		public static string GetAcceptButtonText()
		{
			return CachedStrings[9] ?? Decode(9, 287, 6);
		}

		public static string GetDeclineButtonName()
		{
			return CachedStrings[10] ?? Decode(10, 293, 9);
		}

		public static string GetDeclineButtonText()
		{
			return CachedStrings[11] ?? Decode(11, 302, 6);
		}

		public static string GetTermsLinkName()
		{
			return CachedStrings[12] ?? Decode(12, 308, 8);
		}

		public static string GetTermsLinkText()
		{
			return CachedStrings[13] ?? Decode(13, 316, 33);
		}

		public static string GetFormName()
		{
			return CachedStrings[14] ?? Decode(14, 349, 8);
		}

		public static string GetFormTitle()
		{
			return CachedStrings[15] ?? Decode(15, 357, 20);
		}

		public static string GetControlNotFoundKey()
		{
			// The last slice ends at 377 + 22 = 399, which is exactly the table length, so no
			// table bytes are left unused.
			return CachedStrings[16] ?? Decode(16, 377, 22);
		}

		static LocalizedStrings()
		{
			// Must match the 17 getter indices. A higher index would throw
			// IndexOutOfRangeException.
			CachedStrings = new string[17];
			EncodedData = new byte[399]
			{
				249, 196, 206, 221, 217, 206, 222, 200, 254, 231,
				197, 196, 214, 135, 247, 192, 219, 155, 253, 213,
				219, 220, 200, 207, 221, 221, 217, 210, 197, 151,
				228, 249, 201, 216, 231, 239, 250, 248, 237, 255,
				231, 223, 196, 228, 227, 247, 164, 214, 255, 250,
				184, 220, 242, 250, 255, 233, 224, 252, 254, 248,
				245, 228, 180, 197, 166, 168, 180, 170, 155, 157,
				158, 136, 140, 151, 179, 136, 129, 137, 129, 129,
				172, 158, 138, 138, 151, 144, 146, 184, 128, 129,
				159, 131, 214, 133, 145, 148, 174, 162, 166, 174,
				238, 169, 190, 162, 175, 227, 178, 164, 161, 174,
				183, 177, 168, 162, 157, 171, 172, 176, 174, 153,
				183, 182, 160, 241, 133, 178, 181, 245, 111, 71,
				77, 74, 90, 93, 67, 67, 75, 64, 83, 1,
				99, 114, 104, 100, 20, 75, 92, 95, 93, 80,
				82, 91, 91, 65, 93, 114, 94, 92, 118, 77,
				67, 43, 96, 104, 120, 106, 44, 127, 103, 98,
				100, 33, 103, 105, 96, 37, 123, 124, 106, 124,
				123, 63, 104, 114, 50, 103, 120, 116, 54, 82,
				122, 113, 74, 62, 27, 12, 28, 79, 32, 4,
				1, 6, 14, 18, 3, 71, 37, 2, 8, 30,
				29, 20, 27, 17, 8, 93, 90, 54, 37, 61,
				55, 94, 84, 120, 64, 45, 39, 59, 110, 59,
				36, 40, 98, 54, 51, 36, 102, 40, 34, 101,
				30, 62, 61, 41, 126, 12, 57, 60, 114, 22,
				60, 52, 53, 35, 38, 58, 196, 194, 203, 218,
				142, 227, 197, 192, 203, 215, 197, 197, 134, 244,
				203, 195, 206, 204, 217, 203, 219, 145, 221, 222,
				209, 214, 192, 197, 244, 195, 218, 244, 233, 232,
				237, 249, 250, 253, 233, 231, 231, 224, 244, 195,
				242, 233, 214, 224, 240, 254, 251, 237, 202, 254,
				242, 249, 209, 255, 242, 253, 211, 249, 240, 181,
				191, 152, 141, 155, 206, 163, 133, 142, 135, 141,
				147, 132, 198, 166, 131, 151, 159, 158, 149, 156,
				144, 139, 220, 213, 183, 166, 188, 176, 223, 178,
				161, 185, 139, 141, 167, 187, 163, 155, 169, 191,
				175, 176, 224, 160, 168, 163, 228, 134, 181, 181,
				188, 176, 170, 182, 179, 179, 161, 144, 191, 191,
				162, 165, 187, 185, 100, 68, 92, 111, 65, 90,
				66, 73, 111, 70, 83, 82, 71, 64, 65
			};
			for (int z = 0; z < EncodedData.Length; z++)
			{
				// Each byte is XORed with its own position and with 0xAA, which changes every byte
				// in place. This loop runs once per process, and Decode depends on it having
				// finished.
				EncodedData[z] = (byte)(EncodedData[z] ^ (uint)z ^ 0xAAu);
			}
		}
	}
}
