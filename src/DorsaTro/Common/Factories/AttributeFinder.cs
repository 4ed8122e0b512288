/*
 * Scans an assembly for public static methods, declared on types assignable to a base type, that
 * carry one attribute of a given kind, and hands each match to a callback. Analyze builds the
 * matches once per assembly and base type pair and stores them in a static two-level cache.
 * FindTaggedMethods then reads that cache, so later calls for the same pair replay the stored list
 * without scanning again. Each match is held as its declaring type, its attribute instance and a
 * typed delegate bound to the method.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using DorsaTro.Exceptions;

namespace DorsaTro.Common.Factories {
    /// <summary>
    /// Finds all instances of a class that contains a custom attribute 
    /// with a given type.
    /// </summary>
    /// <typeparam name="AttributeClass">
    /// The type of attribute to look for.
    /// </typeparam>
    /// <typeparam name="DelegateType">
    /// The type of delegate to return.
    /// </typeparam>
    public static class AttributeFinder<AttributeClass, DelegateType>
        where DelegateType : class {
        /// <summary>
        /// Calls the method for all instances of methods that contains the given custom attribute.
        /// </summary>
        /// <param name="assembly">
        /// The assembly to search in.
        /// </param>
        /// <param name="baseType">
        /// The type of object of which the methods are used.
        /// </param>
        /// <param name="methodToCall">
        /// The method the shall be called for each found method.
        /// </param>
        public static void FindTaggedMethods(Assembly assembly, Type baseType, MethodToCall methodToCall) {
            // Analyze runs first so that the cache lookup below always finds an entry for this
            // pair.
            Analyze(assembly, baseType);
            // The callback receives the matches in the order they were found during the scan.
            foreach (AttTypeAndMethods entry in cache[assembly][baseType]) {
                methodToCall(entry.type, entry.attribute, entry.method);
            }
        }

        /// <summary>
        /// Holds one match: the declaring type, the attribute found on the method and a typed
        /// delegate bound to it.
        /// </summary>
        private class AttTypeAndMethods {
            public readonly Type type;
            public readonly AttributeClass attribute;
            public readonly DelegateType method;

            public AttTypeAndMethods(Type type, AttributeClass attribute, DelegateType method) {
                this.type = type;
                this.attribute = attribute;
                this.method = method;
            }
        }

        private static void Analyze(Assembly assembly, Type baseType) {
            Dictionary<Type, List<AttTypeAndMethods>> byType;
            if (!cache.TryGetValue(assembly, out byType)) {
                byType = new Dictionary<Type, List<AttTypeAndMethods>>();
                cache[assembly] = byType;
            }
            // The scan runs only on the first request for a base type, so types added later are
            // not seen.
            if (!byType.ContainsKey(baseType)) {
                List<AttTypeAndMethods> found = new List<AttTypeAndMethods>();
                byType[baseType] = found;
                foreach (Type type in assembly.GetTypes()) {
                    // The base type itself and every type assignable to it, such as implementing
                    // classes when it is an interface, are searched.
                    if (baseType.IsAssignableFrom(type)) {
                        foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public)) {
                            object[] attributes = method.GetCustomAttributes(typeof(AttributeClass), false);
                            // A method is kept only when exactly one such attribute is declared
                            // directly on it, since inherited attributes are excluded.
                            if (attributes.Length == 1) {
                                AttributeClass attribute;
                                DelegateType func;
                                try {
                                    attribute = (AttributeClass)attributes[0];
                                    // Fails with ArgumentException when the method's signature
                                    // does not match DelegateType, which is rethrown with the type
                                    // and method names.
                                    func = Delegate.CreateDelegate(typeof(DelegateType), method) as DelegateType;
                                } catch (ArgumentException ex) {
                                    throw new DSEException(string.Format("Type {0} is not acceptable for inclusion into the list of attribute finders. Method: {1}", type.Name, method.Name), ex);
                                }
                                found.Add(new AttTypeAndMethods(type, attribute, func));
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by assembly and then by base type.
        /// </summary>
        private static Dictionary<Assembly, Dictionary<Type, List<AttTypeAndMethods>>> cache = new Dictionary<Assembly, Dictionary<Type, List<AttTypeAndMethods>>>();

        public delegate void MethodToCall(Type type, AttributeClass attribute, DelegateType func);
    }
}
