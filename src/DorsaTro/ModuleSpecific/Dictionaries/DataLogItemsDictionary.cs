using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Provides the Module specific dictionary for the Data Log result items
  /// </summary>
  public partial class DataLogItemsDictionary : DictionaryBase<UnitInfo>
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="DataLogItemsDictionary"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public DataLogItemsDictionary(XElement xml, OutputControlSourceDictionary outputControlSources, LookupDictionary<OutputSourceLookup> resultItemLogResults) : this(xml)
    {
      // Output control sources are added first, so they take precedence and the result items only
      // fill gaps or must agree with them.
      if (outputControlSources != null)
      {
        foreach (KeyValuePair<int, OutputSourceLookup> id in outputControlSources.Dictionary)
        {
          AddDataLogItems(id.Key, id.Value);
        }
      }

      if (resultItemLogResults != null)
      {
        foreach (int id in resultItemLogResults.IDs)
        {
          // Id 0 is skipped in both loops; AddDataLogItems also ignores it.
          if (id == 0)
          {
            continue;
          }

          // we know about this item from the output control sources, validate the description is the same
          if (outputControlSources != null && outputControlSources.Dictionary.ContainsKey(id))
          {
            // An id present in both sources must compare equal, otherwise loading stops with an
            // exception.
            if (outputControlSources.Dictionary[id].CompareTo(resultItemLogResults[id]) != 0)
            {
              throw new Exceptions.DSEException("The id {0} is defined in both the defined sources and the result value dictionaries, but the values do not match {1}", id, resultItemLogResults[id]);
            }
          }
          else
          {
            // we can't find this one, add it in
            AddDataLogItems(id, resultItemLogResults[id]);
          }
        }
      }
    }

    /// <summary>
    /// Adds the data log items.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <param name="resultItem">The result item.</param>
    private void AddDataLogItems(int id, OutputSourceLookup resultItem)
    {
      if (id == 0)
      {
        return;
      }

      var unitInfo = new UnitInfo();
      // Canonical and index values go through ConvertIdentifier, so ids 0 to 65535 land in the
      // negative range starting at int.MinValue.
      unitInfo.Canonical = ConvertIdentifier(resultItem.CanonicalValue);
      unitInfo.Index = ConvertIdentifier(id);
      unitInfo.DescriptionKey = resultItem.DescriptionKey;
      unitInfo.CategoryKey = resultItem.CategoryKey;
      unitInfo.UnitName = "WORD";
      unitInfo.Tag = 2;
      unitInfo.Features = resultItem.Features;
      // LogReal is always added to whatever features the source carried.
      unitInfo.Features = AppendFeature(unitInfo.Features, Features.LogReal);

      AddToDictionary(unitInfo.Index, unitInfo);

      // create the collections
      AddToTranslatableEnumDictionary(unitInfo.DescriptionKey, unitInfo.Index, unitInfo.Description, unitInfo.Canonical, unitInfo.Category, unitInfo.Features);

    }

    /// <summary>
    /// Appends the feature.
    /// </summary>
    /// <param name="inUnitFeatures">The in unit features.</param>
    /// <param name="inFeature">The in feature.</param>
    /// <returns></returns>
    private static string AppendFeature(string inUnitFeatures, string inFeature)
    {
      var newFeatures = inUnitFeatures;

      // A null or empty feature list becomes just the new feature, with no leading comma.
      if (string.IsNullOrEmpty(inUnitFeatures) == true)
      {
        newFeatures = inFeature;
      }
      else
      {
        // check for the flag already defined
        List<string> featureList = inUnitFeatures.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        // An existing flag is left as is, so calling this twice does not duplicate it; empty
        // entries are dropped only when the list is rebuilt.
        if (featureList.Contains(inFeature) == false)
        {
          featureList.Add(inFeature);
          newFeatures = String.Join(",", featureList.ToArray());
        }
      }

      return newFeatures;
    }

    /// <summary>
    /// Converts the identifier.
    /// </summary>
    /// <param name="id">The id.</param>
    /// <returns></returns>
    protected int ConvertIdentifier(int? id)
    {
      int rv = 0;
      if (id.HasValue)
      {
        // Ids 0 to 65535 map to int.MinValue + id, for example 5 gives -2147483643; negative or
        // larger ids pass through unchanged and null gives 0.
        if (id >= 0 && id <= ushort.MaxValue)
        {
          ushort hld = Convert.ToUInt16(id);
          rv = int.MinValue + hld;
        }
        else
        {
          rv = id.Value;
        }
      }

      return rv;
    }

    /// <summary>
    /// Creates the index.
    /// </summary>
    /// <param name="supportedWordSize">Size of the supported word.</param>
    /// <param name="fcm">The FCM.</param>
    /// <param name="register">The register.</param>
    /// <param name="supportsNaDesignation">if set to <c>true</c> [supports na designation].</param>
    /// <returns></returns>
    private int CreateIndex(GencommWordSize supportedWordSize, byte fcm, byte register, bool supportsNaDesignation)
    {
      // For example fcm 1, register 2 gives 258 before the word-size offset.
      int calcIndex = (fcm << 8) + register;
      switch (supportedWordSize)
      {
        case GencommWordSize.TwoBytes:
          // Two-byte registers are offset by 65536, or by 262144 when the NA designation is
          // supported.
          calcIndex = calcIndex + ((supportsNaDesignation == true) ? 262144 : 65536);
          break;

        case GencommWordSize.FourBytes:
          // Four-byte registers get no offset unless NA designation is supported, then 196608; any
          // other word size gets none.
          calcIndex = calcIndex + ((supportsNaDesignation == true) ? 196608 : 0);
          break;
      }

      return calcIndex;
    }
  }
}
