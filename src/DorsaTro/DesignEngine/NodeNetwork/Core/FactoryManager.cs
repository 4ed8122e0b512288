/*
 * Holds one network's factories for units, data types, type specifications and nodes, plus its
 * named lookup dictionaries, flag sets and string parameters, and can chain to a parent manager. A
 * child builds its own factories linked to the parent's factories, but shares the parent's flag
 * sets and parameter table outright, while dictionaries are searched parent first. LoadFrom reads
 * unit and data type definitions and parameters from XML, and SaveTo writes back dynamic aliases
 * and non-main parameters. Parameters feed SubstituteString, and the dictionaries feed text and
 * MIB dump files that also check alarm state translations.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using System.Xml;

using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.Units;
using System.Reflection;
using DorsaTro.Attributes;
using DorsaTro.ModuleSpecific.Dictionaries;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using DorsaTro.Internationalization.Resources;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core {
    /// <summary>
    /// Manages instances of classes implementing the following factories
    /// and manages dictionaries.
    /// 
    /// The factories are:
    /// 
    /// * DataType factory
    /// * TypeSpecification factory
    /// * Unit factory
    /// * Node factory
    /// 
    /// Each factory is specialized to produce classes derived from
    /// a particular type. For example, the DataType factory produces
    /// classes derived from the DataType abstract base class; the TypeSpecification
    /// factory produces classes derived from the TypeSpecification abstract base class;
    /// the Unit factory produces classes derived from the Unit abstract base class,
    /// and the Node factory produces classes derived from the Node abstract base class.
    /// 
    /// Within a given factory, each class is registered together with an alias (a name) and
    /// a corresponding constructor used to create new instances of the class.
    /// </summary>
    public class FactoryManager : IDisposable {
        /// <summary>
        /// Pass a null parent for a root manager. Each factory is a new object chained to the
        /// parent's matching factory, but flags, stringFlags and parameterTable are the parent's
        /// very instances, so a parameter imported through a child lands in the root's table and is
        /// seen by every manager in the chain.
        /// </summary>
        public FactoryManager( Network network, FactoryManager parent ) {
            dictionaries = new Dictionary<string, Object>();
            this.network = network;
            this.parent = parent;
            unitFactory = new UnitFactory( network, parent == null ? null : parent.unitFactory );
            dataTypeFactory = new NetworkDataTypeFactory( network, parent == null ? null : parent.dataTypeFactory );
            typeSpecificationFactory = new TypeSpecificationFactory( network, parent == null ? null : parent.typeSpecificationFactory );
            nodeFactory = new NodeFactory( network, parent == null ? null : parent.nodeFactory );
            flags = ( parent == null ) ? new NetworkFlags() : parent.flags;
            stringFlags = ( parent == null ) ? new NetworkFlags<string>() : parent.stringFlags;
            parameterTable = ( parent == null ) ? new Dictionary<string, Parameter>() : parent.parameterTable;
        }
        #region Disposal (supports the "using" keyword)
        /// <summary>
        /// Releases the two flag sets; when this manager has a parent these are the same instances
        /// the parent holds.
        /// </summary>
        public void Dispose() {
            flags.Dispose();
            stringFlags.Dispose();
        }
        #endregion

        /// <summary>
        /// Hands the assembly to all four factories, to the network's type description resolver and
        /// to the static ModuleSpecificDataTypes instance, whose registration is not scoped to this
        /// network.
        /// </summary>
        public void RegisterPrivateAssembly( Assembly assembly ) {
            unitFactory.RegisterPrivateAssembly( assembly );
            dataTypeFactory.RegisterPrivateAssembly( assembly );
            typeSpecificationFactory.RegisterPrivateAssembly( assembly );
            nodeFactory.RegisterPrivateAssembly( assembly );
            TypeDescriptionResolver.RegisterPrivateAssembly( network, assembly );
            ModuleSpecificDataTypes.Instance.RegisterPrivateAssembly( assembly );
        }

        /// <summary>
        /// Each attribute of the node becomes a parameter named by the attribute name. The first
        /// definition of a name wins: a later import with the same name, even from another manager
        /// sharing the table, is ignored. A null node is a no-op.
        /// </summary>
        public void ImportParameters( XmlNode doc, bool main ) {
            if ( doc != null ) {
                foreach ( XmlAttribute attr in doc.Attributes ) {
                    if ( !parameterTable.ContainsKey( attr.Name ) ) {
                        Parameter p = new Parameter( attr.Name, attr.Value, main );
                        parameterTable[p.Alias] = p;
                    }
                }
            }
        }

        /// <summary>
        /// Child elements are found by their tag in the current language; the XmlNode indexer
        /// yields null when a section is absent, so each section is optional. Every construction
        /// info the factory parses is run through its constructor with the main flag passed on.
        /// Units are built first, then data types, then parameters.
        /// </summary>
        public void LoadFrom( XmlNode doc, bool main ) {
            // Read all derived Unit definitions
            XmlNode units = doc[DNConstants.Instance.XMLTAGLiteral.Units[DNConstants.Instance.CurrentLanguage]];
            if ( units != null ) {
                foreach ( UnitFactory.ConstructionInfo element in unitFactory.Load( units ) ) {
                    element.Constructor( network, element.AliasName, element.Attributes, main );
                }
            }

            // Read all derived Datatype definitions
            XmlNode datatypes = doc[DNConstants.Instance.XMLTAGLiteral.DataTypes[DNConstants.Instance.CurrentLanguage]];
            if ( datatypes != null ) {
                foreach ( NetworkDataTypeFactory.ConstructionInfo element in dataTypeFactory.Load( datatypes ) ) {
                    element.Constructor( network, element.AliasName, element.Attributes, main );
                }
            }

            // Read all constant definitions
            XmlNode parameters = doc[DNConstants.Instance.XMLTAGLiteral.Parameters[DNConstants.Instance.CurrentLanguage]];
            // ImportParameters tolerates a null node, so no check is needed here.
            ImportParameters( parameters, main );
        }

        /// <summary>
        /// Writes three child elements under the given element, using the same localized tags
        /// LoadFrom looks up, so the output can be read back by LoadFrom.
        /// </summary>
        public void SaveTo( XmlElement doc ) {
            XmlElement units = doc.OwnerDocument.CreateElement( DNConstants.Instance.XMLTAGLiteral.Units[DNConstants.Instance.CurrentLanguage] );
            unitFactory.SaveDynamicAliases( units );
            doc.AppendChild( units );
            XmlElement dataTypes = doc.OwnerDocument.CreateElement( DNConstants.Instance.XMLTAGLiteral.DataTypes[DNConstants.Instance.CurrentLanguage] );
            dataTypeFactory.SaveDynamicAliases( dataTypes );
            doc.AppendChild( dataTypes );
            XmlElement parameters = doc.OwnerDocument.CreateElement( DNConstants.Instance.XMLTAGLiteral.Parameters[DNConstants.Instance.CurrentLanguage] );
            // Parameters imported with main set are left out; for example a table holding A (main)
            // and B (not main) saves only B as an attribute.
            foreach ( Parameter p in parameterTable.Values ) {
                if ( !p.Main )
                    parameters.SetAttribute( p.Alias, p.Value );
            }
            doc.AppendChild( parameters );
        }

        public Node CreateNode( string factoryName, string aliasName, AttributeList attrs ) {
            return nodeFactory.Create( factoryName, aliasName, attrs );
        }
        public Node CreateNewNode( string factoryName, string name ) {
            return nodeFactory.CreateNewNode( factoryName, name );
        }

        /// <summary>
        /// Returns null when no constructor is registered for typeName, unlike
        /// RetrieveTypeSpecification, which throws.
        /// </summary>
        internal TypeSpecification CreateTypeSpecification( string typeName, string typeDescrAlias ) {
            TypeSpecification result = null;
            TypeSpecificationFactory.Constructor constructor = typeSpecificationFactory.ConstructorFor( typeName );
            if ( constructor != null ) {
                result = constructor( network, typeDescrAlias );
            }
            return result;
        }

        /// <summary>
        /// Builds the data type with an empty attribute list and main set to false; the created
        /// object is not returned.
        /// </summary>
        public void CreateNewDataType( string typeName, string name ) {
            dataTypeFactory.ConstructorFor( typeName )( network, name, new AttributeList(), false );
        }

        /// <summary>
        /// Searches the whole parent chain before this manager, so an ancestor's dictionary of the
        /// same name shadows a local one. A stored entry of another element type counts as not
        /// found, and dictionary is left null in that case.
        /// </summary>
        public bool TryFindDictionary<T>( string name, out LookupDictionary<T> dictionary ) where T : IComparable<T> {
            bool found = false;
            dictionary = null;
            if ( parent != null )
                found = parent.TryFindDictionary( name, out dictionary );
            if ( !found ) {
                Object obj;
                if ( dictionaries.TryGetValue( name, out obj ) ) {
                    dictionary = obj as LookupDictionary<T>;
                    found = dictionary != null;
                }
            }
            return found;
        }

        /// <summary>
        /// Throws KeyNotFoundException carrying the name when TryFindDictionary fails.
        /// </summary>
        public LookupDictionary<T> FindDictionary<T>( string name ) where T : IComparable<T> {
            LookupDictionary<T> result;
            if ( !TryFindDictionary( name, out result ) )
                throw new KeyNotFoundException( name );
            return result; // Note we throw if not found
        }

        /// <summary>
        /// Only the direct parent's own dictionaries are checked, not its ancestors. When the
        /// parent already holds this name, the parent's dictionary must report IsSuperSetOf for the
        /// new one or a DSEException is thrown; either way nothing is stored here, so lookups keep
        /// returning the parent's dictionary. Otherwise the entry is added or replaced locally.
        /// </summary>
        public void RegisterDictionary<T>( string name, LookupDictionary<T> dictionary ) where T : IComparable<T> {
            Object obj;
            if ( parent != null && parent.dictionaries.TryGetValue( name, out obj ) ) { // There's an existing dictionary with that name
                if ( !( obj as LookupDictionary<T> ).IsSuperSetOf( dictionary ) ) {
                    throw new DSEException( "When defining a dictionary child of a model dictionary, it must be a superset of the parent. Error when defining child dictionaryy for {0}", name );
                }
            } else { // Register it
                dictionaries[name] = dictionary;
            }
        }

        /// <summary>
        /// Writes every local dictionary to a text file, then alarm states in ordered and array
        /// form and engineering units in array form. A missing alarm state translation is written
        /// as a placeholder, and the exception comes only after the file is closed, so the full
        /// dump is still on disk.
        /// </summary>
        public void DumpDictionaryContents( string filename ) {
            StreamWriter writer = File.CreateText( filename );
            // These five are built from enumeration data types only when absent, so they appear in
            // the listing below.
            FillEnumeratedDictionary( "DGAlarmNames" );
            FillEnumeratedDictionary( "AlarmStates" );
            FillEnumeratedDictionary( "AlarmPriorities" );
            FillEnumeratedDictionary( "EngineeringUnits" );
            FillEnumeratedDictionary( "GenericUnits" );
            // Dictionaries are listed by key and entries by ID in ascending order, giving a stable
            // file to compare between runs.
            foreach ( String key in dictionaries.Keys.OrderBy( x => x ) ) {
                ILookupDictionary d = dictionaries[key] as ILookupDictionary;
                writer.WriteLine( "" );
                writer.WriteLine( String.Format( "Dictionary '{0}' content", key ) );
                foreach ( int id in d.IDs.OrderBy( x => x ) ) {
                    String extra = String.Empty;
                    if ( d is LookupDictionary<String> ) { // Internationalization
                        extra = String.Format( "{0}", id );
                    }
                    writer.WriteLine( String.Format( "{0}: '{1}'{2}", id, d.FromIndex( id ), extra ) );
                }
                writer.WriteLine( "end of content" );
            }
            bool error = false;
            Dictionary<int, String> alarmStates = new Dictionary<int, string>();
            {
                Object stored;
                // The translation key is "StateIsNamed" followed by the state's value, not its ID.
                // Each text found is kept in alarmStates for the array form below, so this block
                // must run first.
                if ( dictionaries.TryGetValue( "AlarmStates", out stored ) ) { // Save and check the states in order, and then go back and do it again in grouped
                    LookupDictionary<int> dict = stored as LookupDictionary<int>;
                    if ( dict != null ) {
                        writer.WriteLine();
                        writer.WriteLine( "Dictionary 'AlarmStates' in ordered form" );
                        foreach ( int id in dict.IDs.OrderBy( x => x ) ) {
                            int value = dict[id];
                            string text = PELRETOResources.Translate( DNConstants.Instance.DataTypes.Alarm, "StateIsNamed" + value );
                            if ( String.IsNullOrEmpty( text ) ) {
                                error = true;
                                text = "*****MISSING*****";
                                Console.WriteLine( "Missing translation for DSV.3.0 Alarm data type {0} with AlarmComponent value of {1}", id, text, value );
                            }
                            writer.WriteLine( String.Format( "{0}: '{1}'({2})", id, text, value ) );
                            alarmStates[id] = text;
                        }
                        writer.WriteLine( "end of content" );
                    }
                }
                // Writes one line per ID from zero to the highest ID, so line i of the array is
                // the state with ID i. For example IDs 0 and 2 give the text for 0, a blank line,
                // then the text for 2.
                if ( dictionaries.TryGetValue( "AlarmStates", out stored ) ) { // Like DC / MIB third party coding - write array in ordered form
                    LookupDictionary<int> dict = stored as LookupDictionary<int>;
                    if ( dict != null ) {
                        int maxId = dict.IDs.Max();
                        writer.WriteLine();
                        writer.WriteLine( "Dictionary 'AlarmStates' in ordered array form - maximum ID is {0}", maxId );
                        for ( int i = 0; i <= maxId; ++i ) {
                            if ( alarmStates.ContainsKey( i ) ) {
                                writer.WriteLine( alarmStates[i] );
                            } else {
                                writer.WriteLine(); // This permits the bacnet code to work even outside 'safe' indices
                            }
                        }
                    }
                    // These closing lines are written whenever an AlarmStates entry exists, even
                    // if it is not an int dictionary.
                    writer.WriteLine( "end of array" );
                    writer.WriteLine( "end of content" );
                }
                // Same gap-filling layout as the alarm state array, but the text comes straight
                // from the dictionary rather than from translations.
                if ( dictionaries.TryGetValue( "EngineeringUnits", out stored ) ) { // Like For DC / MIB third party coding - write array in ordered form
                    LookupDictionary<string> dict = stored as LookupDictionary<string>;
                    if ( dict != null ) {
                        int maxId = dict.IDs.Max();
                        writer.WriteLine( "" );
                        writer.WriteLine( "Dictionary 'EngineeringUnits' in ordered array form - maximum ID is {0}", maxId );
                        writer.WriteLine( "* NOTE: The use of 'EngineeringUnits' has been deprecated. *" );
                        writer.WriteLine( "Feel free to remove this list and the associated mixing units table." );
                        for ( int i = 0; i <= maxId; ++i ) {
                            if ( dict.Contains( i ) ) {
                                writer.WriteLine( dict.FromIndex( i ) );
                            } else {
                                writer.WriteLine(); // This permits the bacnet code to work even outside 'safe' indices
                            }
                        }
                        writer.WriteLine( "end of array" );
                        writer.WriteLine( "end of content" );
                    }
                }
            }
            writer.Close();
            if ( error ) {
                throw new DSEException( "*******Missing translation for Alarm data type(s) with AlarmComponent*******" );
            }
        }
        /// <summary>
        /// Named states are numbered from 4096 upward; for example bacIndex 3 gives the index text
        /// "4099".
        /// </summary>
        public static List<String> GetNamedAlarmMibText( String tableText, int bacIndex ) {
            String bacIndexValue = String.Format( "{0}", 4096 + bacIndex );
            return GenerateAlarmMibText( tableText, bacIndexValue, true );
        }
        /// <summary>
        /// Unnamed alarm names use the 8192 range, so bacIndex 3 gives "8195" and does not collide
        /// with the named range.
        /// </summary>
        public static List<String> GetUnnamedAlarmMibText( String tableText, int bacIndex ) {
            String bacIndexValue = String.Format( "{0}", 8192 + bacIndex );
            return GenerateAlarmMibText( tableText, bacIndexValue, false );
        }
        /// <summary>
        /// Produces the six lines of an SNMP MIB OBJECT-TYPE definition for one alarm state text.
        /// </summary>
        static List<String> GenerateAlarmMibText( String tableText, String bacIndexValue, bool named ) {
            String baseString = "dgAlarmStateIs";
            if ( named ) {
                baseString = "StateIs";
            }
            // Spaces are stripped for the object name only; for example a named "High Alarm" gives
            // "StateIsNamedHighAlarm", and unnamed gives "dgAlarmStateIsNamedHighAlarm". The
            // description keeps the text with its spaces.
            String alarmStateTable = String.Format( "{0}Named{1}", baseString, tableText.Replace( " ", "" ) );
            List<String> mibText = new List<string>();
            mibText.Add( String.Format( @"{0}             OBJECT-TYPE", alarmStateTable ) );
            mibText.Add( string.Format( @"   SYNTAX               DisplayString" ) );
            mibText.Add( string.Format( @"   STATUS               current" ) );
            mibText.Add( string.Format( @"   DESCRIPTION" ) );
            mibText.Add( string.Format( @"   ""{0}""", tableText ) );
            // Doubled braces are format escapes, so this yields a line like "::=
            // {dgAlarmStateTable 4099}".
            mibText.Add( string.Format( @" ::= {{dgAlarmStateTable {0}}}", bacIndexValue ) );
            return mibText;
        }
        /// <summary>
        /// Writes unnamed alarm name entries first, then four blank lines, then named entries for
        /// every alarm state, with the same missing translation handling and throw-after-close as
        /// DumpDictionaryContents.
        /// </summary>
        public void DumpMIBFile( string filename ) {
            bool error = false;
            StreamWriter writer = File.CreateText( filename );
            Object p;
            if ( dictionaries.TryGetValue( "MIBDGAlarmNames", out p ) ) {
                LookupDictionary<String> d = p as LookupDictionary<String>;
                if ( dictionaries.TryGetValue( "MIBDGAlarmNamesIndices", out p ) ) {
                    LookupDictionary<int> d2 = p as LookupDictionary<int>;
                    // Names and their numeric indices are two dictionaries paired by ID; the
                    // index, not the ID, sets the MIB number.
                    foreach ( int id in d.IDs.OrderBy( x => x ) ) {
                        int index = d2[id];
                        foreach ( String s in GetUnnamedAlarmMibText( d[id], index ) ) {
                            writer.WriteLine( s );
                        }
                    }
                }
            }
            if ( dictionaries.TryGetValue( "AlarmStates", out p ) ) { // Write common text
                LookupDictionary<int> d = p as LookupDictionary<int>;
                if ( d != null ) {
                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine();
                    writer.WriteLine();
                    foreach ( int id in d.IDs.OrderBy( x => x ) ) { // Named
                        int value = d[id];
                        string text = PELRETOResources.Translate( DNConstants.Instance.DataTypes.Alarm, "StateIsNamed" + value );
                        if ( String.IsNullOrEmpty( text ) ) {
                            error = true;
                            text = "*****MISSING*****";
                            Console.WriteLine( "Missing translation for DSV.3.0 Alarm data type {0} with AlarmComponent value of {1}", id, text, value );
                        }
                        // The state's value serves both as the translation key suffix and as the
                        // MIB index.
                        foreach ( String s in GetNamedAlarmMibText( text, value ) ) {
                            writer.WriteLine( s );
                        }
                    }
                }
            }
            writer.Close();
            if ( error ) {
                throw new DSEException( "*******Missing translation for Alarm data type(s) with AlarmComponent*******" );
            }
        }

        /// <summary>
        /// An existing dictionary of this name is left untouched. Otherwise the enumeration of that
        /// name, if the network has one, is copied value to name into a new string dictionary; if
        /// there is none, nothing is registered.
        /// </summary>
        private void FillEnumeratedDictionary( String dictName ) {
            if ( !dictionaries.ContainsKey( dictName ) ) {
                Enumeration e = DataType<Enumeration>.FindExisting( network, dictName );
                if ( e != null ) {
                    Dictionary<int, String> d = new Dictionary<int, string>();
                    foreach ( int i in e.Values.OrderBy( x => x ) ) {
                        d[i] = e[i];
                    }
                    dictionaries[dictName] = new LookupDictionary<string>( d );
                }
            }
        }

        /// <summary>
        /// Scans the registered type specifications for an exact, case-sensitive name match and
        /// builds one with the description; an unknown name throws.
        /// </summary>
        public TypeSpecification RetrieveTypeSpecification( string name, string description ) {
            foreach ( KeyValuePair<string, TypeSpecificationFactory.Constructor> constructor in typeSpecificationFactory.RegisteredItems() ) {
                if ( constructor.Key == name ) {
                    return constructor.Value( network, description );
                }
            }
            throw new System.Exception( "Invalid type specification name" );
        }

        //******************
        // Property accessors
        //******************
        public IDynamicObjectFactory<DataType> DataTypeFactory { get { return dataTypeFactory; } }
        /// <summary>
        /// Exposed as IObjectFactory, the non-dynamic interface, unlike the data type and unit
        /// factories.
        /// </summary>
        public IObjectFactory<TypeSpecification> TypeSpecFactory { get { return typeSpecificationFactory; } }
        public IDynamicObjectFactory<Unit> UnitFactory { get { return unitFactory; } }

        /// <summary>
        /// The factory key is the module-specific prefix joined to the element's type attribute,
        /// and the name attribute names the unit. Both are removed from the attribute list so only
        /// the remaining settings reach the constructor, which is called with main set to true. A
        /// missing type attribute casts to null, so the key becomes the bare prefix.
        /// </summary>
        public Unit CreateModuleSpecificUnit( XElement element ) {
            string typeName = DNConstants.Instance.ModuleSpecific_Prefix + (String)element.Attribute( DNConstants.Instance.ATTRLiteral.Type );
            String unitName = (String)element.Attribute( DNConstants.Instance.ATTRLiteral.Name );
            AttributeList attrs = new AttributeList( element );
            attrs.Remove( DNConstants.Instance.ATTRLiteral.Type );
            attrs.Remove( DNConstants.Instance.ATTRLiteral.Name );
            return unitFactory.ConstructorFor( typeName )( network, unitName, attrs, true );
        }
        /// <summary>
        /// Same steps as CreateModuleSpecificUnit, using the data type factory.
        /// </summary>
        public DataType CreateModuleSpecificDataType( XElement element ) {
            string typeName = DNConstants.Instance.ModuleSpecific_Prefix + (String)element.Attribute( DNConstants.Instance.ATTRLiteral.Type );
            String name = (String)element.Attribute( DNConstants.Instance.ATTRLiteral.Name );
            AttributeList attrs = new AttributeList( element );
            attrs.Remove( DNConstants.Instance.ATTRLiteral.Type );
            attrs.Remove( DNConstants.Instance.ATTRLiteral.Name );
            return dataTypeFactory.ConstructorFor( typeName )( network, name, attrs, true );
        }

        public IObjectFactory<Node> NodeFactory { get { return nodeFactory; } }

        public NetworkFlags Flags {
            get { return flags; }
        }

        public NetworkFlags<String> StringFlags {
            get { return stringFlags; }
        }

        /// <summary>
        /// Null or empty input returns String.Empty. "_TRANS_" becomes a single underscore and
        /// "_P_name_P_" becomes that parameter's value; for example with Size set to 10,
        /// "Tank_P_Size_P_" becomes "Tank10".
        /// </summary>
        public String SubstituteString( String source ) {
            String result = String.Empty;
            if ( !String.IsNullOrEmpty( source ) ) {
                // Since \w matches underscores, the greedy name backtracks to the longest run that
                // is still followed by "_P_".
                result = Regex.Replace( source, @"(?:(_TRANS_)|_P_([\w$]+)_P_)", new MatchEvaluator( MatchTransformer ) );
            }
            return result;
        }

        /// <summary>
        /// Group 1 is the "_TRANS_" alternative and group 2 the parameter name.
        /// </summary>
        private String MatchTransformer( Match match ) {
            String result;
            if ( match.Groups[1].Success ) {
                result = "_";
            } else if ( match.Groups[2].Success ) {
                Parameter p;
                if ( parameterTable.TryGetValue( match.Groups[2].Value, out p ) ) {
                    // A value starting with the translation prefix is used whole as a resource
                    // key, and the looked-up text replaces it.
                    if ( p.Value.StartsWith( DNConstants.Instance.TranslationPrefix ) ) {
                        result = PELRETOResources.NetworkResources.GetString( p.Value );
                    } else {
                        result = p.Value;
                    }
                } else {
                    // An unknown name drops the P markers but keeps single underscores around it,
                    // so "_P_X_P_" becomes "_X_".
                    result = "_" + match.Groups[2].Value + "_";
                }
            } else {
                result = match.Value;
            }
            return result;
        }

        /// <summary>
        /// Returns a fresh copy on each call, so changing it does not alter the parameter table.
        /// </summary>
        public Dictionary<String, String> Parameters {
            get {
                Dictionary<String, String> p = new Dictionary<string, string>();
                foreach ( KeyValuePair<String, Parameter> kvp in parameterTable ) {
                    p.Add( kvp.Value.Alias, kvp.Value.Value );
                }
                return p;
            }
        }
        /// <summary>
        /// Immutable record of one parameter; Main marks it as coming from a main load and keeps it
        /// out of SaveTo.
        /// </summary>
        private class Parameter {
            public readonly String Alias, Value;
            public readonly bool Main;
            public Parameter( String name, String value, bool main ) {
                Alias = name;
                Value = value;
                Main = main;
            }
        }

        private Network network; // A link to the Network being managed
        /// <summary>
        /// Null for a root manager; when set, dictionaries are searched through it first.
        /// </summary>
        private FactoryManager parent;

        private NodeFactory nodeFactory;
        private NetworkDataTypeFactory dataTypeFactory;
        private TypeSpecificationFactory typeSpecificationFactory;
        private UnitFactory unitFactory;
        /// <summary>
        /// Holds LookupDictionary instances of differing element types, so readers cast with as and
        /// check for null.
        /// </summary>
        private Dictionary<String, Object> dictionaries;
        /// <summary>
        /// Keyed by parameter alias; the instance is shared across the whole parent chain.
        /// </summary>
        private Dictionary<String, Parameter> parameterTable;
        /// <summary>
        /// Same instance as the parent's when a parent exists.
        /// </summary>
        private NetworkFlags flags; // intrusive
        private NetworkFlags<String> stringFlags; // intrusive
    }
}
