/*
 * Defines the lookup records for module-specific data and a set of method-only marker attributes.
 * Most records get a localized Description by assigning DescriptionKey, which resolves the text
 * through a resource lookup. Each record's CompareTo works as an equality test: it returns -1
 * whenever the compared fields differ. The two records that carry an AdditionalID return the ID
 * difference when their other fields match. ConfigurableStatusLookup instead holds plain strings
 * mapped to XML attributes.
 */
using System;
using System.Linq;
using System.Text;

namespace DorsaTro.ModuleSpecific
{
    /// <summary>
    /// Matched on Description, CanonicalValue and Features. AdditionalID separates otherwise
    /// identical entries.
    /// </summary>
    public class AlarmFunctionLookup : IComparable<AlarmFunctionLookup>
    {
        public int AdditionalID { get; set; }
        public int CanonicalValue { get; set; }
        public String Features { get; set; }
        /// <summary>
        /// Settable only through DescriptionKey. It stays null until a key is assigned.
        /// </summary>
        public string Description { get; private set; }
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                // The key is stored before the lookup, so every assignment re-resolves Description
                // from the resources.
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        /// <summary>
        /// Returns -1 on any mismatch, whichever object is the receiver. On a match it returns
        /// AdditionalID minus the other's, e.g. 7 against 4 gives 3, and equal IDs give 0. String
        /// == compares by value, and two nulls count as equal.
        /// </summary>
        public int CompareTo(AlarmFunctionLookup other)
        {
            int comp = -1;
            if (Description == other.Description && CanonicalValue == other.CanonicalValue && Features == other.Features)
            {
                comp = AdditionalID - other.AdditionalID;
            }

            return comp;
        }

        public override string ToString()
        {
            return string.Format("description = {0}\ncanonical value = {1}\nadditional id = {2}", Description, CanonicalValue, AdditionalID);
        }
    }

    /// <summary>
    /// Matched on Index, Canonical, Description and Features together.
    /// </summary>
    public class AlarmResetInfo : IComparable<AlarmResetInfo>
    {
        public int Canonical { get; set; }
        public int Index { get; set; }
        public String Features { get; set; }
        public string Description { get; private set; }
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        /// <summary>
        /// Yields 0 only when all four fields match, and -1 otherwise.
        /// </summary>
        public int CompareTo(AlarmResetInfo other)
        {
            int comp = -1;
            if (Index == other.Index && Canonical == other.Canonical && Description == other.Description && Features == other.Features)
            {
                comp = 0;
            }

            return comp;
        }

        public override string ToString()
        {
            return string.Format("Index = {0}\nCanonical = {1}\ndescription",
                                 Description, Index, Canonical);
        }
    }

    /// <summary>
    /// Each property maps to an XML attribute of the same name. Description here is set directly
    /// rather than resolved from a key.
    /// </summary>
    public class ConfigurableStatusLookup : IComparable<ConfigurableStatusLookup>, ILookup
    {
        [System.Xml.Serialization.XmlAttribute("UnitType")]
        public String UnitType { get; set; }

        [System.Xml.Serialization.XmlAttribute("Canonical")]
        public int Canonical { get; set; }

        [System.Xml.Serialization.XmlAttribute("Description")]
        public String Description { get; set; }

        /// <summary>
        /// A public parameterless constructor is required for XmlSerializer to create instances.
        /// </summary>
        public ConfigurableStatusLookup() { }

        public ConfigurableStatusLookup(int canon, String desc, String unit)
        {
            Canonical = canon;
            Description = desc;
            UnitType = unit;
        }

        /// <summary>
        /// Treats the records as equal only when UnitType, Description and Canonical all match.
        /// </summary>
        public int CompareTo(ConfigurableStatusLookup other)
        {
            int comp = -1;
            if (UnitType == other.UnitType && Description == other.Description && Canonical == other.Canonical)
            {
                comp = 0;
            }

            return comp;
        }

        /// <summary>
        /// Looser than the typed overload because UnitType is ignored. Two records differing only
        /// in UnitType give 0 here but -1 through the typed overload.
        /// </summary>
        public int CompareTo(ILookup other)
        {
            int comp = -1;
            if (Description == other.Description && Canonical == other.Canonical)
            {
                comp = 0;
            }

            return comp;
        }

        public override string ToString()
        {
            // A null UnitType prints as "unknown" instead of an empty field.
            string unitType = "unknown";
            if (UnitType != null)
                unitType = UnitType;

            return string.Format("description = {0}\ncanonical = {1}\nunit type = {2}", Description, Canonical, unitType);
        }
    }

    /// <summary>
    /// Category entry carrying a display position and a visibility flag alongside its localized
    /// description.
    /// </summary>
    public class FPECategoryItem : IComparable<FPECategoryItem>
    {
        public int CanonicalValue { get; set; }
        public string Description { get; private set; }
        public int DisplayOrder { get; set; }
        public bool Hidden { get; set; }

        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        /// <summary>
        /// Hidden takes part in the match, so a hidden and a visible copy of the same category
        /// compare as -1.
        /// </summary>
        public int CompareTo(FPECategoryItem other)
        {
            int comp = -1;

            if (Description == other.Description && CanonicalValue == other.CanonicalValue
                && DisplayOrder == other.DisplayOrder && Hidden == other.Hidden)
            {
                comp = 0;
            }

            return comp;
        }

        public override string ToString()
        {
            return string.Format("description = {0}\ncanonical value = {1}\ndisplay order = {2}\nhidden = {3}",
                Description, CanonicalValue, DisplayOrder, Hidden);
        }
    }

    /// <summary>
    /// Configuration entry linked to a category by the integer Category. It carries its own display
    /// order and hidden text.
    /// </summary>
    public class FPEConfigurationItem : IComparable<FPEConfigurationItem>
    {
        public int CanonicalValue { get; set; }
        public int Category { get; set; }
        public int DisplayOrder { get; set; }
        public string HiddenText { get; set; }
        public string Description { get; private set; }

        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        public int CompareTo(FPEConfigurationItem other)
        {
            int comp = -1;

            // All five fields must match. A null HiddenText matches only another null.
            if (Description == other.Description && CanonicalValue == other.CanonicalValue
                && Category == other.Category && DisplayOrder == other.DisplayOrder && HiddenText == other.HiddenText)
            {
                comp = 0;
            }

            return comp;
        }

        public override string ToString()
        {
            return string.Format("description = {0}\ncanonical value = {1}\ncategory = {2}\ndisplay order = {3}\nhidden text = {4}",
                Description, CanonicalValue, Category, DisplayOrder, HiddenText);
        }
    }

    /// <summary>
    /// Button entry matched on Index, CanonicalIndex and the resolved Description. It has no
    /// ToString override.
    /// </summary>
    public class ModuleButtonInfo : IComparable<ModuleButtonInfo>
    {
        public int Index { get; set; }
        public int CanonicalIndex { get; set; }
        public string Description { get; private set; }
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        public int CompareTo(ModuleButtonInfo other)
        {
            int comp = -1;

            if (Index == other.Index && CanonicalIndex == other.CanonicalIndex && Description == other.Description)
            {
                comp = 0;
            }

            return comp;
        }
    }

    /// <summary>
    /// Plain description and value pair with public setters and no resource lookup. The
    /// parameterless constructor permits creation with both left null.
    /// </summary>
    public class ModuleConfigurationInfo : IComparable<ModuleConfigurationInfo>
    {
        public string Description { get; set; }
        public string Value { get; set; }

        public ModuleConfigurationInfo() { }

        public ModuleConfigurationInfo(string desc, string val)
        {
            Description = desc;
            Value = val;
        }

        public int CompareTo(ModuleConfigurationInfo other)
        {
            int comp = -1;

            if (Description == other.Description && Value == other.Value)
            {
                comp = 0;
            }

            return comp;
        }
    }

    /// <summary>
    /// Same matching rules as AlarmFunctionLookup, but Features is kept outside the constructor.
    /// </summary>
    public class StateMachineLookup : IComparable<StateMachineLookup>
    {
        public int AdditionalID { get; set; }
        public int CanonicalValue { get; set; }
        public string Description { get; private set; }
        public string DescriptionKey
        {
            get { return descriptionKey; }
            set
            {
                descriptionKey = value;
                Description =
                    Internationalization.Resources.PELRETOResources.ModuleSpecificResources.GetString(descriptionKey);
            }
        }
        string descriptionKey = "";

        public String Features { get; set; }

        /// <summary>
        /// Sets Description directly, bypassing the resource lookup. DescriptionKey stays "" until
        /// assigned, and assigning it then overwrites this text.
        /// </summary>
        public StateMachineLookup(int canon, string desc)
        {
            Description = desc;
            CanonicalValue = canon;
        }

        public StateMachineLookup() { }

        /// <summary>
        /// Mismatches return -1. Matching entries return AdditionalID minus the other's, so 2
        /// against 5 gives -3.
        /// </summary>
        public int CompareTo(StateMachineLookup other)
        {
            int comp = -1;
            if (Description == other.Description && CanonicalValue == other.CanonicalValue && Features == other.Features)
            {
                comp = AdditionalID - other.AdditionalID;
            }

            return comp;
        }

        public override string ToString()
        {
            return string.Format("description = {0}\ncanonical value = {1}\nadditional id = {2}", Description, CanonicalValue, AdditionalID);
        }
    }

    /// <summary>
    /// Marker attribute with no data, allowed on methods only. A method may carry it once, and
    /// overriding methods do not inherit it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ModuleSpecificEnumAttribute : Attribute
    {
        public ModuleSpecificEnumAttribute()
        {

        }
    }

    /// <summary>
    /// Same usage rules as the marker above: methods only, once per method, not inherited.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ExtendedModuleSpecificEnumAttribute : Attribute
    {
        public ExtendedModuleSpecificEnumAttribute()
        {
        }
    }

    /// <summary>
    /// Methods only, once per method, not inherited by overrides. It stores no values.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ModuleSpecificStringDictionaryAttribute : Attribute
    {
        public ModuleSpecificStringDictionaryAttribute()
        {

        }
    }

    /// <summary>
    /// Carries no state, so applying it only tags the method. The usage rules match the other
    /// markers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ModuleSpecificIntDictionaryAttribute : Attribute
    {
        public ModuleSpecificIntDictionaryAttribute()
        {

        }
    }

    /// <summary>
    /// Unlike its neighbours, the class name has no Attribute suffix, so it is applied using its
    /// full name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class ModuleSpecificStateMachineDictionary : Attribute
    {
        public ModuleSpecificStateMachineDictionary()
        {

        }
    }
}
