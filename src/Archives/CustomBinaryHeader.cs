/*
 * Reads and writes the fixed header of custom binary files: a generic file header followed by four
 * 32-bit counts. WriteTo and Read use the same order of group count, character count, secondary
 * count and tertiary count, and WriteHeaderText prints the counts as text.
 */
using DorsaTro.FileHeaders;
using System.IO;

namespace Archives
{
	internal class CustomBinaryHeader
	{
		internal GenericFileHeader FileHeader { get; set; }
		internal int GroupCount { get; set; }
		internal int CharacterCount { get; set; }
		internal int SecondaryCount { get; set; }
		internal int TertiaryCount { get; set; }
		internal CustomBinaryHeader(GenericFileHeader fileHeader, int groupCount, int characterCount,
			int secondaryCount, int tertiaryCount)
		{
			FileHeader = fileHeader;
			GroupCount = groupCount;
			CharacterCount = characterCount;
			SecondaryCount = secondaryCount;
			TertiaryCount = tertiaryCount;
		}
		internal void WriteTo(BinaryWriter bw)
		{
			// save the GenericFileHeader
			FileHeader.Save(bw);
			
			// save the rest of the header
			bw.Write(GroupCount);
			// Each count is written as a 4-byte little-endian Int32, so this part of the header is
			// 16 bytes.
			bw.Write(CharacterCount);
			bw.Write(SecondaryCount);
			bw.Write(TertiaryCount);
		}
		internal static CustomBinaryHeader Read(BinaryReader br)
		{
			// read the GenericFileHeader
			var fileHeader = new GenericFileHeader(br);
			// The counts are read from absolute offset 8, however much the generic header read
			// consumed, so the header must begin at the start of the stream.
			br.BaseStream.Seek(8, SeekOrigin.Begin);

			// read the rest of the header
			var groupCount = br.ReadInt32();
			var characterCount = br.ReadInt32();
			var secondaryCount = br.ReadInt32();
			var tertiaryCount = br.ReadInt32();
			return new CustomBinaryHeader(fileHeader, groupCount, characterCount, secondaryCount, tertiaryCount);
		}
		internal void WriteHeaderText(StreamWriter streamWriter)
		{
			streamWriter.WriteLine(LocalizedStrings.binaryHeader());
			streamWriter.WriteLine(string.Format(LocalizedStrings.fileType(), FileHeader.FileTypeCode, FileHeader.FileTypeCode));
			streamWriter.WriteLine(string.Format(LocalizedStrings.version(), FileHeader.MajorVersion, FileHeader.MinorVersion));
			streamWriter.WriteLine(LocalizedStrings.separator());
			// The printed labels differ from the property names: GroupCount goes under the chars
			// label, and CharacterCount, SecondaryCount and TertiaryCount go under the
			// offset-table, index-table and pixel-data labels.
			streamWriter.WriteLine(string.Format(LocalizedStrings.chars(), GroupCount));
			streamWriter.WriteLine(string.Format(LocalizedStrings.glyphOffsetTableSize(), CharacterCount));
			streamWriter.WriteLine(string.Format(LocalizedStrings.glyphIndexTableSize(), SecondaryCount));
			streamWriter.WriteLine(string.Format(LocalizedStrings.pixelDataSize(), TertiaryCount));
			streamWriter.WriteLine(LocalizedStrings.separator());
		}
	}
}
