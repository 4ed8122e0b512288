/*
 * Parses a block of 32 16-bit words read from a RAP module into three text fields: part number,
 * software version and bootloader version. The constructor runs the parse once and records whether
 * the word count matched. On a mismatch the strings stay null and ValidData is false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DorsaTro.GuiComponents;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.NetworkUtils.Resources;

namespace DorsaTro.NetworkUtils
{
  public class RAPModuleData
  {
    /// <summary>
    /// Only the first 16 words (10 + 3 + 3) are used, and the rest of the block is ignored.
    /// </summary>
    private const int RAPWordsExpected = 32;

    public const int PartNumberLength = 10;
    public const int SoftwareVersionLength = 3;
    public const int BootloaderVersionLength = 3;

    private string partNumber;
    public string PartNumber { get { return partNumber; } private set { partNumber = value; } }

    private string softwareVersion;
    public string SoftwareVersion { get { return softwareVersion; } private set { softwareVersion = value; } }

    private string bootloaderVersion;
    public string BootloaderVersion { get { return bootloaderVersion; } private set { bootloaderVersion = value; } }

    private readonly bool validData;
    public bool ValidData { get { return validData; } }

    public RAPModuleData(List<int> values)
    {
      validData = ReadRAPData(values);
    }

    private bool ReadRAPData(List<int> values)
    {
      bool valid = false;

      if (values.Count == RAPWordsExpected)
      {
        valid = true;
        // Gather PartNumber which begins at index 0
        int indexOfList = 0;

        PartNumber = GatherStringDataFromRAP(values.GetRange(indexOfList, PartNumberLength));

        // Gather software version, which begins at index 10
        indexOfList = PartNumberLength;
        SoftwareVersion = GatherStringDataFromRAP(values.GetRange(indexOfList, SoftwareVersionLength));

        // Gather bootloader version, which beings at index 13
        indexOfList = PartNumberLength + SoftwareVersionLength;
        BootloaderVersion = GatherStringDataFromRAP(values.GetRange(indexOfList, BootloaderVersionLength));
      }
      return valid;
    }

    private string GatherStringDataFromRAP(List<int> stringData)
    {
      StringBuilder sB = new StringBuilder();

      foreach (int value in stringData)
      {
        // Each word gives two characters, high byte first: on a little-endian machine BitConverter
        // returns the low byte first, so reversing the bytes yields 0x4142 as 'A' then 'B'. The
        // cast keeps only the low 16 bits of each value.
        List<byte> chars = BitConverter.GetBytes((UInt16)value).ToList<byte>();
        chars.Reverse();
        foreach (byte character in chars)
        {
          // Space bytes are dropped wherever they occur, not just as padding, so spaces inside a
          // field are lost too.
          if (character != ' ')
          {
            sB.AppendFormat(Network_Strings.RAPModuleStringConversionFormat, (char)character);
          }
        }
      }

      return sB.ToString();
    }
  }
}
