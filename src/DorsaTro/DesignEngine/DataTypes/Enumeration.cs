/*
 * Defines an enumerated data type for a node network: a set of integer keys, each mapped to an
 * EnumValue that carries a description, a canonical value, a replacement value and a category.
 * Instances come from the static factories, which first look for an existing type of the same name
 * and check it against the requested members, stored length and extend flag. They can also be
 * built from an AttributeList, which a dialog may fill. The Attributes property writes the same
 * attribute keys back out, so a type can be saved and rebuilt. An instance with no members is not
 * concrete and acts as a wildcard in Intersection, which is how Any types match.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using DorsaTro.Attributes;
using DorsaTro.Common.Persistence;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine.DataTypes.Dialog;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Exceptions;
using DorsaTro.ModuleSpecific;

namespace DorsaTro.DesignEngine.DataTypes
{
    /// <summary>
    /// Members are held in enumerationMembers keyed by integer. Only the constructor sets
    /// lowestValue and highestValue. The attribute list is cached until resetAttributes clears it.
    /// </summary>
    [Serializable]
    [SuppressMessage("Microsoft.Usage", "CA2229:ImplementSerializationConstructors")]
    public class Enumeration : DataType<Enumeration>, IEnumerable<KeyValuePair<Int32, EnumValue>>
    {
        private Enumeration(Network network,
            String uniqueName,
            Dictionary<Int32, EnumValue> dict,
            Boolean isInternal, Boolean showWarnings,
            BinaryPersistenceLength storedLength, Boolean canExtend)
            : base(uniqueName, network, isInternal, showWarnings)
        {
            enumerationMembers = new Dictionary<Int32, EnumValue>();
            // Both bounds start at opposite extremes so that the first key sets them both.
            // Example: keys 3, 7 and -1 give lowest -1 and highest 7. With an empty dict the
            // bounds stay at these extremes.
            lowestValue = Int32.MaxValue;
            highestValue = Int32.MinValue;

            this.storedLength = BinaryPersistenceLength.fourBytes;
            this.storedLength = storedLength;
            this.canExtend = canExtend;

            foreach (KeyValuePair<Int32, EnumValue> kvp in dict)
            {
                Int32 key = kvp.Key;
                enumerationMembers.Add(key, kvp.Value);
                lowestValue = Math.Min(lowestValue, key);
                highestValue = Math.Max(highestValue, key);
            }
        }

        /// <summary>
        /// Returns the existing type of this name when its members, stored length and extend flag
        /// pass IsCompatibleWith, and otherwise builds a new one. A name clash with an incompatible
        /// definition throws; the existing type is not replaced.
        /// </summary>
        public static Enumeration ConstructNewInternalType(
            Network n, String uniqueName,
            Dictionary<Int32, EnumValue> dict,
            BinaryPersistenceLength storedLength, Boolean canExtend)
        {
            Enumeration retVal = FindExisting(n, uniqueName);
            if (retVal == null)
            {
                retVal = innerConstructInternalType(n, uniqueName, dict, true,
                    storedLength, canExtend);
            }
            else if (!retVal.IsCompatibleWith(dict, storedLength, canExtend))
            {
                throw new DSEException("Existing type {0} is not compatible with the requested type.", uniqueName);
            }
            return retVal;
        }

        private static Enumeration innerConstructInternalType(
            Network n, String uniqueName,
            Dictionary<Int32, EnumValue> dict,
            Boolean showWarnings,
            BinaryPersistenceLength storedLength, Boolean canExtend)
        {
            // An empty member list is refused here. Any skips this check by calling the
            // constructor directly, and FactoryConstruct fills its attributes from the dialog
            // before reaching this point.
            if (dict.Count == 0)
            {
                throw new DSEException("Empty enumerections not allowed in constructor. Please use dialog to create type.");
            }

            return new Enumeration(n, uniqueName, dict, false, showWarnings, storedLength, canExtend);
        }

        /// <summary>
        /// Wraps each description in an EnumValue through ConvertDictionary, then follows the same
        /// find-or-check path as the EnumValue overload.
        /// </summary>
        public static Enumeration ConstructNewInternalType(Network n, String uniqueName,
            Dictionary<Int32, String> dict,
            BinaryPersistenceLength storedLength, Boolean canExtend)
        {
            return ConstructNewInternalType(n, uniqueName, ConvertDictionary(dict), storedLength, canExtend);
        }

        private static Enumeration innerConstructInternalType(
            Network n, String uniqueName,
            Dictionary<Int32, String> dict,
            Boolean showWarnings,
            BinaryPersistenceLength storedLength, Boolean canExtend)
        {
            return innerConstructInternalType(n, uniqueName, ConvertDictionary(dict), showWarnings, storedLength, canExtend);
        }

        /// <summary>
        /// For each entry, passes the key and its string to the two-argument EnumValue constructor
        /// and stores the result under the same integer key.
        /// </summary>
        public static Dictionary<Int32, EnumValue> ConvertDictionary(Dictionary<Int32, String> dict)
        {
            Dictionary<Int32, EnumValue> enumDeviceType = new Dictionary<int, EnumValue>();
            foreach (KeyValuePair<Int32, String> kvp in dict)
            {
                enumDeviceType.Add(kvp.Key, new EnumValue(kvp.Key, kvp.Value));
            }
            return enumDeviceType;
        }

        /// <summary>
        /// Any looks up anyCache per network. anyInstance is a process-wide counter that gives each
        /// new Any type a distinct name such as Any~1, then Any~2.
        /// </summary>
        private static NetworkDictionary<Enumeration> anyCache = new NetworkDictionary<Enumeration>();
        private static Int32 anyInstance = 1;

        /// <summary>
        /// Construct a new instance of Enumeration that is "Any"
        /// </summary>
        public static Enumeration Any(Network network)
        {
            Enumeration retVal;
            // On a cache miss this creates a fresh internal type with no members. Having no
            // members makes it non-concrete, so Intersection treats it as matching any
            // enumeration.
            if (!anyCache.TryGetValue(network, out retVal))
            {
                // Make up a unique name for this
                String uniqueName = String.Format("Any~{0}", anyInstance);
                anyInstance++;
                // Make an enumeration that has null set
                retVal = new Enumeration(network, uniqueName,
                    new Dictionary<Int32, EnumValue>(), true, true, BinaryPersistenceLength.fourBytes, false);
            }
            return retVal;
        }

        /// <summary>
        /// A type is concrete when it defines at least one member.
        /// </summary>
        public override bool IsConcrete
        {
            get
            {
                return enumerationMembers.Count > 0;
            }
        }

        public override DataType MakeConcrete()
        {
            return this;
        }

        public Boolean IsAMember(Int32 value)
        {
            return enumerationMembers.ContainsKey(value);
        }

        /// <summary>
        /// The guard form of IsAMember(Int32): throws a DSEException naming the type when value is
        /// not a key.
        /// </summary>
        public void CheckIsAMember(Int32 value)
        {
            if (!IsAMember(value))
            {
                throw new DSEException(String.Format("Unable to set ({0}) because it is not a member of enumeration: {1} alias {2}.",
                    FriendlyTypeName,
                    value, Alias));
            }
        }

        /// <summary>
        /// This takes the name variable which was added to this class as an annotation to make the enum more human-friendly.
        /// </summary>
        public Boolean IsAMember(String name)
        {
            // A linear scan that compares descriptions with ==, so the match is case-sensitive and
            // ordinal. Keys are not examined.
            Boolean retval = false;
            foreach (KeyValuePair<Int32, EnumValue> kvp in enumerationMembers)
            {
                if (kvp.Value.Description == name)
                {
                    retval = true;
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// An unknown key makes the dictionary throw KeyNotFoundException. EnumToStringDefault
        /// gives a fallback instead.
        /// </summary>
        public String this[Int32 value]
        {
            get
            {
                return enumerationMembers[value].Description;
            }
        }

        /// <summary>
        /// Returns def for keys that are not members. Example: EnumToStringDefault(99, "?") gives
        /// "?" when 99 is not a member.
        /// </summary>
        public String EnumToStringDefault(Int32 e, String def)
        {
            String retVal = def;
            EnumValue ev;
            if (enumerationMembers.TryGetValue(e, out ev))
            {
                retVal = ev.Description;
            }
            return retVal;
        }


        /// <summary>
        /// The reverse of the indexer: returns the first key whose description equals s, or -1 when
        /// no description matches.
        /// </summary>
        public Int32 StringToEnum(String s)
        {
            Int32 retVal = -1;
            foreach (KeyValuePair<Int32, EnumValue> kvp in enumerationMembers)
            {
                if (kvp.Value.Description.Equals(s))
                {
                    retVal = kvp.Key;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// If one side is non-concrete, the result is the other side, so Any intersected with a
        /// concrete type gives that type. Two concrete types intersect only when they are the same
        /// instance. A DataType that is not an Enumeration gives null.
        /// </summary>
        public override DataType Intersection(DataType other)
        {
            DataType retval = null;
            Enumeration third = other as Enumeration;
            if (third != null)
            {
                if (!IsConcrete)
                {
                    retval = third;
                }
                else if (!third.IsConcrete)
                {
                    retval = this;
                }
                else if (third == this) // The above ensures this is concrete, and third too
                {
                    retval = this;
                }
                // Otherwise, there is no intersection - return null
            }
            // Otherwise, other is not an Enumeration - return null
            return retval;
        }

        /// <summary>
        /// Shows the editing dialog with the current members. Changes are applied only when the
        /// user confirms and the type is not internal. After applying, resetAttributes drops the
        /// cached list so FetchAttributeList rebuilds it from the new members, and OnChanged is
        /// raised.
        /// </summary>
        public override void EditAttributes()
        {
            dlgEnumerationType d = new dlgEnumerationType(Name, IsInternalInstance);
            d.Populate(enumerationMembers);
            if (d.ShowDialog() == DialogResult.OK)
            {
                if (!IsInternalInstance)
                {
                    d.SetEnumMembers(enumerationMembers);
                    resetAttributes();
                    OnChanged();
                }
                // ELSE: Don't allow edit of the Internal instances
            }
            // ELSE: User canceled

            d.Dispose();
        }

        /// <summary>
        /// The stored lengths must be equal. Unless the request allows extension, the member counts
        /// must also match, and every requested entry must then pass
        /// enumDictionaryCompatibleWithThisType. Example: against three members, a request with two
        /// entries and canExtend false fails on count; with canExtend true only those two entries
        /// are checked.
        /// </summary>
        public Boolean IsCompatibleWith(Dictionary<Int32, EnumValue> dict,
            BinaryPersistenceLength storedLength, Boolean canExtend)
        {
            Boolean retval = false;
            if (this.storedLength == storedLength)
            {
                // Have to be sure inner list is compatible with DeviceType
                // If this dictionary has the same count, it has to be appropriate
                // Otherwise it has to have appropriate headers

                if (canExtend || dict.Count == enumerationMembers.Count)
                {
                    retval = enumDictionaryCompatibleWithThisType(dict);
                }
            }
            return retval;
        }

        /// <summary>
        /// Matches on EnumValue.Value rather than on the dictionary key and returns the first
        /// match's canonical value. Throws when no member carries that value.
        /// </summary>
        public Int32 ValueToCanonical(Int32 value)
        {
            foreach (EnumValue ev in enumerationMembers.Values)
            {
                if (ev.Value == value)
                {
                    return ev.CanonicalValue;
                }
            }
            throw new DSEException("Enumerated type {0} value {1} does not appear to be defined.", Name, value);
        }

        /// <summary>
        /// The non-throwing variant. On a miss, canonical echoes the input and the method returns
        /// false: 42 in gives 42 out.
        /// </summary>
        public Boolean TryValueToCanonical(Int32 value, out Int32 canonical)
        {
            foreach (EnumValue ev in enumerationMembers.Values)
            {
                if (ev.Value == value)
                {
                    canonical = ev.CanonicalValue;
                    return true;
                }
            }
            canonical = value;
            return false;
        }

        /// <summary>
        /// The inverse lookup: finds the first member whose canonical value matches. When none
        /// does, value is 0 and the result is false.
        /// </summary>
        public Boolean TryCanonicalToValue(Int32 canonical, out Int32 value)
        {
            Boolean retVal = false;
            value = 0;
            foreach (EnumValue ev in enumerationMembers.Values)
            {
                if (ev.CanonicalValue == canonical)
                {
                    value = ev.Value;
                    retVal = true;
                    break;
                }
            }
            return retVal;
        }

        /// <summary>
        /// An entry fails only when its key is missing here or its EnumValue differs by the !=
        /// operator, and its ReplaceValue also equals its Value. Entries that carry a replacement
        /// are therefore accepted even when absent. The first failure is written to the console and
        /// ends the scan. An empty dict passes.
        /// </summary>
        private Boolean enumDictionaryCompatibleWithThisType(
                        Dictionary<Int32, EnumValue> dict)
        {
            Boolean retval = true;
            foreach (KeyValuePair<Int32, EnumValue> keyVal in dict)
            {
                if ((!enumerationMembers.TryGetValue(keyVal.Key, out EnumValue comparisonEnumValue) || comparisonEnumValue != keyVal.Value)
                    && keyVal.Value.ReplaceValue == keyVal.Value.Value)
                {
                    retval = false;
                    // comparisonEnumValue is null when the key was not found, so a placeholder is
                    // printed instead.
                    String comparison = comparisonEnumValue == null ? "(null)" : comparisonEnumValue.Description;
                    Console.WriteLine("Enums don't match for {0}: {1} != {2}",
                        keyVal.Key, comparison, keyVal.Value.Description);
                    break;
                }
            }
            return retval;
        }

        /// <summary>
        /// Runs the same test as the public IsCompatibleWith, using the members, length and extend
        /// flag that getListFromAttributes parses from attList. Parse errors from that call
        /// propagate to the caller.
        /// </summary>
        protected override Boolean IsCompatibleWith(AttributeList attList)
        {
            Boolean retval = false;
            Dictionary<Int32, EnumValue> dict;
            BinaryPersistenceLength storedLength;
            Boolean canExtend;
            getListFromAttributes(attList, out dict, out storedLength, out canExtend);

            if (this.storedLength == storedLength)
            {
                // Have to be sure inner list is compatible with DeviceType
                // If this dictionary has the same count, it has to be appropriate
                // Otherwise it has to have appropriate headers

                if (canExtend || dict.Count == enumerationMembers.Count)
                {
                    retval = enumDictionaryCompatibleWithThisType(dict);
                }
            }
            return retval;
        }

        #region IEnumerable<KeyValuePair<Int32,EnumValue>> Members

        /// <summary>
        /// Yields key and EnumValue pairs straight from the member dictionary.
        /// </summary>
        public IEnumerator<KeyValuePair<Int32, EnumValue>> GetEnumerator()
        {
            return enumerationMembers.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Yields the dictionary keys, not EnumValue.Value, lazily over the live dictionary.
        /// </summary>
        public IEnumerable<Int32> Values
        {
            get
            {
                foreach (KeyValuePair<Int32, EnumValue> kvp in enumerationMembers)
                {
                    yield return kvp.Key;
                }
            }
        }
        /// <summary>
        /// Set only in the constructor. For a type with no members, LowestValue is Int32.MaxValue
        /// and HighestValue is Int32.MinValue.
        /// </summary>
        public Int32 LowestValue
        {
            get
            {
                return lowestValue;
            }
        }
        public Int32 HighestValue
        {
            get
            {
                return highestValue;
            }
        }

        /// <summary>
        /// The numeric value of the BinaryPersistenceLength member.
        /// </summary>
        public Int32 StoredLength
        {
            get { return (Int32)storedLength; }
        }

        /// <summary>
        /// If a compatible type of this name already exists, it is returned as is. Otherwise a null
        /// list throws, and an empty list opens the dialog to fill it, where cancelling returns
        /// null. The list is then parsed into a new type. createIfUnknown is passed on as the
        /// showWarnings flag.
        /// </summary>
        [DataTypeFactory("Enumerated")] // Existence of this item links to this in DataTypeFactory
        public static DataType FactoryConstruct(Network n, String uniqueName,
            AttributeList attList, Boolean createIfUnknown)
        {
            DataType retVal = FindAndCheckExisting(n, uniqueName, attList);
            if (retVal == null)
            {
                // No match with this name - create if necessary
                try
                {
                    if (attList != null)
                    {
                        if (attList.Count == 0)
                        {
                            // Empty exist list - user has asked to create this
                            // They have specified the name
                            // Show them the dialog
                            dlgEnumerationType tempDialog = new dlgEnumerationType(uniqueName, false);
                            // ShowDialog blocks until the dialog closes. SetAttributes then writes
                            // the entered definition into attList so the parse below reads it.
                            tempDialog.ShowDialog();
                            if (tempDialog.DialogResult == DialogResult.Cancel)
                            {
                                return null;
                            }
                            tempDialog.SetAttributes(attList);
                            tempDialog.Dispose();
                        }

                        Dictionary<Int32, EnumValue> index2Value;
                        BinaryPersistenceLength storedLength;
                        Boolean canExtend;
                        getListFromAttributes(attList, out index2Value, out storedLength, out canExtend);
                        retVal = innerConstructInternalType(n, uniqueName, index2Value, createIfUnknown,
                            storedLength, canExtend);
                    }
                    else
                    {
                        throw new DSEException("Cannot build Enumerated type {0} because attributes are not specified.");
                    }
                }
                catch (FormatException ex)
                {
                    // Int32.Parse in getAttributes raises FormatException for malformed numbers.
                    // It is rethrown here as a DSEException carrying the parser's message.
                    throw new DSEException("Cannot build Enumerated type {0} because attributes are not specified.: " + ex.Message);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Reads enumCount, then Value{i} and Text{i} for each index i. CanonicalValue{i} and
        /// ReplaceWith{i} default to the Value string, and Category{i} defaults to empty. Example:
        /// enumCount 1, Value0 "4" and no CanonicalValue0 give an EnumValue whose value and
        /// canonical value are both 4. A duplicate value makes Dictionary.Add throw
        /// ArgumentException.
        /// </summary>
        private static Dictionary<Int32, EnumValue> getAttributes(AttributeList attList)
        {
            Dictionary<Int32, EnumValue> dictInner = new Dictionary<Int32, EnumValue>();
            Int32 valueCount = Int32.Parse(attList["enumCount"]);

            for (Int32 i = 0; i < valueCount; ++i)
            {
                String valueInString = attList["Value" + Convert.ToString(i)];
                Int32 value = Int32.Parse(valueInString);
                TranslatableString text = attList.GetTranslatableAttributeValueDefault("Text" + Convert.ToString(i), "");
                Int32 canonicalValue = Int32.Parse(attList.GetAttributeValueDefault("CanonicalValue" + Convert.ToString(i), valueInString));
                Int32 replaceWith = Int32.Parse(attList.GetAttributeValueDefault("ReplaceWith" + Convert.ToString(i), valueInString));
                String category = attList.GetAttributeValueDefault("Category" + Convert.ToString(i), "");
                dictInner.Add(value, new EnumValue(text.Key, value, text.Value,
                    canonicalValue, replaceWith,
                    category, // Only applies to KVPs
                    String.Empty // Not applicable here - not used in KVP
                    ));
            }
            return dictInner;
        }

        /// <summary>
        /// A missing StoredByteCount defaults to fourBytes, and a missing CanExtend defaults to
        /// false.
        /// </summary>
        private static void getListFromAttributes(AttributeList attList,
    out Dictionary<int, EnumValue> index2Value, out BinaryPersistenceLength storedLength, out Boolean canExtend)
        {
            storedLength = attList.GetEnumAttributeValueDefault<BinaryPersistenceLength>
                ("StoredByteCount", BinaryPersistenceLength.fourBytes);
            canExtend = attList.GetAttributeValueDefault("CanExtend", false);

            index2Value = Enumeration.getAttributes(attList);
        }

        /// <summary>
        /// Delete the cached attributes
        /// </summary>
        private void resetAttributes()
        {
            cachedAttributeList = null;
        }

        /// <summary>
        /// Get the attribute list for this device type
        /// Cache it if it hasn't been cached, otherwise
        /// return the cache
        /// </summary>
        private AttributeList Attributes
        {
            get
            {
                // Built once from the current members and reused until resetAttributes clears it.
                // CanonicalValue{i} and ReplaceWith{i} are written only when they differ from the
                // value, which matches the defaults getAttributes applies on reading, so a type
                // round-trips. Text{i} holds the description key, and Category is not written.
                if (cachedAttributeList == null)
                {
                    cachedAttributeList = new AttributeList();
                    // The AttributeList gets built whenever an
                    // inner element is added.
                    cachedAttributeList.Add("enumCount",
                        Convert.ToString(enumerationMembers.Count));
                    cachedAttributeList.Add("StoredByteCount", storedLength.ToString());
                    cachedAttributeList.Add("CanExtend", canExtend.ToString());

                    // i numbers members in dictionary enumeration order, independent of their
                    // keys, so Value0 need not be the lowest key.
                    Int32 i = 0;
                    foreach (KeyValuePair<Int32, EnumValue> kvp in enumerationMembers)
                    {
                        cachedAttributeList.Add("Value" + Convert.ToString(i),
                        Convert.ToString(kvp.Key));
                        cachedAttributeList.Add("Text" + Convert.ToString(i), kvp.Value.DescriptionKey);
                        if (kvp.Value.Value != kvp.Value.CanonicalValue)
                        {
                            cachedAttributeList.Add("CanonicalValue" + Convert.ToString(i),
                            kvp.Value.CanonicalValue.ToString());
                        }
                        if (kvp.Value.ReplaceValue != kvp.Value.Value)
                        {
                            cachedAttributeList.Add("ReplaceWith" + Convert.ToString(i),
                            kvp.Value.ReplaceValue.ToString());
                        }
                        ++i;
                    }
                }

                return cachedAttributeList;
            }
        }

        public override AttributeList FetchAttributeList()
        {
            // Returns the cached list object itself.
            return Attributes;
        }

        /// <summary>
        /// These are the attribute key names. The same strings appear as literals in getAttributes,
        /// getListFromAttributes and Attributes.
        /// </summary>
        private const String attValueCount = "enumCount";
        private const String attStoredByteCount = "StoredByteCount";
        private const String attCanExtend = "CanExtend";
        private const String attValue = "Value";
        private const String attText = "Text";
        private const String attCanonical = "CanonicalValue";
        private const String attCategory = "Category";
        private const String attReplaceWith = "ReplaceWith";

        /// <summary>
        /// Enumeration value.
        /// This is the meaning or value usually assigned to a set of bits in the Enumeration.
        /// </summary>
        private Dictionary<Int32, EnumValue> enumerationMembers;
        /// <summary>
        /// Min value in this enumeration - to limit search when needed for Bincode
        /// </summary>
        private Int32 lowestValue;
        /// <summary>
        /// Max value in this enumeration - to limit search when needed for Bincode
        /// </summary>
        private Int32 highestValue;
        /// <summary>
        /// Logical length of the bitfield
        /// </summary>
        private BinaryPersistenceLength storedLength;
        /// <summary>
        /// Type can be extended by user
        /// </summary>
        private Boolean canExtend;

        /// <summary>
        /// This is the AttributeList as derived from stored state
        /// </summary>
        private AttributeList cachedAttributeList;
    }
}
