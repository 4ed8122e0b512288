/*
 * Builds a dictionary of UnitInfo records, one per Summary descendant of the source XML, keyed by
 * Index; each record is also registered as a translatable enum entry together with its category.
 * The caller chooses whether enum registration is required and may give a suffix that every
 * UnitInfo receives. The enum set is validated once all entries are added.
 */
using System.Xml.Linq;
using System.Linq;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
    public class UnitInfoDictionary : DictionaryBase<UnitInfo>
    {
        public UnitInfoDictionary(XElement source, bool enumRegistrationRequired, string unitNameSuffix = "")
            : base(source)
        {
            EnumRegistrationRequired = enumRegistrationRequired;

            foreach (var documentDescription in from XElement key in source.Descendants("Summary") select key)
            {
                var unitInfo = new UnitInfo(unitNameSuffix);
                    
                unitInfo.Canonical = (int)documentDescription.Attribute("Value");
                // Index falls back to Canonical when EnumValue is absent, so the dictionary key
                // differs from the XML Value only when EnumValue is given.
                unitInfo.Index = (int?)documentDescription.Attribute("EnumValue") ?? unitInfo.Canonical;
                unitInfo.DescriptionKey = (string)documentDescription.Attribute("DescriptionKey");
                unitInfo.CategoryKey = (string)documentDescription.Attribute("CategoryKey");
                unitInfo.UnitName = (string)documentDescription.Attribute("UnitName");
                unitInfo.Features = (string)documentDescription.Attribute("Features");
                unitInfo.Replaces = (string)documentDescription.Attribute("Replaces");

                AddToDictionary(unitInfo.Index, unitInfo);

                AddToTranslatableEnumDictionary(unitInfo.DescriptionKey, unitInfo.Index, unitInfo.Description,
                                   unitInfo.Canonical, unitInfo.Category, unitInfo.Features);
            }

            ValidateEnumDictionary();
        }
    }
}
