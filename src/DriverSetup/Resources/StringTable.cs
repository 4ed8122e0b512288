/*
 * Supplies the program's 42 texts from one byte array. The static constructor allocates the cache
 * and transforms every byte in place by XOR with its index and 0xAA before any GetText method can
 * run. Each GetTextN returns its cache slot when it is set, and otherwise calls Decode with a
 * fixed byte offset and length, which reads that slice as UTF-8 and stores it. Entries lie back to
 * back: each offset is the previous offset plus its length, ending at 913 + 8 = 921, the array
 * length.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace DriverSetup.Resources
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        /// <summary>
        /// After the static constructor, this holds transformed bytes; Decode's offsets and lengths
        /// count bytes here, not characters.
        /// </summary>
        internal static byte[] StringBytes;

        /// <summary>
        /// One slot per GetTextN, indices 0 to 41; null means not yet decoded.
        /// </summary>
        internal static string[] StringCache;

        /// <summary>
        /// Without locking, two threads can decode the same entry at once, and each writes an equal
        /// string. A multi-byte UTF-8 character makes the result shorter in characters than length.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string text = Encoding.UTF8.GetString(StringBytes, offset, length);
            StringCache[index] = text;
            return text;
        }

        /// <summary>
        /// Covers bytes 0 to 24; InstallFtdi uses it as its first package path.
        /// </summary>
        public static string GetText0()
        {
            return StringCache[0] ?? Decode(0, 0, 25);
        }

        /// <summary>
        /// Starts at 25 = 0 + 25 and spans 26 bytes, through index 50.
        /// </summary>
        public static string GetText1()
        {
            return StringCache[1] ?? Decode(1, 25, 26);
        }

        /// <summary>
        /// Offset 51 = 25 + 26; serves both as InstallUsb's package path and as a RemoveUsb
        /// driver-store filter.
        /// </summary>
        public static string GetText2()
        {
            return StringCache[2] ?? Decode(2, 51, 14);
        }

        /// <summary>
        /// Entries 3 and 4 are the first two driver-store filters RemoveUsb applies.
        /// </summary>
        public static string GetText3()
        {
            return StringCache[3] ?? Decode(3, 65, 18);
        }

        public static string GetText4()
        {
            return StringCache[4] ?? Decode(4, 83, 18);
        }

        /// <summary>
        /// Executable name for every RunUninstaller call; entries 6 to 9 are its four argument
        /// sets.
        /// </summary>
        public static string GetText5()
        {
            return StringCache[5] ?? Decode(5, 101, 16);
        }

        /// <summary>
        /// Offset 117 = 101 + 16, spanning 37 bytes.
        /// </summary>
        public static string GetText6()
        {
            return StringCache[6] ?? Decode(6, 117, 37);
        }

        public static string GetText7()
        {
            return StringCache[7] ?? Decode(7, 154, 35);
        }

        public static string GetText8()
        {
            return StringCache[8] ?? Decode(8, 189, 41);
        }

        public static string GetText9()
        {
            return StringCache[9] ?? Decode(9, 230, 41);
        }

        /// <summary>
        /// Entries 10 to 12 are file names relative to the Windows directory, used by
        /// DeleteSystemFile.
        /// </summary>
        public static string GetText10()
        {
            return StringCache[10] ?? Decode(10, 271, 28);
        }

        public static string GetText11()
        {
            return StringCache[11] ?? Decode(11, 299, 22);
        }

        public static string GetText12()
        {
            return StringCache[12] ?? Decode(12, 321, 22);
        }

        /// <summary>
        /// Entries 13 and 14, and 19 to 21, are folder names passed to DeleteCommonFolder.
        /// </summary>
        public static string GetText13()
        {
            return StringCache[13] ?? Decode(13, 343, 14);
        }

        public static string GetText14()
        {
            return StringCache[14] ?? Decode(14, 357, 21);
        }

        /// <summary>
        /// Entries 15 to 18 are RemoveFtdi's driver-store filters.
        /// </summary>
        public static string GetText15()
        {
            return StringCache[15] ?? Decode(15, 378, 15);
        }

        public static string GetText16()
        {
            return StringCache[16] ?? Decode(16, 393, 16);
        }

        public static string GetText17()
        {
            return StringCache[17] ?? Decode(17, 409, 17);
        }

        public static string GetText18()
        {
            return StringCache[18] ?? Decode(18, 426, 18);
        }

        public static string GetText19()
        {
            return StringCache[19] ?? Decode(19, 444, 14);
        }

        public static string GetText20()
        {
            return StringCache[20] ?? Decode(20, 458, 15);
        }

        public static string GetText21()
        {
            return StringCache[21] ?? Decode(21, 473, 16);
        }

        /// <summary>
        /// Entries 22 and 23 are prefixes printed before a file name in DeleteSystemFile.
        /// </summary>
        public static string GetText22()
        {
            return StringCache[22] ?? Decode(22, 489, 12);
        }

        public static string GetText23()
        {
            return StringCache[23] ?? Decode(23, 501, 22);
        }

        public static string GetText24()
        {
            return StringCache[24] ?? Decode(24, 523, 40);
        }

        public static string GetText25()
        {
            return StringCache[25] ?? Decode(25, 563, 29);
        }

        /// <summary>
        /// Entries 26 and 27 are printed around the filter in RemoveDriver(string); at 7 bytes,
        /// entry 26 is the shortest.
        /// </summary>
        public static string GetText26()
        {
            return StringCache[26] ?? Decode(26, 592, 7);
        }

        public static string GetText27()
        {
            return StringCache[27] ?? Decode(27, 599, 18);
        }

        public static string GetText28()
        {
            return StringCache[28] ?? Decode(28, 617, 11);
        }

        /// <summary>
        /// Printed when DriverStore.RemoveDriver throws; the loop continues.
        /// </summary>
        public static string GetText29()
        {
            return StringCache[29] ?? Decode(29, 628, 23);
        }

        /// <summary>
        /// Passed to string.Format with the interface GUID as its only argument.
        /// </summary>
        public static string GetText30()
        {
            return StringCache[30] ?? Decode(30, 651, 22);
        }

        public static string GetText31()
        {
            return StringCache[31] ?? Decode(31, 673, 28);
        }

        /// <summary>
        /// Entries 32 and 33 surround the device path and description.
        /// </summary>
        public static string GetText32()
        {
            return StringCache[32] ?? Decode(32, 701, 8);
        }

        public static string GetText33()
        {
            return StringCache[33] ?? Decode(33, 709, 14);
        }

        public static string GetText34()
        {
            return StringCache[34] ?? Decode(34, 723, 28);
        }

        public static string GetText35()
        {
            return StringCache[35] ?? Decode(35, 751, 20);
        }

        /// <summary>
        /// At 50 bytes the longest entry; printed when a 32-bit process runs on 64-bit Windows.
        /// </summary>
        public static string GetText36()
        {
            return StringCache[36] ?? Decode(36, 771, 50);
        }

        /// <summary>
        /// Format text given two arguments, the install result and the reboot flag.
        /// </summary>
        public static string GetText37()
        {
            return StringCache[37] ?? Decode(37, 821, 32);
        }

        public static string GetText38()
        {
            return StringCache[38] ?? Decode(38, 853, 16);
        }

        /// <summary>
        /// Its 36 bytes match a GUID written as 32 hex digits plus four hyphens, which
        /// DriverInstaller parses with new Guid.
        /// </summary>
        public static string GetText39()
        {
            return StringCache[39] ?? Decode(39, 869, 36);
        }

        /// <summary>
        /// Entries 40 and 41 are the 8-byte description filters for USB and FTDI device removal.
        /// </summary>
        public static string GetText40()
        {
            return StringCache[40] ?? Decode(40, 905, 8);
        }

        public static string GetText41()
        {
            return StringCache[41] ?? Decode(41, 913, 8);
        }

        /// <summary>
        /// Runs once per application domain, before the first access to any static member.
        /// </summary>
        static StringTable()
        {
            // 42 slots, matching GetText0 through GetText41.
            StringCache = new string[42];
            StringBytes = new byte[921]
            {
                236, 255, 236, 224, 241, 157, 153, 241, 198, 208, 
                197, 147, 147, 248, 194, 209, 222, 210, 218, 204, 
                205, 145, 213, 211, 212, 245, 228, 245, 255, 232, 
                134, 128, 214, 239, 251, 236, 188, 186, 211, 235, 
                246, 231, 233, 241, 233, 245, 240, 171, 243, 245, 
                254, 221, 205, 218, 195, 200, 193, 209, 207, 163, 
                163, 185, 253, 251, 140, 175, 187, 172, 177, 186, 
                191, 175, 189, 135, 133, 151, 143, 132, 129, 203, 
                147, 149, 158, 189, 173, 186, 163, 168, 161, 177, 
                175, 149, 132, 158, 130, 144, 184, 229, 161, 167, 
                168, 128, 160, 169, 151, 144, 130, 157, 177, 163, 
                182, 160, 189, 245, 189, 161, 187, 242, 181, 179, 
                180, 243, 148, 180, 179, 167, 135, 176, 75, 126, 
                123, 107, 0, 70, 66, 75, 2, 14, 83, 72, 
                74, 66, 74, 81, 26, 78, 86, 80, 80, 76, 
                72, 92, 94, 95, 29, 88, 88, 81, 20, 66, 
                99, 101, 108, 123, 120, 125, 58, 35, 107, 109, 
                102, 33, 43, 116, 109, 105, 127, 117, 108, 57, 
                107, 113, 117, 115, 97, 103, 113, 125, 122, 58, 
                125, 123, 12, 75, 44, 58, 43, 48, 57, 62, 
                32, 60, 4, 19, 15, 17, 1, 23, 84, 18, 
                22, 31, 94, 82, 15, 20, 30, 22, 30, 5, 
                86, 2, 26, 28, 36, 56, 60, 40, 34, 35, 
                97, 36, 44, 37, 96, 5, 21, 2, 27, 16, 
                9, 25, 7, 61, 59, 41, 53, 62, 55, 125, 
                57, 63, 48, 119, 121, 38, 195, 199, 205, 199, 
                218, 143, 217, 195, 203, 205, 211, 213, 199, 203, 
                200, 214, 195, 200, 204, 220, 211, 140, 142, 225, 
                214, 193, 217, 199, 211, 197, 199, 233, 206, 216, 
                205, 214, 219, 220, 206, 163, 241, 250, 243, 242, 
                255, 244, 240, 224, 247, 168, 170, 197, 233, 251, 
                253, 237, 251, 162, 162, 160, 166, 185, 240, 249, 
                134, 152, 145, 154, 153, 128, 155, 219, 214, 191, 
                151, 133, 135, 151, 141, 212, 200, 202, 200, 215, 
                154, 147, 144, 185, 161, 182, 208, 164, 165, 181, 
                212, 177, 184, 162, 190, 172, 188, 139, 159, 136, 
                226, 150, 147, 131, 230, 131, 182, 172, 172, 190, 
                170, 249, 246, 238, 238, 243, 227, 250, 180, 162, 
                179, 136, 178, 161, 78, 66, 74, 92, 93, 1, 
                69, 67, 68, 71, 83, 68, 121, 65, 80, 65, 
                83, 75, 87, 75, 74, 17, 85, 83, 84, 87, 
                67, 84, 4, 2, 107, 83, 126, 111, 97, 107, 
                123, 124, 34, 100, 108, 101, 100, 114, 99, 53, 
                49, 90, 124, 111, 124, 112, 110, 112, 110, 105, 
                60, 122, 126, 119, 82, 68, 81, 53, 82, 90, 
                93, 73, 42, 29, 5, 27, 7, 17, 36, 50, 
                35, 71, 34, 49, 62, 50, 88, 61, 12, 22, 
                10, 24, 0, 55, 35, 52, 86, 39, 76, 13, 
                50, 107, 12, 59, 39, 57, 41, 63, 49, 7, 
                37, 45, 35, 51, 33, 101, 60, 50, 52, 60, 
                126, 25, 61, 52, 62, 54, 52, 113, 34, 56, 
                116, 49, 207, 199, 205, 221, 203, 143, 202, 196, 
                206, 198, 128, 243, 211, 201, 202, 204, 212, 220, 
                152, 204, 208, 214, 210, 206, 198, 210, 220, 221, 
                211, 197, 148, 193, 229, 171, 250, 236, 227, 224, 
                250, 232, 162, 236, 236, 229, 166, 227, 246, 236, 
                236, 254, 234, 220, 230, 252, 249, 237, 230, 250, 
                255, 255, 182, 229, 225, 251, 132, 130, 134, 142, 
                206, 154, 130, 132, 140, 144, 148, 128, 138, 139, 
                129, 151, 190, 158, 148, 156, 138, 154, 220, 221, 
                148, 129, 159, 156, 214, 147, 134, 156, 188, 174, 
                186, 233, 189, 187, 163, 191, 167, 151, 178, 184, 
                230, 181, 161, 168, 181, 173, 189, 249, 155, 167, 
                191, 184, 162, 167, 185, 190, 184, 247, 166, 176, 
                71, 68, 94, 64, 64, 72, 12, 75, 75, 79, 
                69, 117, 84, 94, 4, 81, 85, 27, 92, 92, 
                82, 90, 72, 88, 18, 116, 101, 120, 114, 23, 
                79, 5, 119, 89, 109, 100, 97, 121, 101, 99, 
                101, 35, 100, 115, 111, 113, 97, 119, 58, 125, 
                119, 107, 62, 123, 121, 107, 123, 112, 117, 43, 
                54, 55, 52, 69, 11, 31, 0, 83, 78, 67, 
                76, 36, 12, 16, 20, 0, 8, 4, 1, 44, 
                30, 65, 88, 44, 16, 22, 18, 14, 6, 18, 
                28, 29, 86, 3, 28, 7, 47, 60, 104, 40, 
                32, 111, 41, 53, 33, 38, 48, 53, 47, 40, 
                42, 12, 52, 40, 44, 56, 50, 51, 53, 51, 
                53, 115, 57, 63, 48, 119, 50, 60, 198, 206, 
                136, 232, 222, 223, 140, 192, 215, 208, 212, 129, 
                196, 194, 132, 215, 207, 213, 152, 208, 208, 159, 
                138, 137, 159, 209, 217, 197, 150, 218, 219, 209, 
                239, 171, 231, 231, 174, 238, 172, 187, 182, 174, 
                226, 232, 242, 167, 233, 228, 249, 243, 241, 247, 
                251, 214, 242, 238, 230, 242, 252, 253, 243, 243, 
                171, 181, 145, 219, 149, 199, 206, 161, 137, 136, 
                134, 195, 146, 132, 132, 136, 139, 145, 197, 219, 
                131, 200, 131, 186, 132, 158, 151, 131, 132, 152, 
                153, 153, 212, 150, 171, 190, 175, 161, 186, 251, 
                168, 254, 244, 166, 249, 246, 254, 234, 161, 246, 
                232, 238, 245, 232, 239, 188, 185, 240, 176, 181, 
                179, 224, 251, 231, 236, 229, 26, 25, 74, 76, 
                31, 31, 31, 28, 26, 117, 105, 101, 121, 22, 
                102, 28, 10, 109, 113, 125, 97, 15, 8, 13, 
                1
            };
            // The XOR happens in place and undoes itself if repeated, so it must run exactly once,
            // which the static constructor ensures. Because the cast keeps the low eight bits of
            // the int position, position 300 contributes 300 - 256 = 44 alongside 0xAA.
            for (int position = 0; position < StringBytes.Length; position++)
            {
                StringBytes[position] = (byte)(StringBytes[position] ^ position ^ 0xAA);
            }
        }
    }
}
