/*
 * Loads module-specific dictionary definitions for one module and version, caches them, and
 * registers them with a network. A process-wide singleton fetches the shared configuration XML and
 * prunes and reshapes it in a fixed series of passes, keyed on module name, version range and
 * boolean flag attributes. It then turns each surviving AlarmGroup-named element into a typed
 * dictionary object chosen by its module attribute, plus two lists of raw elements. That result is
 * cached per module and version until the network root changes or that root is disposed. Every
 * LoadDictionaries call, cached or not, registers lookups, units, data types and enums on the
 * passed network.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using DorsaTro.Exceptions;
using DorsaTro.ModuleSpecific;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Callers reach the one shared instance through Instance, since the constructor is private.
    /// The cache below belongs to one network root at a time, so a load for a different root
    /// discards everything cached for the previous one.
    /// </summary>
    public sealed class ModuleDictionaries
    {
        static readonly ModuleDictionaries instance = new ModuleDictionaries();
        public const string ModuleSpecificDefinitionPrefix = "**ModuleSpecific_";
        /// <summary>
        /// Root of the network the cache belongs to; null before the first load and after Clear.
        /// </summary>
        Network network;
        /// <summary>
        /// Cache keyed by the module name concatenated with the version's string form, so module
        /// "M" and version 1.2 give key "M1.2". Item1 holds the built dictionaries. Item2 holds the
        /// CustomAlarmGroup-named descendants of the unit typed "CustomAlarmGroup". Item3 holds
        /// those of the unit typed "AlarmGroup".
        /// </summary>
        readonly Dictionary<string, Tuple<List<IModuleDictionary>, List<XElement>, List<XElement>>> cachedDictionaries = new Dictionary<string, Tuple<List<IModuleDictionary>, List<XElement>, List<XElement>>>();

        ModuleDictionaries()
        {
        }

        public static ModuleDictionaries Instance
        {
            get { return instance; }
        }


        /// <summary>
        /// Loads without writing the reshaped configuration to disk, because the empty path makes
        /// the save step skip.
        /// </summary>
        public void LoadDictionaries(Network network, string module, Version version)
        {
            LoadDictionaries(network, module, version, String.Empty);
        }

        /// <summary>
        /// Builds or reuses the cached dictionaries for module and version, then registers
        /// everything on network. The reshaped XML is saved to filepath only on a cache miss, so a
        /// later call with a path for an already cached key writes nothing.
        /// </summary>
        public void LoadDictionaries(Network network, string module, Version version, string filepath)
        {
            // The comparison is against the root, so loads for different nodes under one root
            // share one cache. A new root empties the cache and subscribes to that root's Disposed
            // event, so disposing the root clears the cache too.
            if (this.network != network.NetworkRoot)
            {
                Clear();
                this.network = network.NetworkRoot;
                this.network.Disposed += network_Disposed;
            }

            if (!cachedDictionaries.ContainsKey(module + version))
            {
                XDocument modSpecConfig = FetchModuleSpecificConfig(module, version);

                // Building uses the passed network rather than its root, for example when looking
                // up its AnalogueOutputSources dictionary.
                var tupleOfDictionaries = BuildModuleSpecificDictionaries(network, modSpecConfig);

                cachedDictionaries[module + version] = tupleOfDictionaries;

                if (!string.IsNullOrEmpty(filepath))
                    SaveModSpecDicFile(modSpecConfig, filepath);
            }

            // Registration runs on every call, hit or miss, so the same cached objects and
            // elements are handed to the network each time.
            var deserializedModuleSpecificDictionaries = cachedDictionaries[module + version].Item1;
            var alarmGroups = cachedDictionaries[module + version].Item2;
            var customAlarmGroups = cachedDictionaries[module + version].Item3;

            RegisterSpecialDictionaries(network, deserializedModuleSpecificDictionaries);
            // Item2 feeds units and Item3 feeds data types; the cached lists are passed as they
            // are.
            RegisterModuleSpecificUnits(network, alarmGroups);
            RegisterModuleSpecificDataTypes(network, customAlarmGroups);
            RegisterEnums(network, deserializedModuleSpecificDictionaries);
        }

        /// <summary>
        /// Drops all cached entries and forgets the root, so the next load for any network rebuilds
        /// from the XML.
        /// </summary>
        void Clear()
        {
            cachedDictionaries.Clear();
            network = null;
        }

        /// <summary>
        /// Attached to the cached root's Disposed event; emptying the cache keeps a later load from
        /// reusing entries built for a disposed network.
        /// </summary>
        void network_Disposed(object sender, EventArgs e)
        {
            this.Clear();
        }

        /// <summary>
        /// Creates the parent directory when it is missing, then writes the document; an empty path
        /// does nothing.
        /// </summary>
        void SaveModSpecDicFile(XDocument xDocument, string modSpecPath)
        {
            if (!string.IsNullOrEmpty(modSpecPath))
            {
                string modSpecDirectoryPath = Path.GetDirectoryName(modSpecPath);
                if (!Directory.Exists(modSpecDirectoryPath))
                {
                    Directory.CreateDirectory(modSpecDirectoryPath);
                }

                xDocument.Save(modSpecPath);
            }
        }
        /// <summary>
        /// Reads a boolean attribute and returns defaultValue when the attribute is absent or not a
        /// boolean; bool.TryParse accepts "true" or "false" in any letter case. For example, value
        /// "yes" with default true gives true.
        /// </summary>
        bool TryGetAttributeValue(XElement alarmGroup, string attributeName, bool defaultValue)
        {
            bool result = defaultValue;

            XAttribute attribute = alarmGroup.Attribute(attributeName);
            if (attribute != null)
            {
                // TryParse writes false into result when it fails, so the default has to be
                // restored afterwards.
                if (!bool.TryParse(attribute.Value, out result))
                {
                    result = defaultValue;
                }
            }

            return result;
        }
        /// <summary>
        /// Fetches the configuration XML and reshapes it in place through a fixed sequence of
        /// removals and rebuilds. Each pass relies on flags set or elements removed by the passes
        /// before it, so reordering them changes which elements survive.
        /// </summary>
        XDocument FetchModuleSpecificConfig(string module, Version version)
        {
            var configuration = Module_Specific.ModuleSpecific.FetchXML();

            // Drops every element named by DefaultAlarmGroupElementName whose
            // StartVersionElementName attribute is not exactly the module name, or whose version
            // range fails. The range takes its inclusive lower bound from the
            // ExclusiveEndVersionElementName attribute and its exclusive upper bound from the
            // UnitInfoDictionaryName attribute.
            configuration.Descendants(ElementNames.DefaultAlarmGroupElementName)
                .Where(e => (string)e.Attribute(ElementNames.StartVersionElementName) != module
                            || !SatisfiesVersionRange(version, (string)e.Attribute(ElementNames.ExclusiveEndVersionElementName), (string)e.Attribute(ElementNames.UnitInfoDictionaryName)))
                .Remove();

            // mark Default AlarmGroups
            foreach (var alarmGroup in configuration.Descendants(ElementNames.DefaultAlarmGroupElementName).Select(a => a.Parent))
            {
                // The flag goes on the parent under the same name as the marker element, with
                // value "true". Later passes read it through TryGetAttributeValue to decide which
                // childless groups to keep.
                alarmGroup.Add(new XAttribute(ElementNames.DefaultAlarmGroupElementName, "true"));
            }

            // Markers are removed once their parents carry the flag, so they no longer count as
            // children when the HasElements checks below run.
            configuration.Descendants(ElementNames.DefaultAlarmGroupElementName)
                .Select(a => a)
                .Remove();

            // Instance elements survive only if the module appears in their quoted module list,
            // the version is in range, and they lack a BaseAlarmGroupElementName attribute.
            // Because || short-circuits, IsSpecificMatch throws DSEException only for an instance
            // that passed both earlier checks and still carries that attribute.
            configuration.Descendants(ElementNames.CustomAlarmGroupInstanceElementName)
                .Where(e => !IsCorrectModule(module, (string)e.Attribute(ElementNames.StartVersionElementName))
                            || !SatisfiesVersionRange(version, (string)e.Attribute(ElementNames.ExclusiveEndVersionElementName), (string)e.Attribute(ElementNames.UnitInfoDictionaryName))
                            || !IsSpecificMatch(e, true))
                .Remove();

            // Drops childless CustomAlarmGroup elements when neither they nor their parent carry a
            // flag that parses to true; a missing flag counts as false here.
            configuration.Descendants(ElementNames.CustomAlarmGroupElementName)
                .Where(IsAlarmGroupGroupLayoutBaseElement)
                .Remove();

            // Of the childless ones left, drops those whose own flag is explicitly false. A
            // missing flag counts as true, so a childless element kept only by its parent's flag
            // survives.
            configuration.Descendants(ElementNames.CustomAlarmGroupElementName)
                .Where(IsAlarmGroupGroupInstanceElement)
                .Remove();

            // An instance whose own flag is explicitly false removes its whole parent, not just
            // itself; a missing or unparseable flag keeps it.
            configuration.Descendants(ElementNames.CustomAlarmGroupInstanceElementName)
                .Where(BaseAlarmGroupElementAttributesNotSpecified)
                .Select(a => a.Parent)
                .Remove();

            // AlarmGroup elements emptied by the passes above are removed.
            configuration.Descendants(ElementNames.AlarmGroupElementName)
                .Where(e => !e.HasElements)
                .Remove();

            {
                // Rebuilds each root child as a new AlarmGroup-named element with the same
                // attributes and with its children ordered by GetMinimumSequence. OrderBy is
                // stable, so children with equal keys keep document order. A root child with any
                // other name comes back under the AlarmGroup name.
                var alarmGroups = configuration.Root.Elements().Select(BringBaseAlarmGroupUnitInfoDictionaryToTop).ToList();
                // The list is materialized before RemoveAll, so clearing the root cannot empty the
                // sequence that is re-added. Children that still had a parent when they were added
                // were copied by LINQ to XML.
                configuration.Root.RemoveAll();
                configuration.Root.Add(alarmGroups.ToArray());

                {
                    // Second rebuild: each child of every group passes through MergeInstance,
                    // which copies its single instance's attributes onto it or throws when it has
                    // more than one instance.
                    var customAlarmGroups =
                        configuration.Root.Elements().Select(MergeWithBaseAlarmGroupInstance).ToList();
                    configuration.Root.RemoveAll();
                    configuration.Root.Add(customAlarmGroups.ToArray());

                    // Instance elements with no children of their own are removed once their
                    // attributes have been merged into the parent.
                    configuration.Descendants(ElementNames.CustomAlarmGroupInstanceElementName)
                        .Where(i => !i.HasElements)
                        .Remove();

                    return configuration;
                }
            }
        }

        /// <summary>
        /// Returns a new AlarmGroup-named element holding alarmGroup's children in ascending
        /// GetMinimumSequence order, followed by alarmGroup's attributes; the input element is left
        /// unchanged.
        /// </summary>
        XElement BringBaseAlarmGroupUnitInfoDictionaryToTop(XElement alarmGroup)
        {
            var orderedCollection = new XElement(ElementNames.AlarmGroupElementName, alarmGroup.Elements().OrderBy(GetMinimumSequence));
            orderedCollection.Add(alarmGroup.Attributes());
            return orderedCollection;
        }

        /// <summary>
        /// The sort key starts at 0 and takes MinSequenceElementName, or else
        /// MinVersionElementName. SequenceElementName on the element then overrides it, and
        /// SequenceElementName on its first instance child overrides that. For example MinSequence
        /// 3 with Sequence 5 gives 5, and no attributes give 0. int.Parse throws FormatException on
        /// a non-integer value.
        /// </summary>
        int GetMinimumSequence(XElement element)
        {
            int sequence = 0;
            var attribute = element.Attribute(ElementNames.MinSequenceElementName);
            if (attribute != null)
            {
                sequence = int.Parse(attribute.Value);
            }
            else
            {
                var minVersion = element.Attribute(ElementNames.MinVersionElementName);
                if (minVersion != null) sequence = int.Parse(minVersion.Value);
            }

            var sequenceElement = element.Attribute(ElementNames.SequenceElementName);
            if (sequenceElement != null)
            {
                sequence = int.Parse(sequenceElement.Value);
            }

            var uid = element.Element(ElementNames.CustomAlarmGroupInstanceElementName);
            if (uid != null)
            {
                var uidElement = uid.Attribute(ElementNames.SequenceElementName);
                if (uidElement != null)
                {
                    sequence = int.Parse(uidElement.Value);
                }
            }
            return sequence;
        }

        /// <summary>
        /// Returns false whenever the element carries a BaseAlarmGroupElementName attribute, and
        /// otherwise true. With throwOnError set, that case throws DSEException instead.
        /// </summary>
        static bool IsSpecificMatch(XElement configurationElement, bool throwOnError = false)
        {
            bool result = true;

            if (configurationElement.Attribute(ElementNames.BaseAlarmGroupElementName) != null)
            {
                result = false;

                if (throwOnError)
                {
                    throw new DSEException("Default AlarmGroups must have a NodeNetwork child");
                }
            }

            return result;
        }

        /// <summary>
        /// Wraps both names in single quotes and tests containment, so one configuration value can
        /// list several modules. For example reference A matches A and A','B, but not AB, because
        /// "'AB'" does not contain "'A'". A null or empty configuration value never matches.
        /// </summary>
        bool IsCorrectModule(string referenceModuleName, string configurationModuleName)
        {
            bool result = false;
            if (!String.IsNullOrEmpty(configurationModuleName))
            {
                var reference = String.Format("'{0}'", referenceModuleName);
                result = String.Format("'{0}'", configurationModuleName).Contains(reference);
            }
            return result;
        }

        /// <summary>
        /// Tests the half-open range [min, exclusiveMax). A missing minimum means 0.0 and a missing
        /// maximum means Int32.MaxValue.Int32.MaxValue. For example version 2.1 with min "2.0" and
        /// max "3.0" passes, while 3.0 fails. new Version(string) throws on malformed text, and
        /// Version ranks 2.1 below 2.1.0.
        /// </summary>
        bool SatisfiesVersionRange(Version moduleVersion, string minVersion, string exclusiveMaxVersion)
        {
            Version parsedMinVersion, parsedMaxExclusiveVersion;

            if (minVersion != null)
            {
                parsedMinVersion = new Version(minVersion);

            }
            else
            {
                parsedMinVersion = new Version(0, 0);
            }

            if (exclusiveMaxVersion != null)
            {
                parsedMaxExclusiveVersion = new Version(exclusiveMaxVersion);
            }
            else
            {
                parsedMaxExclusiveVersion = new Version(Int32.MaxValue, Int32.MaxValue);
            }

            return moduleVersion.CompareTo(parsedMinVersion) >= 0 && moduleVersion.CompareTo(parsedMaxExclusiveVersion) < 0;

        }

        /// <summary>
        /// Returns a new AlarmGroup-named element holding the merged forms of customAlarmGroup's
        /// children, with its attributes appended. Merging mutates the original children, and the
        /// new element receives copies because they still have a parent.
        /// </summary>
        XElement MergeWithBaseAlarmGroupInstance(XElement customAlarmGroup)
        {
            var orderedCollection = new XElement(ElementNames.AlarmGroupElementName, customAlarmGroup.Elements().Select(SortChildrenByBaseAlarmGroupElementSequence));
            orderedCollection.Add(customAlarmGroup.Attributes());
            return orderedCollection;
        }

        /// <summary>
        /// Merges the attributes of the first instance child into customElement in place and
        /// returns the same element; an element without an instance child is returned untouched.
        /// </summary>
        XElement MergeInstance(XElement customElement)
        {
            var baseElement = customElement.Element(ElementNames.CustomAlarmGroupInstanceElementName);
            if (baseElement != null)
            {
                // More than one instance child is rejected with DSEException. The message is built
                // from the instance, the element and the element's parent.
                if (customElement.Elements(ElementNames.CustomAlarmGroupInstanceElementName).Count() > 1)
                {
                    string startVersion = (string)baseElement.Attribute(ElementNames.StartVersionElementName);
                    string exclusiveEndVersion = (string)customElement.Attribute(ElementNames.MinSequenceElementName);
                    string customName = (string)customElement.Attribute(ElementNames.NameAttributeElementName);
                    string moduleName = (string)customElement.Parent.Attribute(ElementNames.ModuleElementName);
                    throw new DSEException(
                        String.Format(
                            "CustomAlarmGroup.UnitInfoDictionary must have a single BaseAlarmGroup.UnitInfoDictionary. Check that Alarm Group '{0}' for module '{1}', version '{2}' to '{3}' does not have more than one BaseAlarmGroup.UnitInfoDictionary",
                            startVersion, exclusiveEndVersion, customName, moduleName));
                }

                // Instance values win: an attribute already on customElement is overwritten. A
                // missing one is added unless its name is StartVersionElementName,
                // ExclusiveEndVersionElementName or UnitInfoDictionaryName, the attributes used to
                // select the instance.
                foreach (var attribute in baseElement.Attributes())
                {
                    var existingAttribute = customElement.Attribute(attribute.Name);
                    if (existingAttribute != null)
                    {
                        existingAttribute.Value = attribute.Value;
                    }
                    else
                    {
                        if (attribute.Name != ElementNames.StartVersionElementName && attribute.Name != ElementNames.ExclusiveEndVersionElementName && attribute.Name != ElementNames.UnitInfoDictionaryName)
                            customElement.Add(new XAttribute(attribute.Name, attribute.Value));
                    }
                }
            }

            return customElement;
        }

        /// <summary>
        /// Walks every AlarmGroup-named element of the reshaped document and picks a dictionary
        /// class from its ModuleElementName attribute; elements with no type or an unknown type are
        /// skipped. When two units share a type both are constructed, but FindDictionary later
        /// returns only the first.
        /// </summary>
        Tuple<List<IModuleDictionary>, List<XElement>, List<XElement>> BuildModuleSpecificDictionaries(Network network, XDocument modSpecConfig)
        {
            List<IModuleDictionary> moduleSpecificDictionaries = new List<IModuleDictionary>();

            List<XElement> alarmGroups = new List<XElement>();
            List<XElement> cutomAlarmGroups = new List<XElement>();
            // A lazy query; it is enumerated again below over the same document, which is not
            // changed in between.
            IEnumerable<XElement> units = modSpecConfig.Descendants(ElementNames.AlarmGroupElementName).Select(e => e);
            foreach (XElement unit in units)
            {
                string type = (string) unit.Attribute(ElementNames.ModuleElementName);
                switch (type)
                {
                    case "AlarmFunctionDictionary":
                        moduleSpecificDictionaries.Add(new AlarmFunctionDictionary(unit));
                        break;
                    case "AlarmNameDictionary":
                        moduleSpecificDictionaries.Add(new AlarmNameDictionary(unit));
                        break;
                    case "ConfigurableStatusDictionary":
                        moduleSpecificDictionaries.Add(new ConfigurableStatusDictionary(unit));
                        break;
                    case "ConfigurableEditorDictionary":
                        moduleSpecificDictionaries.Add(new ConfigurableEditorDictionary(unit));
                        break;
                    case "ShortInputNameDictionary":
                        moduleSpecificDictionaries.Add(new ShortInputNameDictionary(unit));
                        break;
                    case "LongInputNameDictionary":
                        moduleSpecificDictionaries.Add(new LongInputNameDictionary(unit));
                        break;
                    case "StateMachineDictionary":
                        moduleSpecificDictionaries.Add(new StateMachineDictionary(unit));
                        break;
                    case "OutputControlSourceDictionary":
                        moduleSpecificDictionaries.Add(new OutputControlSourceDictionary(unit));
                        break;
                    case "AnalogueOutputSourceDictionary":
                        moduleSpecificDictionaries.Add(new AnalogueOutputSourceDictionary(unit));
                        break;
                    case "DataLogItemDictionary":
                        // Built after this loop, against the network's output sources.
                        break;
                    case "PLCAlarmResetDictionary":
                        moduleSpecificDictionaries.Add(new PlcAlarmResetDictionary(unit));
                        break;
                    case "PLCCalculatedItemDictionary":
                        moduleSpecificDictionaries.Add(new PlcCalculatedItemDictionary(unit));
                        break;
                    case "PLCGencommRegisterDictionary":
                        moduleSpecificDictionaries.Add(new PlcGencommRegisterDictionary(unit));
                        break;
                    case "PLCInstrumentationDictionary":
                        moduleSpecificDictionaries.Add(new PlcInstrumentationDictionary(unit));
                        break;
                    case "PLCSetupActionDictionary":
                        moduleSpecificDictionaries.Add(new PlcSetupActionDictionary(unit));
                        break;
                    case "PLCSetupConditionDictionary":
                        moduleSpecificDictionaries.Add(new PlcSetupConditionDictionary(unit));
                        break;
                    case "PLCMathematicalTargetsDictionary":
                        moduleSpecificDictionaries.Add(new PlcMathematicalTargetsDictionary(unit));
                        break;
                    case "PLCUserEditorDictionary":
                        moduleSpecificDictionaries.Add(new PlcUserEditorDictionary(unit));
                        break;
                    case "PLCModuleButtonDictionary":
                        moduleSpecificDictionaries.Add(new PlcModuleButtonDictionary(unit));
                        break;
                    case "UserStringBasePages":
                        moduleSpecificDictionaries.Add(new UserStringBasePages(unit));
                        break;
                    case "ModuleConfiguration":
                        moduleSpecificDictionaries.Add(new ModuleConfiguration(unit));
                        break;
                    case "FPECategoryDictionary":
                        moduleSpecificDictionaries.Add(new FPECategoryDictionary(unit));
                        break;
                    case "FPEConfigurationDictionary":
                        moduleSpecificDictionaries.Add(new FPEConfigurationDictionary(unit));
                        break;

                    // Each unit of this type replaces the list rather than adding to it, so only
                    // the last one contributes.
                    case "CustomAlarmGroup":
                        alarmGroups = new List<XElement>(unit.Descendants(ElementNames.CustomAlarmGroupElementName).Select(e => e));
                        break;
                    // Units typed AlarmGroup follow the same replace rule, and their
                    // CustomAlarmGroup-named descendants become the third tuple item.
                    case "AlarmGroup":
                        cutomAlarmGroups = new List<XElement>(unit.Descendants(ElementNames.CustomAlarmGroupElementName).Select(e => e));
                        break;
                }

            }

            // Only an object whose type is exactly DataLogItemsDictionary counts, because
            // FindDictionary compares types exactly.
            var dataLogItemDictionary = FindDictionary(moduleSpecificDictionaries, typeof(DataLogItemsDictionary));
            var dataLogItemUnit =
                units.Where(u => u.Attribute(ElementNames.ModuleElementName) != null &&
                                 u.Attribute(ElementNames.ModuleElementName).Value == "DataLogItemDictionary")
                    .FirstOrDefault();


            // Having both a DataLogItemsDictionary in the list and a unit typed
            // DataLogItemDictionary is rejected with DSEException.
            if (dataLogItemDictionary != null && dataLogItemUnit != null)
            {
                throw new DSEException("Network specific and Module specific DataLog dictionaries cannot coexist.");
            }
            else if (dataLogItemUnit != null)
            {
                // Built from the first data-log unit, the OutputControlSourceDictionary made in
                // the loop (null when there is none), and whatever TryFindDictionary leaves in its
                // out parameter for AnalogueOutputSources.
                var outputControlSourceDictionary =
                    FindDictionary(moduleSpecificDictionaries, typeof (OutputControlSourceDictionary)) as
                        OutputControlSourceDictionary;
                LookupDictionary<OutputSourceLookup> analogueSourceDictionary;
                network.TryFindDictionary("AnalogueOutputSources", out analogueSourceDictionary);
                moduleSpecificDictionaries.Add(new DataLogItemsDictionary(dataLogItemUnit, outputControlSourceDictionary, analogueSourceDictionary));

            }
            return new Tuple<List<IModuleDictionary>, List<XElement>, List<XElement>>(moduleSpecificDictionaries, alarmGroups, cutomAlarmGroups);
        }


        /// <summary>
        /// Asks the network to create one module-specific unit per element, in list order.
        /// </summary>
        void RegisterModuleSpecificUnits(Network network, IEnumerable<XElement> alarmGroups)
        {
            foreach (var alarmGroup in alarmGroups)
            {
                network.CreateModuleSpecificUnit(alarmGroup);
            }
        }

        /// <summary>
        /// Asks the network to create one module-specific data type per element, in list order.
        /// </summary>
        void RegisterModuleSpecificDataTypes(Network network, IEnumerable<XElement> alarmGroups)
        {
            foreach (var alarmGroup in alarmGroups)
            {
                network.CreateModuleSpecificDataType(alarmGroup);
            }
        }

        /// <summary>
        /// For each dictionary type checked below, registers the lookup of the first instance under
        /// that instance's Name. Absent types are skipped, and this method registers no types other
        /// than these.
        /// </summary>
        void RegisterSpecialDictionaries(Network network, List<IModuleDictionary> moduleSpecificDictionaries)
        {
            IModuleDictionary dictionary = FindDictionary(moduleSpecificDictionaries, typeof(AlarmFunctionDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((AlarmFunctionDictionary)dictionary).Name, ((AlarmFunctionDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(AlarmNameDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((AlarmNameDictionary)dictionary).Name, ((AlarmNameDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(ConfigurableStatusDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((ConfigurableStatusDictionary)dictionary).Name, ((ConfigurableStatusDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(ShortInputNameDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((ShortInputNameDictionary)dictionary).Name, ((ShortInputNameDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(LongInputNameDictionary));
            if (dictionary != null)
            {
                LongInputNameDictionary inputDictionary = (LongInputNameDictionary)dictionary;

                network.RegisterDictionary(inputDictionary.Name, inputDictionary.LookupDictionary());
                // here we take the EnumDictionary and create kvps of inputNumber, canonicalValue
                Dictionary<int, int> canonicalDictionary = new Dictionary<int, int>();
                // Dictionary.Add throws ArgumentException when two enum entries share a Value, so
                // input numbers must be unique.
                foreach (var entry in inputDictionary.EnumDictionary.Values)
                {
                    canonicalDictionary.Add(entry.Value, entry.CanonicalValue);
                }

                LookupDictionary<int> canonicalLookupDictionary =
                    new LookupDictionary<int>(canonicalDictionary);
                // Registered under a fixed name rather than the dictionary's Name.
                network.RegisterDictionary("ModuleSpecific_Input_Number_Canonical_Value_Map", canonicalLookupDictionary);
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(StateMachineDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((StateMachineDictionary)dictionary).Name, ((StateMachineDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(OutputControlSourceDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((OutputControlSourceDictionary)dictionary).Name, ((OutputControlSourceDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(AnalogueOutputSourceDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((AnalogueOutputSourceDictionary)dictionary).Name, ((AnalogueOutputSourceDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(DataLogItemsDictionary));
            if(dictionary != null)
            {
                // Data-log items are likewise registered under a fixed name rather than a Name
                // property.
                network.RegisterDictionary("ModuleSpecific_DataLog_Items", ((DataLogItemsDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcAlarmResetDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcAlarmResetDictionary)dictionary).Name, ((PlcAlarmResetDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcCalculatedItemDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcCalculatedItemDictionary)dictionary).Name, ((PlcCalculatedItemDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcGencommRegisterDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcGencommRegisterDictionary)dictionary).Name, ((PlcGencommRegisterDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcInstrumentationDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcInstrumentationDictionary)dictionary).Name, ((PlcInstrumentationDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcSetupActionDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcSetupActionDictionary)dictionary).Name, ((PlcSetupActionDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcSetupConditionDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcSetupConditionDictionary)dictionary).Name, ((PlcSetupConditionDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcModuleButtonDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcModuleButtonDictionary)dictionary).Name, ((PlcModuleButtonDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(UserStringBasePages));
            if (dictionary != null)
            {
                network.RegisterDictionary(((UserStringBasePages)dictionary).Name, ((UserStringBasePages)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(ModuleConfiguration));
            if (dictionary != null)
            {
                network.RegisterDictionary(((ModuleConfiguration)dictionary).Name, ((ModuleConfiguration)dictionary).LookupDictionary());
            }
            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(PlcMathematicalTargetsDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((PlcMathematicalTargetsDictionary)dictionary).Name, ((PlcMathematicalTargetsDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(FPECategoryDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((FPECategoryDictionary)dictionary).Name, ((FPECategoryDictionary)dictionary).LookupDictionary());
            }

            dictionary = FindDictionary(moduleSpecificDictionaries, typeof(FPEConfigurationDictionary));
            if (dictionary != null)
            {
                network.RegisterDictionary(((FPEConfigurationDictionary)dictionary).Name, ((FPEConfigurationDictionary)dictionary).LookupDictionary());
            }
        }

        /// <summary>
        /// Returns the first entry whose runtime type equals type exactly, so subclasses do not
        /// match; returns null when none does.
        /// </summary>
        IModuleDictionary FindDictionary(List<IModuleDictionary> list, Type type)
        {
            IModuleDictionary result = null;

            foreach (var entry in list)
            {
                if (entry.GetType() == type)
                {
                    result = entry;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Defines an enum on the network for each dictionary that asks for one, passing its name,
        /// persistence length, enum entries and whether it may be extended. Dictionaries of every
        /// type built above are considered, not only those handled in RegisterSpecialDictionaries.
        /// </summary>
        void RegisterEnums(Network network, List<IModuleDictionary> moduleSpecificDictionaries)
        {
            foreach (var entry in moduleSpecificDictionaries)
            {
                if (entry.EnumRegistrationRequired)
                {
                    NetworkExtensions.DefineModuleSpecificEnum(network, entry.Name, entry.PersistenceLength,
                        entry.EnumDictionary, entry.CanExtend);
                }
            }
        }

        /// <summary>
        /// True for a childless element when neither it nor its parent carries the flag as true;
        /// missing or unparseable flags count as false.
        /// </summary>
        bool IsAlarmGroupGroupLayoutBaseElement(XElement alarmGroupMustNotHaveBase)
        {
            bool result = false;

            if (alarmGroupMustNotHaveBase.HasElements == false && TryGetAttributeValue(alarmGroupMustNotHaveBase, ElementNames.DefaultAlarmGroupElementName, false) == false && TryGetAttributeValue(alarmGroupMustNotHaveBase.Parent, ElementNames.DefaultAlarmGroupElementName, false) == false)
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// True only when the flag is present and parses to false; a missing or unparseable flag
        /// defaults to true and so yields false.
        /// </summary>
        bool BaseAlarmGroupElementAttributesNotSpecified(XElement alarmGroup)
        {
            bool result = !TryGetAttributeValue(alarmGroup, ElementNames.DefaultAlarmGroupElementName, true);

            return result;

        }

        /// <summary>
        /// True for a childless element whose own flag is explicitly false; a missing or
        /// unparseable flag counts as true.
        /// </summary>
        bool IsAlarmGroupGroupInstanceElement(XElement overwriteRule)
        {
            return overwriteRule.HasElements == false && TryGetAttributeValue(overwriteRule, ElementNames.DefaultAlarmGroupElementName, true) == false;
        }

        /// <summary>
        /// Delegates to MergeInstance and returns the same, now mutated, element; it does no
        /// sorting itself.
        /// </summary>
        XElement SortChildrenByBaseAlarmGroupElementSequence(XElement element)
        {
            return MergeInstance(element);
        }
    }
}
