/*
 * Holds a custom binary file: a CustomBinaryHeader, then three raw byte sections whose lengths are
 * the header's character, secondary and tertiary counts, then padding and a 16-bit checksum. The
 * four-argument constructor takes those counts from the array lengths. SaveBytes writes this
 * layout and ReadFrom reads it back. The unique-character section itself contains a full character
 * index file, which ToCharacterIndexFile and WriteTextDump parse.
 */
using Archives;
using DorsaTro.Common.Utils;
using DorsaTro.FileHeaders;
using FontGenerator.Services;
using System.IO;

namespace FontGenerator.Models.CustomBinary
{
	/// <summary>
	/// Class For Custom Binary Files
	/// </summary>
	public class CustomBinaryFile : BinaryFile
	{
		internal const ushort FileTypeCode = 0x2002;
		internal CustomBinaryHeader Header { get; set; }
		internal byte[] UniqueCharacters { get; set; }
		internal byte[] CharacterData { get; set; }
		internal byte[] TableData { get; set; }
		internal ushort Checksum { get; set; }
		internal byte MajorVersion { get; set; } = 1;
		internal byte MinorVersion { get; set; }
		internal CustomBinaryFile()
		{
		}

		internal CustomBinaryFile(int groupCount, byte[] uniqueCharacters, byte[] characterData, byte[] tableData)
		{
			UniqueCharacters = uniqueCharacters;
			CharacterData = characterData;
			TableData = tableData;
			// The counts are taken from the array lengths here, so the header stays correct only
			// while these arrays are not replaced.
			var uniqueCharactersLength = uniqueCharacters.Length;
			var characterDataLength = characterData.Length;
			var tableDataLength = tableData.Length;
			var genericHeader = new DorsaTro.FileHeaders.GenericFileHeader(FileTypeCode, MajorVersion, MinorVersion);
			Header = new CustomBinaryHeader(genericHeader, groupCount, uniqueCharactersLength, characterDataLength,
				tableDataLength);
		}
		internal override void ReadFrom(BinaryReader br)
		{
			// The start position is recorded so that the padding is measured from where this file
			// begins in the stream.
			var start = br.BaseStream.Position;
			Header = CustomBinaryHeader.Read(br);
			UniqueCharacters = br.ReadBytes(Header.CharacterCount);
			CharacterData = br.ReadBytes(Header.SecondaryCount);
			TableData = br.ReadBytes(Header.TertiaryCount);
			// Skip the zero padding written before the checksum, which ends the file on a 128-byte block.
			var padding = (int)((128 - (br.BaseStream.Position - start + 2) % 128) % 128);
			br.ReadBytes(padding);
			Checksum = br.ReadUInt16();
		}
		public override byte[] SaveBytes()
		{
			using (var ms = new MemoryStream())
			{
				using (var bw = new BinaryWriter(ms))
				{
					Header.WriteTo(bw);
					bw.Write(UniqueCharacters);
					bw.Write(CharacterData);
					bw.Write(TableData);
					PadToBlock(bw);
					// The CRC is computed from the memory stream after padding and written as the
					// final field, matching the position ReadFrom reads it from.
					var crc = CRCMaker.CalculateCRC(ms);
					bw.Write(crc);
				}
				return ms.ToArray();
			}
		}
		
		public byte[] GetUniqueCharactersByte()
		{
			return UniqueCharacters;
		}

		internal CharacterIndexFile ToCharacterIndexFile()
		{
			var characterIndexFile = new CharacterIndexFile();
			// The unique-character bytes are parsed as a complete character index file, header
			// included.
			characterIndexFile.LoadFromBytes(UniqueCharacters);
			return characterIndexFile;
		}

		internal void SetFileHeader(ushort newFileType)
		{
			// Only the generic header is replaced; the version stays the same and the four counts
			// are kept.
			var newFileTypeGenericHeader =
				new DorsaTro.FileHeaders.GenericFileHeader(newFileType, MajorVersion, MinorVersion);
			Header.FileHeader = newFileTypeGenericHeader;
		}

		public bool ValidateSizes()
        {
			return ValidateFileSizesForCustomProcessor(8192, 16384, 40960);
		}

		private bool ValidateFileSizesForCustomProcessor(int maxGlyphCount, int maxPixelDataSize, int maxTotalSize)
		{
			// The limits are TertiaryCount ≤ 16384, CharacterCount ≤ 8192 and SecondaryCount ≤
			// 40960; a value equal to its limit passes.
			return Header.TertiaryCount <= maxPixelDataSize &&
				   Header.CharacterCount <= maxGlyphCount &&
				   Header.SecondaryCount <= maxTotalSize;
		}

		/// <summary>
		/// Method For Dumping Custom Binary Files to a text format
		/// </summary>
		/// <param name="streamWriter">Stream Writer to dump the file</param>
		/// <param name="isDumpSif">Boolean to indicate if the dump is marked as not recreatable</param>
		internal void WriteTextDump(StreamWriter streamWriter, bool isDumpSif)
		{
			streamWriter.WriteLine(LocalizedStrings.sifHeader());
			streamWriter.WriteLine(LocalizedStrings.sifDumpedWith());
			streamWriter.WriteLine(LocalizedStrings.separator());

			if (isDumpSif)
			{
				streamWriter.WriteLine(LocalizedStrings.notRecreatable());
				streamWriter.WriteLine(LocalizedStrings.separator());
			}
			Header.WriteHeaderText(streamWriter);
			var characterIndexFile = new CharacterIndexFile();
			characterIndexFile.LoadFromBytes(UniqueCharacters);
			characterIndexFile.WriteCharacterDump(streamWriter);
			SIFServices.WriteGlyphDump(streamWriter, CharacterData);
			streamWriter.WriteLine(LocalizedStrings.separator());

			// When TertiaryCount is zero, the empty-table marker is printed and the table dump is
			// skipped.
			if (Header.TertiaryCount == 0)
			{
				streamWriter.WriteLine(LocalizedStrings.emptyOffsetTable());
				return;
			}
			DumpUtility.WriteLanguageFile(streamWriter, TableData);
		}
		
	}
}
