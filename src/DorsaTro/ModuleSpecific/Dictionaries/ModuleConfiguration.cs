using System;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary of module configurations.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the standard module configuration dictionary of 
  /// module types and configurations.
  /// For details see
  /// -> design specs\4xx Series Field Communications Processor\Project Files\PELRETOModuleConfigurationDictionary_v0.xsd
  /// -> Sip.DesignEngine\Units\Dictionaries\ModuleConfigurationDictionary
  /// -> design specs\Module Configurations for Package Files.xlsx
  /// </purpose>
  public class ModuleConfiguration : DictionaryBase<ModuleConfigurationInfo>
  {
    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="ModuleConfiguration" /> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public ModuleConfiguration(XElement xml) : base(xml)
    {
      // Every item element anywhere below the root is read, nested or not, and its position in
      // document order becomes its index.
      var xmlMappings = xml.Descendants(XNames.item).Select(i => i);

      int nIndex = 0;
      foreach (var item in xmlMappings)
      {
        var name = (string) item.Attribute(XNames.moduleName);

        var version = (string) item.Attribute(DesignEngine.Units.XNames.Version);
        if (string.IsNullOrEmpty(version))
        {
          // Both attributes are nullable casts, so a missing major or minor leaves the version
          // null instead of throwing; a present but non-numeric value still throws.
          var major = (int?) item.Attribute(XNames.versionMajor);
          var minor = (int?) item.Attribute(XNames.versionMinor);
          var wordSize = (string) item.Attribute(XNames.supportedWordSize) ?? "";
          GencommWordSize gws = GencommWordSize.None;

          if (wordSize != "")
          {
            // An unrecognised word size leaves gws at None, and FormatVersion then returns "0" for
            // it.
            System.Enum.TryParse(wordSize, out gws);
          }

          if (major.HasValue && minor.HasValue)
          {
            // Convert.ToByte throws OverflowException for values outside 0 to 255.
            version = FormatVersion(gws, Convert.ToByte(major), Convert.ToByte(minor));
          }
        }

        AddToDictionary(nIndex, new ModuleConfigurationInfo(name, version));
        nIndex++;
      }
    }

    /// <summary>
    /// Formats the version.
    /// </summary>
    /// <param name="supportedWordSize">Size of the supported word.</param>
    /// <param name="major">The major.</param>
    /// <param name="minor">The minor.</param>
    /// <returns></returns>
    private string FormatVersion(GencommWordSize supportedWordSize, byte major, byte minor)
    {
      int value = 0;
      switch (supportedWordSize)
      {
        case GencommWordSize.TwoBytes:
          // Two-byte modules sit above 65535, for example major 2, minor 3 gives 65536 + 512 + 3 =
          // 66051.
          value = 65536 + (major << 8) + minor;
          break;

        case GencommWordSize.FourBytes:
          // Four-byte modules get no offset, so major 2, minor 3 gives 515; any other word size
          // yields 0.
          value = (major << 8) + minor;
          break;
      }

      return value.ToString();
    }

    #endregion

  }


}
