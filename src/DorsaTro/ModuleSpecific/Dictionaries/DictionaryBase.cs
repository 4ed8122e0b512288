using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Linq;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Exceptions;

namespace DorsaTro.ModuleSpecific.Dictionaries
{
  /// <summary>
  /// Template implementation for a dictionary.
  /// </summary>
  /// <purpose type="document">
  /// This is the code implementation for the base dictionary class used in the code behind for creating dictionaries.
  /// For details see
  /// -> WinDbEditUt.HelpText\CategoryDictionaries.md
  /// -> WinDbEditUt.HelpText\ModuleSpecificDictionaries.md
  /// -> DorsaTro.DictionaryBuilder\Code\Templates\DictionaryBase.cs
  /// </purpose>
  public class DictionaryBase<T> : IModuleDictionary where T : IComparable<T>
  {

    #region " -- declarations -- "

    /// <summary>
    /// Element and attribute names of the dictionary items in the module specific files.
    /// </summary>
    protected const string ITEM_ELEMENT_NAME = "item";
    protected const string KEY_ATTRIBUTE = "key";
    protected const string CANONICALVALUE_ATTRIBUTE = "canonicalValue";
    protected const string DESCRIPTIONKEY_ATTRIBUTE = "descriptionKey";
    protected const string CATEGORYKEY_ATTRIBUTE = "categoryKey";
    protected const string FEATURES_ATTRIBUTE = "features";
    protected const string HIDDEN_ATTRIBUTE = "hidden";
    protected const string DISPLAYORDER_ATTRIBUTE = "displayOrder";
    protected const string ADDITIONAL_ID_ATTRIBUTE = "additionalID";
    protected const string ADDITIONAL_DATA_ATTRIBUTE = "additionalData";
    protected const string LOOKUPTYPE_ATTRIBUTE = "lookupType";
    protected const string ALIASGROUP_ATTRIBUTE = "aliasGroup";

    private Dictionary<int, T> m_Dictionary;

    /// <summary>
    /// Keyed by the enum value (the item index), not the canonical value; canonical uniqueness is
    /// checked separately by ValidateEnumDictionary.
    /// </summary>
    private readonly Dictionary<int, EnumValue> m_EnumDictionary;


    /// <summary>
    /// Backing field for the name property value
    /// </summary>
    private string m_Name;

    /// <summary>
    /// Backing field for the flag telling whether this dictionary can be extended.
    /// </summary>
    private bool m_CanExtend;

    /// <summary>
    /// Set from whether persistenceLength parsed, and forced to true by several subclasses; when
    /// false, every AddTo*EnumDictionary call adds nothing.
    /// </summary>
    private bool m_EnumRegistrationRequired;

    /// <summary>
    /// The persistence length of the data being stored in this dictionary (1, 2, or 4 bytes)
    /// </summary>
    private BinaryPersistenceLength m_PersistenceLength;

    #endregion

    #region " -- properties -- "

    /// <summary>
    /// Gets or sets the name of the dictionary.
    /// </summary>
    /// <value>
    /// The name.
    /// </value>
    public string Name
    {
      get { return m_Name; }
      set { m_Name = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="DictionaryBase{T}"/> is extendable.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance can be extended; otherwise, <c>false</c>.
    /// </value>
    public bool CanExtend
    {
      get { return m_CanExtend; }
      set { m_CanExtend = value; }
    }

    /// <summary>
    /// Gets or sets the persistence length of the data being stored in this dictionary (in number of bytes)
    /// </summary>
    /// <value>The length of the persistence.</value>
    public BinaryPersistenceLength PersistenceLength
    {
      get { return m_PersistenceLength; }
      set { m_PersistenceLength = value; }
    }

    /// <summary>
    /// Gets the dictionary containing the required types for this dictionary.
    /// </summary>
    /// <purpose>
    /// This property stores the unit info structures that define the types for use in all of the modules.
    /// It is created when the module is downloaded and opened on the client side. The types are needed by the dictionaries
    /// to create their index values. Once the types (and eventually categories) are downloaded and opened, they can
    /// be used to create the dictionaries that map indexes to table entries, values to descriptions, etc. There
    /// are also text serializers and deserializers that can read/write dictionaries to/from XML files.
    ///
    /// The available types are registered with the <see cref="VersionManager"/>.
    /// </purpose>
    public Dictionary<int, T> Dictionary
    {
      get
      {
        // The live dictionary is returned, not a copy, so callers can change its contents.
        return m_Dictionary;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether [enum registration required].
    /// </summary>
    /// <value>
    ///   <c>true</c> if [enum registration required]; otherwise, <c>false</c>.
    /// </value>
    public bool EnumRegistrationRequired
    {
      get { return m_EnumRegistrationRequired; }
      set { m_EnumRegistrationRequired = value; }
    }

    /// <summary>
    /// Gets the dictionary enum dictionary.
    /// </summary>
    /// <value>The dictionary enum dictionary.</value>
    public Dictionary<int, EnumValue> EnumDictionary
    {
      get { return m_EnumDictionary; }
    }

    #endregion

    #region " -- creation -- "

    /// <summary>
    /// Initializes a new instance of the <see cref="DictionaryBase{T}"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    public DictionaryBase(XElement xml)
    {
      m_Dictionary = new Dictionary<int, T>();
      m_EnumDictionary = new Dictionary<int, EnumValue>();
      Name = (string)xml.Attribute(XNames.dictionaryName);
      ReadCategory(xml);
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DictionaryBase{T}"/> class.
    /// </summary>
    /// <param name="xml">The XML.</param>
    /// <param name="name">The name.</param>
    public DictionaryBase(XElement xml, string name)
    {
      m_Dictionary = new Dictionary<int, T>();
      m_EnumDictionary = new Dictionary<int, EnumValue>();
      Name = name;
      ReadCategory(xml);
    }

    #endregion

    #region " -- methods -- "

    /// <summary>
    /// Reads the category.
    /// </summary>
    /// <param name="xml">The XML.</param>
    protected void ReadCategory(XElement xml)
    {
      // create the collections from the passed XElement object
      bool canExtend;
      // A missing or unparsable canExtend attribute counts as false.
      CanExtend = bool.TryParse((string)xml.Attribute(XNames.canExtend), out canExtend) ? canExtend : false;

      BinaryPersistenceLength persistenceLength;
      // A parsable persistenceLength both sets the length and turns on enum registration;
      // otherwise the length keeps its current value.
      EnumRegistrationRequired = Enum.TryParse((string) xml.Attribute(XNames.persistenceLength), out persistenceLength);
      this.PersistenceLength = this.EnumRegistrationRequired ? persistenceLength : this.PersistenceLength;
    }

    /// <summary>
    /// Looks up.
    /// </summary>
    /// <returns></returns>
    public LookupDictionary<T> LookupDictionary()
    {
      // The lookup wraps this same dictionary instance, so later additions here are visible
      // through it.
      return new LookupDictionary<T>(Dictionary);
    }

    /// <summary>
    /// Adds to dictionary.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    protected void AddToDictionary(int index, T value)
    {
      // validate the index value has not been used already, if so throw an exception
      if (Dictionary.ContainsKey(index))
      {
        // Duplicate indexes are rejected instead of overwritten.
        throw new DSEException("The index '{0}' cannot be added to the dictionary object of type {1}, because value {2} is already present.", index, GetType().FullName, value);
      }

      Dictionary.Add(index, value);
    }

    /// <summary>
    /// Adds to translatable enum dictionary.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    /// <param name="description">The description.</param>
    /// <param name="canonicalValue">The canonical value.</param>
    /// <param name="context">The context.</param>
    protected void AddToTranslatableEnumDictionary(string index, int value, string description, int canonicalValue, string context)
    {
      // Nothing is recorded unless registration is required, so subclasses that need enum entries
      // must set the flag before adding.
      if (EnumRegistrationRequired)
      {
        // validate the index value has not been used already, if so throw an exception
        if (EnumDictionary.ContainsKey(value))
        {
          throw new DSEException("The index '{0}' cannot be added to the dictionary enum object of type {1}, because description {2} is already present.", value, GetType().FullName, description);
        }

        EnumDictionary.Add(value, new EnumValue(index, value, description, canonicalValue, context));
      }
    }

    /// <summary>
    /// Adds to translatable enum dictionary.
    /// </summary>
    /// <param name="index">The index.</param>
    /// <param name="value">The value.</param>
    /// <param name="description">The description.</param>
    /// <param name="canonicalValue">The canonical value.</param>
    /// <param name="context">The context.</param>
    /// <param name="features">The string of features.</param>
    protected void AddToTranslatableEnumDictionary(string index, int value, string description, int canonicalValue, string context, string features)
    {
      if (EnumRegistrationRequired)
      {
        // validate the index value has not been used already, if so throw an exception
        if (EnumDictionary.ContainsKey(value))
        {
          throw new DSEException("The index '{0}' cannot be added to the dictionary enum object of type {1}, because description {2} is already present.", value, GetType().FullName, description);
        }

        EnumDictionary.Add(value, new EnumValue(index, value, description, canonicalValue, context, features));
      }
    }

    /// <summary>
    /// Adds to enum dictionary.
    /// </summary>
    /// <param name="value">The value.</param>
    /// <param name="description">The description.</param>
    /// <param name="canonicalValue">The canonical value.</param>
    protected void AddToEnumDictionary(int value, string description, int canonicalValue)
    {
      if (EnumRegistrationRequired)
      {
        // validate the index value has not been used already, if so throw an exception
        if (EnumDictionary.ContainsKey(value))
        {
          throw new DSEException("The index '{0}' cannot be added to the dictionary enum object of type {1}, because description {2} is already present.", value, GetType().FullName, description);
        }

        // Untranslated entries carry an empty key.
        EnumDictionary.Add(value, new EnumValue(String.Empty, value, description, canonicalValue));
      }
    }

    /// <summary>
    /// Validates the index of the enum dictionary.
    /// </summary>
    protected void ValidateEnumDictionary()
    {
      // Validate the enum dictionary
      int? dupCanonicalValue = FindDuplicateCanonicalValue(this.m_EnumDictionary.Values);
      if (dupCanonicalValue.HasValue)
      {
        throw new DSEException("Dictionary {0} contains duplicate canonical values of {1}", this.Name, dupCanonicalValue.Value);
      }
    }

    /// <summary>
    /// Finds the duplicate canonical value.
    /// </summary>
    /// <param name="enumValues">The enum values.</param>
    /// <returns></returns>
    private static int? FindDuplicateCanonicalValue(IEnumerable<EnumValue> enumValues)
    {
      int? duplicateValue = null;

      Dictionary<int, bool> seen = new Dictionary<int, bool>();

      foreach (EnumValue enumValue in enumValues)
      {
        int id = enumValue.CanonicalValue;
        // The dictionary is used only as a set of canonical values already seen.
        if (seen.ContainsKey(id))
        {
          duplicateValue = id;
          break;
        }

        seen[id] = true;
      }

      return duplicateValue;
    }

    #endregion
  }
}
