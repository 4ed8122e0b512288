/*
 * Scans an assembly for methods tagged with module-specific attributes and registers what they
 * define on one network. Setup callbacks run first, then enumeration definers, whose results go
 * through RegisterModuleSpecificEnum, then a series of dictionary definers. Each dictionary
 * definer yields a name and an int-keyed map, which is wrapped in a LookupDictionary of the
 * matching element type and registered on the network under that name. RegisterModuleSpecificEnum
 * creates an enumeration only when none with that name exists and throws when an existing one
 * differs, so registering an identical definition twice does nothing.
 */
using System.Reflection;
using System.Collections.Generic;
using Infragistics.Win.UltraWinToolbars;

using DorsaTro.Common.Factories;
using DorsaTro.Common.Persistence;
using DorsaTro.DesignEngine;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Exceptions;
using DorsaTro.ModuleSpecific;
using DorsaTro.ModuleSpecific.Dictionaries;

static class ModuleSpecificSetup
{
    public static void SetupFromModule(Network owningNetwork, Assembly findTaggedMethodsIn)
    {
        // Callbacks are scanned first, so whatever they do happens before any enum or dictionary
        // is registered. Every scan takes the same arguments, and each lambda uses only the third
        // value it receives: the tagged method, called directly.
        AttributeFinder<ModuleSpecificSetupCallbackAttribute, ModuleSpecificSetupCallback>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, setupAttrib, setupFunc) => setupFunc());

        // Plain enum definers return string labels, which Enumeration.ConvertDictionary turns into
        // EnumValue entries, so both enum kinds reach the same registration path.
        AttributeFinder<ModuleSpecificEnumAttribute, EnumDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, enumAttrib, enumFunc) => {
                string name;
                BinaryPersistenceLength binaryLen;
                Dictionary<int, string> enumValues;
                bool immutable;
                // The definer fills all four out values; name is the key used to look for an
                // existing enumeration on owningNetwork.
                enumFunc(out name, out binaryLen, out enumValues, out immutable);
                RegisterModuleSpecificEnum(owningNetwork, name, binaryLen, Enumeration.ConvertDictionary(enumValues), immutable);
            });

        // Extended definers already produce EnumValue entries, so no conversion is needed.
        AttributeFinder<ExtendedModuleSpecificEnumAttribute, ExtendedEnumDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, enumAttrib, enumFunc) => {
                string name;
                BinaryPersistenceLength binaryLen;
                Dictionary<int, EnumValue> enumValues;
                bool immutable;
                enumFunc(out name, out binaryLen, out enumValues, out immutable);
                RegisterModuleSpecificEnum(owningNetwork, name, binaryLen, enumValues, immutable);
            });

        AttributeFinder<ModuleSpecificStringDictionaryAttribute, StringDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, string> dict;
                dictFunc(out name, out dict);
                // The definer's int keys stay as the lookup keys; each dictionary block below
                // differs only in its attribute, definer and element type.
                owningNetwork.RegisterDictionary(name, new LookupDictionary<string>(dict));
            });

        AttributeFinder<ModuleSpecificIntDictionaryAttribute, IntDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, int> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<int>(dict));
            });

        AttributeFinder<ModuleSpecificOutputDictionaryAttribute, OutputDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, OutputSourceLookup> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<OutputSourceLookup>(dict));
            });

        AttributeFinder<ModuleSpecificAlarmFunctionDictionaryAttribute, AlarmFunctionDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, AlarmFunctionLookup> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<AlarmFunctionLookup>(dict));
            });

        AttributeFinder<ModuleSpecificStateMachineDictionary, StateMachineDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, StateMachineLookup> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<StateMachineLookup>(dict));
            });

        AttributeFinder<ModuleSpecificUnitInfoDictionaryAttribute, UnitListDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, UnitInfo> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<UnitInfo>(dict));
            });

        AttributeFinder<ModuleSpecificAlarmResetDictionaryAttribute, AlarmResetDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) => {
                string name;
                Dictionary<int, AlarmResetInfo> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<AlarmResetInfo>(dict));
            });

        AttributeFinder<ModuleSpecificModuleButtonsDictionaryAttribute, ModuleButtonsDictionaryDefiner>.FindTaggedMethods(findTaggedMethodsIn, typeof(object),
            (attribType, dictAttrib, dictFunc) =>
            {
                string name;
                Dictionary<int, ModuleButtonInfo> dict;
                dictFunc(out name, out dict);
                owningNetwork.RegisterDictionary(name, new LookupDictionary<ModuleButtonInfo>(dict));
            });
    }

    /// <summary>
    /// Public, so an enumeration can also be registered outside the assembly scan under the same
    /// create-or-verify rule.
    /// </summary>
    public static void RegisterModuleSpecificEnum(Network owningNetwork, string name, BinaryPersistenceLength binSize, Dictionary<int, EnumValue> enumValues, bool immutable)
    {
        Enumeration preExisting = Enumeration.FindExisting(owningNetwork, name);
        if (preExisting == null)
        {
            // Returns at once, so a newly built type is never compared against itself.
            Enumeration.ConstructNewInternalType(owningNetwork, name, enumValues, binSize, immutable);
            return;
        }

        // Compatibility is checked against the values, the persisted binary size and the immutable
        // flag; when all match, the call does nothing and the existing type stays in use.
        if (!preExisting.IsCompatibleWith(enumValues, binSize, immutable))
        {
            // if it is incompatible, that is a big problem that needs investigating, better to kill the network than to draw it wrong.
            throw new DSEException("Two different ModuleSpecific enums with the name {0} and different definitions.", name);
        }
    }
}
