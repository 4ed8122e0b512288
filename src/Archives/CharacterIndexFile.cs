/*
 * Holds a character index: a primary character array plus a list of character groups, stored after
 * an IndexedFile header. The header's SecondValue holds the primary character count and its
 * Entries hold each group's length. The two-array constructor builds that header from the arrays.
 * SaveBytes writes the header, the primary characters and then every group in order, patches a
 * size field, pads, and appends a CRC. ReadFrom reads the same layout back using the header
 * counts. SetCharacterGroup keeps those counts in step with replaced arrays, and
 * WriteCharacterDump prints each array both as stored and sorted.
 */
using System;
using System.IO;
using System.Linq;
using DorsaTro.Common.Utils;
using FontGenerator.Models;
using FontGenerator.Services;

namespace Archives
{
	internal class CharacterIndexFile : BinaryFile
	{
		internal const ushort FileTypeCode = 0x2003;
		internal IndexedFile Header { get; set; }
		internal char[] Characters { get; set; }
		internal char[][] CharacterGroups { get; set; }
		internal ushort Checksum { get; set; }
		internal byte MajorVersion { get; set; } = 1;
		internal byte MinorVersion { get; set; }
		internal CharacterIndexFile()
		{
		}

		internal CharacterIndexFile(char[] characters, char[][] characterGroups)
		{
			CharacterGroups = characterGroups;
			Characters = characters;
			var charactersCount = characters.Length;
			var groupLengths = new int[characterGroups.Length];
			for (var i = 0; i < characterGroups.Length; i++)
			{
				groupLengths[i] = characterGroups[i].Length;
			}
			// The header records the group count, the primary count and one length per group, with
			// 0 as its last argument, so it matches the arrays only until they are replaced.
			var genericHeader = new DorsaTro.FileHeaders.GenericFileHeader(FileTypeCode, MajorVersion, MinorVersion);
			Header = new IndexedFile(genericHeader, characterGroups.Length, charactersCount, groupLengths, 0);
		}
		public override byte[] SaveBytes()
		{
			using (var ms = new MemoryStream())
			{
				using (var bw = new BinaryWriter(ms))
				{
					Header.Save(bw);
					foreach (var ch in Characters)
					{
						bw.Write(ch);
					}
					foreach (var group in CharacterGroups)
					{
						foreach (var ch in group)
						{
							bw.Write(ch);
						}
					}
					// AssignSize runs before padding and the CRC are written, so the stored size
					// covers only the header and character data.
					AssignSize(bw);
					base.PadToBlock(bw);
					var crc = CRCMaker.CalculateCRC(ms);
					bw.Write(crc);
				}
				return ms.ToArray();
			}
		}
		private void AssignSize(BinaryWriter bw)
		{
			var currentPosition = bw.BaseStream.Position;
			var sizeFieldLength = 4;
			var sizeFieldOffset = 8;
			// The stream length equals the write position at this point, so 40 bytes written give
			// 40 − 8 − 4 = 28, the number of bytes that follow the 4-byte size field at offset 8.
			var headerSize = (int)bw.BaseStream.Length - sizeFieldOffset - sizeFieldLength;
			bw.BaseStream.Seek(sizeFieldOffset, SeekOrigin.Begin);
			bw.Write(headerSize);
			// The position is restored so that padding and the CRC continue at the end rather than
			// overwriting data after the size field.
			bw.BaseStream.Position = currentPosition;
		}
		internal override void ReadFrom(BinaryReader br)
		{
			Header = IndexedFile.Load(br);
			// The array lengths come from the header, so a header whose counts disagree with the
			// data misreads every following character.
			Characters = new char[Header.SecondValue];
			for (var i = 0; i < Header.SecondValue; i++)
			{
				Characters[i] = br.ReadChar();
			}
			CharacterGroups = new char[Header.EntryCount][];
			for (var i = 0; i < Header.EntryCount; i++)
			{
				CharacterGroups[i] = new char[Header.Entries[i]];
				for (var j = 0; j < Header.Entries[i]; j++)
				{
					CharacterGroups[i][j] = br.ReadChar();
				}
			}
			// The checksum is the last field, stored after the block padding.
			br.BaseStream.Seek(-sizeof(ushort), SeekOrigin.End);
			Checksum = br.ReadUInt16();
		}

		internal void SetCharacterGroup(int index, char[] newCharacters)
		{
			// Index 0 addresses the primary Characters, and index n ≥ 1 addresses
			// CharacterGroups[n − 1]. For example, index 2 replaces group 1 and Entries[1].
			// Updating the header count keeps SaveBytes and ReadFrom consistent with the new
			// array.
			if (index == 0)
			{
				Header.SecondValue = newCharacters.Length;
				Characters = newCharacters;
				return;
			}
			Header.Entries[index - 1] = newCharacters.Length;
			CharacterGroups[index - 1] = newCharacters;
		}

		internal char[] GetAllCharacters()
		{
			// Union drops duplicates and keeps first-seen order, so primary characters come first,
			// followed by characters found only in groups.
			var res = Characters.Union(CharacterGroups.SelectMany(x => x));
			return res.ToArray();
		}

		private char[] AlphanumericalOrder(char[] list)
        {
			// Returns a sorted copy ordered by char code value, leaving the stored array in its
			// original order.
			var temp = list.ToList();
			temp.Sort();
			return temp.ToArray();
        }

		/// <summary>
		/// Method For Dumping Character Index Files to a text format
		/// </summary>
		/// <param name="streamWriter">Stream Writer to dump the file</param>
		internal void WriteCharacterDump(StreamWriter streamWriter)
		{
			streamWriter.WriteLine(LocalizedStrings.header());
			streamWriter.WriteLine(LocalizedStrings.dumpedWith());
			streamWriter.WriteLine(LocalizedStrings.separator());
			Header.WriteReport(streamWriter);
			streamWriter.WriteLine(LocalizedStrings.uniqueChars());
			DumpUtility.WriteCharDump(streamWriter, Characters, LocalizedStrings.separator());
			streamWriter.WriteLine(LocalizedStrings.alphaChars());
			DumpUtility.WriteCharDump(streamWriter, AlphanumericalOrder(Characters), LocalizedStrings.separator());
			for (var i = 0; i < Header.EntryCount; i++)
			{
				// Groups are numbered from 1 in the dump, shown as the index out of EntryCount.
				streamWriter.WriteLine(string.Format(LocalizedStrings.language(), i + 1, Header.EntryCount));
				DumpUtility.WriteCharDump(streamWriter, CharacterGroups[i], LocalizedStrings.separator());
				streamWriter.WriteLine(LocalizedStrings.alphaChars());
				DumpUtility.WriteCharDump(streamWriter, AlphanumericalOrder(CharacterGroups[i]), LocalizedStrings.separator());
			}
			streamWriter.WriteLine(LocalizedStrings.dumpEnd());
		}
	}
}
