/*
 * Keeps a registry of dynamic instances keyed first by friendly type name and then by alias,
 * chained to an optional parent factory that is asked first on lookup, registration and
 * enumeration, so an instance an ancestor already holds is reused rather than stored again.
 * RegisterDynamicInstance resolves the instance that takes effect, stores it here if no ancestor
 * has it, and then raises NewRegistration. Load and GetConstructionInfo turn XML or attribute
 * lists into ConstructionInfo records that pair ConstructorFor's delegate with a friendly name, an
 * alias and attributes. SaveDynamicAliases and SaveAliasIfNotSaved write the same
 * element-per-friendly-name, element-per-alias shape back out, skipping entries flagged as
 * generated.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using DorsaTro.Common.Utils;
using DorsaTro.Common.Persistence;
using DorsaTro.Exceptions;
using DorsaTro.Attributes;

namespace DorsaTro.Common.Factories {
	[SuppressMessage("Microsoft.Design", "CA1005:AvoidExcessiveParametersOnGenericTypes")]
	public abstract class DynamicFactory<CreatedClass, AttributeClass, ConstructorDelegate> : FactoryBase<CreatedClass, AttributeClass, ConstructorDelegate>, IDynamicObjectFactory<CreatedClass>
		where CreatedClass : class, IDynamicFactoryObject
		where AttributeClass : FactoryAttribute
		where ConstructorDelegate : class {
		/// <summary>
		/// Null for a root factory; otherwise every lookup and enumeration here recurses into it
		/// before looking at this factory's own entries.
		/// </summary>
		private DynamicFactory<CreatedClass, AttributeClass, ConstructorDelegate> parent;

        /// <summary>
        /// Pairs an instance with whether it was generated; generated entries are never written by
        /// SaveDynamicAliases, nor by SaveAliasIfNotSaved when it finds them.
        /// </summary>
        private class DynamicReg {
            public readonly CreatedClass Instance;
            public readonly bool Generated;
            public DynamicReg (CreatedClass instance, bool genned) {
                Instance = instance;
                Generated = genned;
            }
        }

        private class DynamicAliasDictionary : Dictionary<string, DynamicReg> {}

        /// <summary>
        /// Outer key comes from FriendlyNameFor, inner key is the alias; an empty alias is allowed
        /// and is what a dot-free name maps to in FindDynamicInstance(string).
        /// </summary>
        private Dictionary<string, DynamicAliasDictionary> dynamics;

		protected DynamicFactory(DynamicFactory<CreatedClass, AttributeClass, ConstructorDelegate> parent) : base (parent) {
			dynamics = new Dictionary<string, DynamicAliasDictionary>();
			this.parent = parent;
		}

        private EventHandler<NewRegistrationEventArgs<CreatedClass>> _newReg;
        /// <summary>
        /// Lock-free subscribe and unsubscribe: read the current delegate, build the combined or
        /// reduced one, and swap it in only if the field is unchanged; if another thread swapped
        /// first, loop with the fresh value so no handler is lost.
        /// </summary>
        public event EventHandler<NewRegistrationEventArgs<CreatedClass>> NewRegistration {
            add {
                EventHandler<NewRegistrationEventArgs<CreatedClass>> oldReg;
                EventHandler<NewRegistrationEventArgs<CreatedClass>> origValue;
                do {
                    oldReg = _newReg;
                    EventHandler<NewRegistrationEventArgs<CreatedClass>> newValue = (EventHandler<NewRegistrationEventArgs<CreatedClass>>) Delegate.Combine(oldReg, value);
                    origValue = System.Threading.Interlocked.CompareExchange(ref _newReg, newValue, oldReg);
                } while (origValue != oldReg);
            }
            remove {
                EventHandler<NewRegistrationEventArgs<CreatedClass>> oldReg;
                EventHandler<NewRegistrationEventArgs<CreatedClass>> origValue;
                do {
                    oldReg = _newReg;
                    EventHandler<NewRegistrationEventArgs<CreatedClass>> newValue = (EventHandler<NewRegistrationEventArgs<CreatedClass>>) Delegate.Remove(oldReg, value);
                    origValue = System.Threading.Interlocked.CompareExchange(ref _newReg, newValue, oldReg);
                } while (origValue != oldReg);
            }
        }

        /// <summary>
        /// Returns the instance actually in effect, which is the ancestor's copy when a parent
        /// already has this alias and type, so callers should use the return value; fGenerated is
        /// only recorded when the entry is stored here.
        /// </summary>
        public CreatedClass RegisterDynamicInstance (string alias, CreatedClass instance, bool fGenerated) {
            bool fNew = true;
            if (parent != null) {
                // See if it's already registered in a parent dynamic factory. If so, use that one.

                var found = parent.FindDynamicInstance(alias, instance.FriendlyTypeName);
                if (found != null) {
                    fNew = false;
                    instance = found;
                }
            }

            if (fNew) {
                // Otherwise, put it in our own registry.

                string friendlyName = FriendlyNameFor (instance);
                if (!dynamics.ContainsKey(friendlyName)) {
                    dynamics [friendlyName] = new DynamicAliasDictionary();
                }
                // Registering the same object reference again under the same alias is a no-op that
                // keeps the first Generated flag; a different object under a taken alias throws.
                if (dynamics[friendlyName].ContainsKey(alias)) {
                    if (dynamics[friendlyName][alias].Instance != instance) {
                        throw new DSEException ($"Programmer -- registering dynamic type alias {alias} twice.");
                    }
                } else {
                    dynamics[friendlyName][alias] = new DynamicReg (instance, fGenerated);
                }
            }

            // Notify all listeners.

            if (_newReg != null) {
                var args = new NewRegistrationEventArgs<CreatedClass> (instance);
                _newReg.Invoke (this, args);
            }
            return instance;
        }

        /// <summary>
        /// Dot-separated name: "Foo" looks up type Foo with alias "", "Foo.Bar" looks up type Foo
        /// with alias Bar, and "A.B.C" matches neither branch and returns null.
        /// </summary>
        public CreatedClass FindDynamicInstance (string instanceName) {
            CreatedClass instance = default(CreatedClass);
            string[] parts = instanceName.Split('.');
            if (parts.Length == 1) {
                instance = FindDynamicInstance (string.Empty, parts [0]);
            } else if (parts.Length == 2) {
                instance = FindDynamicInstance (parts [1], parts [0]);
            }
            return instance;
        }

        /// <summary>
        /// Ancestors win; returns null when neither the parent chain nor this factory has the alias
        /// under that friendly name.
        /// </summary>
        public CreatedClass FindDynamicInstance (string alias, string friendlyName) {
            CreatedClass instance = default(CreatedClass);
            if (parent != null) {
                instance = parent.FindDynamicInstance (alias, friendlyName);
            }
            if (instance == null && dynamics.ContainsKey(friendlyName)) {
                DynamicReg instanceInfo;
                if (dynamics[friendlyName].TryGetValue(alias, out instanceInfo)) {
                    instance = instanceInfo.Instance;
                }
            }
            return instance;
        }

		[SuppressMessage ("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
		public class ConstructionInfo {
			public ConstructorDelegate Constructor {
				get {
					return constructor;
				}
			}

			public AttributeList Attributes {
				get {
					return attrlist;
				}
			}

			public string FriendlyName {
				get {
					return fname;
				}
			}

			public string AliasName {
				get {
					return alias;
				}
			}

			private readonly ConstructorDelegate constructor;

			private readonly AttributeList attrlist;
			private readonly string fname;
			private readonly string alias;

			public ConstructionInfo (ConstructorDelegate construct, AttributeList list, string fname, string alias) {
				this.constructor = construct;
				this.attrlist = list;
				this.alias = alias;
				this.fname = fname;
			}
		}

        [SuppressMessage ("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Xml.XmlNode")]
        [SuppressMessage ("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		public IEnumerable<ConstructionInfo> Load(XmlNode node) {
			// "*" selects child elements only, so text and comment nodes are ignored at both
			// levels.
			foreach (XmlNode nameAndConstruct in node.SelectNodes ("*")) {
				// Get the friendly name and map it to the constructor

				string friendlyName = nameAndConstruct.Name;

				// Then find the alias names ...

				foreach (XmlNode instances in nameAndConstruct.SelectNodes("*")) {
					string alias = instances.Name;

					// ... and get the attributes.

					var attrList = new AttributeList (instances);

					// Create a construction info record for this thing.
			
					var constinfo = new ConstructionInfo (ConstructorFor (friendlyName), attrList, friendlyName, alias);
			
					yield return constinfo;
				}
			}
		}

		/// <summary>
		/// Same record Load builds, but from an attribute list the caller already has instead of
		/// from XML.
		/// </summary>
		public ConstructionInfo GetConstructionInfo (string friendlyName, string alias, AttributeList attrs) {
			return new ConstructionInfo (ConstructorFor (friendlyName), attrs, friendlyName, alias);
		}

        [SuppressMessage ("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Xml.XmlNode")]
        public bool SaveDynamicAliases (XmlElement element) {
            bool hadAny = false;
            foreach (var kv in dynamics) {
                // Save under each friendly name.

                bool hadOne = false;
                string friendlyName = kv.Key;
                XmlElement nameElt = element.OwnerDocument.CreateElement (friendlyName);
                foreach (var thingy in kv.Value) {
                    if (thingy.Key.Length > 0 && !thingy.Value.Generated) {
                        XmlElement aliasElt = element.OwnerDocument.CreateElement (thingy.Key);
                        nameElt.AppendChild (aliasElt);
                        var atlist = thingy.Value.Instance.FetchAttributeList ();
                        // With no attribute list the alias element is still written, just empty.
                        if (atlist != null) {
                            atlist.Save (aliasElt);
                        }
                        hadOne = true;
                    }
                }
                if (hadOne) {
                    hadAny = true;
                    element.AppendChild (nameElt);
                }
            }
            return hadAny;
        }

        /// <summary>
        /// Also writes instances registered nowhere (no entry found); only a found entry marked
        /// Generated is skipped.
        /// </summary>
        public void SaveAliasIfNotSaved (XmlElement element, CreatedClass co) {
            var dr = FindDynReg(co);
            if (dr == null || !dr.Generated) {
                // Find or create the alias element for this friendly name.

                var nameElt = element.FindOrCreateElement(co.FriendlyTypeName);
                var aliasElt = nameElt.FindOrCreateElement(co.Alias); 

                // Save the attributes not there already.

                if (!aliasElt.HasAttributes) {
                    co.FetchAttributeList ().Save (aliasElt);
                }
            }
        }

        /// <summary>
        /// Lazily yields ancestor instances first, then this factory's, in dictionary order.
        /// </summary>
        public IEnumerable<CreatedClass> RegisteredTypes {
            get {
                if (parent != null) {
                    foreach (var co in parent.RegisteredTypes) {
                        yield return co;
                    }
                }

                foreach (var kv in dynamics) {
                    foreach (var subkv in kv.Value) {
                        yield return subkv.Value.Instance;
                    }
                }
            }
        }

        /// <summary>
        /// A friendly name held by both a parent and this factory is yielded once for each.
        /// </summary>
        public IEnumerable<string> TopLevelFriendlyNames() {
            if (parent != null) {
                foreach (var name in parent.TopLevelFriendlyNames()) {
                    yield return name;
                }
            }
            foreach (var kv in dynamics) {
                yield return kv.Key;
            }
        }

        public IEnumerable<string> AliasNames() {
            return AliasNames (null);
        }

        /// <summary>
        /// A null friendlyName means all types; each name is "Type.alias", or just "Type" for an
        /// empty alias, the same form FindDynamicInstance(string) parses. The filter compares the
        /// instance's FriendlyTypeName, not the dictionary key.
        /// </summary>
        public IEnumerable<string> AliasNames (string friendlyName) {
            if (parent != null) {
                foreach (var name in parent.AliasNames (friendlyName)) {
                    yield return name;
                }
            }
            foreach (var kv in dynamics) {
                foreach (var subkv in kv.Value) {
                    if (subkv.Value.Instance.FriendlyTypeName == friendlyName || friendlyName == null) {
                        string name = string.Format ("{0}{1}{2}", subkv.Value.Instance.FriendlyTypeName, string.IsNullOrEmpty (subkv.Key) ? string.Empty : ".", subkv.Key);
                        yield return name;
                    }
                }
            }
        }

        /// <summary>
        /// Looks up by friendly name and co.Alias, not by reference, so the entry found may hold a
        /// different object than co; ancestors are checked first and null means no registration
        /// anywhere in the chain.
        /// </summary>
        private DynamicReg FindDynReg(CreatedClass co) {
			// Check for a parent object.

			DynamicReg dr = null;
			if (parent != null) {
				dr = parent.FindDynReg(co);
			}

			// Then check ourselves.

			if (dr == null) {
                string friendlyName = FriendlyNameFor(co);
                DynamicAliasDictionary kv;
                if (dynamics.TryGetValue(friendlyName, out kv)) {
                    kv.TryGetValue(co.Alias, out dr);
				}
			}

            return dr;
        }
	}
}
