#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Microsoft.Win32;

namespace DorsaTro.Common.Dictionary {
	// Provides a static class for handling the Localization Dictionaries.
	public static class DSEDictionary {

		public enum ResourceTypes {
			/// <summary>
			/// Strings only
			/// </summary>
			Strings,
			/// <summary>
			/// Images only
			/// </summary>
			Images,
			/// <summary>
			/// Strings and Images
			/// </summary>
			StringandImages
		};

        public const string InvariantCulture = "";
		public const string DictionaryStringFilePrefix = "DSEStringResources";
		public const string DictionaryImageFilePrefix = "DSEImageResources";

        static object _lock = new object();

		static FileSystemWatcher watcher;
		static DateTime _lastLoaded = DateTime.MinValue;

		public const string DSEResourcePrefix = "$";

		// This is the name of the pseudo culture we'll use to generate resources. We use a name that is illegal and unlikely to occur.
		// Pseudocultures are useful for assessing the localizability of application strings. They are not intended to serve as cultures
		// to which an application is localized.
		public static string PseudoCultureName = "EN-RDDLUKE";

		private static string _masterDictionaryPath			= null;

		// These are read from the registry and used when creating automatic DSE sequence based keys
		private static int _validDSESequenceKeyRangeMin		= -1;
		private static int _validDSESequenceKeyRangeMax		= -1;

		private static int _minDSESequenceKey = -1;

		// These dictionaries hold the resources in memory
		private static readonly Dictionary<string, CultureDictionary>	_cultureDictionaries		= new Dictionary<string, CultureDictionary>();
		private static readonly Dictionary<string, Dictionary<int, DSEDictionaryEntry>> _resourceHistory = new Dictionary<string, Dictionary<int, DSEDictionaryEntry>>();

		// Invariant dictionaries for each resource set are used to do translations, i.e. if a culture dictionary doesn't have a property we look at the culture parent(s) and, failing that, the invariant dictionary
		static DSEDictionary() {

			// The file watcher only exists in the designer, so editing the master dictionary there
			// drops the cached cultures and they reload on next use.
			if(Process.GetCurrentProcess().ProcessName == "devenv" || LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
				watcher = new FileSystemWatcher();
				watcher.NotifyFilter = NotifyFilters.LastWrite;
				watcher.Path = MasterDictionaryPath;
				watcher.Filter = Path.GetFileName(DictionaryFilename(InvariantCulture));
				watcher.Changed += new FileSystemEventHandler(OnChanged);
				watcher.EnableRaisingEvents = true;
			}
		}

		public static CultureDictionary GetCultureDictionary(string cultureName) {

			CultureDictionary _cultureDictionary;

			// Loading happens inside the lock, and LoadDictionary may re-enter
			// GetCultureDictionary for the invariant or parent cultures; this works because
			// Monitor locks are re-entrant on the same thread.
			lock(_lock) {
				if(_cultureDictionaries.ContainsKey(cultureName)) {
					_cultureDictionary = _cultureDictionaries[cultureName];
				} else {
					_cultureDictionary = LoadDictionary(cultureName);
					// A culture with no file is cached as an empty dictionary, so a file created
					// later is not seen until the cache is cleared.
					_cultureDictionaries[cultureName] = _cultureDictionary;
				}
			}

			return _cultureDictionary;
		}

		// Define the event handlers.
		private static void OnChanged(object source, FileSystemEventArgs e) {
			lock(_lock) {
				// A single save can raise several Changed events; clears within one second of the
				// last one are skipped.
				if((DateTime.Now - _lastLoaded).TotalMilliseconds > 1000) {
					// The key indexes in _resourceHistory are cleared with the culture cache,
					// so rebuilt dictionaries are resolved against fresh indexes.
					_cultureDictionaries.Clear();
					_resourceHistory.Clear();
					_lastLoaded = DateTime.Now;
				}
			}
		}

		// Reads sequence key range information out of the registry.
		static void LoadRegistryInfo() {
			_validDSESequenceKeyRangeMin		= -1;
			_validDSESequenceKeyRangeMax		= -1;

			bool valid = true;

			try {
				RegistryKey key = Registry.CurrentUser.OpenSubKey(@"Software\DorsaTro\shared settings");
				if(key.GetValueKind("ValidDSESequenceKeyRangeMin") == RegistryValueKind.DWord) {
					_validDSESequenceKeyRangeMin = Convert.ToInt32(key.GetValue("ValidDSESequenceKeyRangeMin"));
				} else {
					valid = false;
				}

				if(key.GetValueKind("ValidDSESequenceKeyRangeMax") == RegistryValueKind.DWord) {
					_validDSESequenceKeyRangeMax = Convert.ToInt32(key.GetValue("ValidDSESequenceKeyRangeMax"));
				} else {
					valid = false;
				}

				key.Close();

				// Min must be less than Max. If not then report an error
				if(_validDSESequenceKeyRangeMin == -1 || _validDSESequenceKeyRangeMax == -1 || _validDSESequenceKeyRangeMin >= _validDSESequenceKeyRangeMax) {
					valid = false;
				}

				if(!valid) {
					throw new Exception(string.Format("Either the ValidSequenceKeyRangeMin key, the ValidSequenceKeyRangeMax key, or both do not exist in the registry.\n\nWithout these keys the application can't read and write overlay files", _validDSESequenceKeyRangeMin, _validDSESequenceKeyRangeMax));
				}
			}

			catch(Exception x) {
				throw new Exception("Can't read the registry.\n", x);
			}
		}

		// The keys in English, the master dictionary, need to occur in a certain range. Since the file is shared between lots of different apps we need to reserve
		// a range of lines for each specific app. That's what this function does.
		public static int GetNextAvailableKey() {
			// The next key is one above the highest in-range key found in the master dictionary
			// and in every shared, backup and internationalization folder, so keys never collide
			// across apps sharing the files. Example: range 5000..5999 and highest in-range key
			// 5123 gives 5124.
			_minDSESequenceKey = GetMaxKeyInMasterDictionaryExcludingRanges() + 1;
			// Exceeding the configured maximum means this app's reserved range is used up; no key
			// outside the range is ever handed out.
			if(_minDSESequenceKey > _validDSESequenceKeyRangeMax) {
				throw new Exception(string.Format("Attempting to create a resource that requires a new StringNumber.\nHowever the maximum configured key is {0}.", _validDSESequenceKeyRangeMax));
			}

			return _minDSESequenceKey;
		}

		static int GetMaxKeyInMasterDictionaryExcludingRanges() {

			// The range is read lazily from the registry; -1 in the minimum means it has not been
			// read yet.
			if(_validDSESequenceKeyRangeMin == -1) {
				LoadRegistryInfo();
			}

			// Go through all key entries in the master dictionary and find the biggest key that is within the configured range.
			int maxKey = GetCultureDictionary(InvariantCulture).Dict
				.Where(x => x.Value.Key >= _validDSESequenceKeyRangeMin && x.Value.Key <= _validDSESequenceKeyRangeMax)
				.Select(x => x.Value.Key)
				.DefaultIfEmpty()
				.Max(x => x != 0 ? x : _validDSESequenceKeyRangeMin);

			// Check specific shared dictionaries
			string relPath = Lib.GetDirectoryName(MasterDictionaryPath).TrimEnd(Path.DirectorySeparatorChar);
			string folderName = Path.GetFileName(relPath);

			// The shared base folder is one level up when the master dictionary sits directly in a
			// Source or Backups folder, otherwise two levels up.
			string bStoreSharedRelPath = (folderName == "Source" || folderName == "Backups") ? Directory.GetParent(relPath).FullName : (Directory.GetParent(Directory.GetParent(relPath).FullName).FullName);
			string sharedPath = Path.Combine(bStoreSharedRelPath, "Source");
			if(Directory.Exists(sharedPath)) {
				maxKey = Math.Max(maxKey, GetMaxKeyInPath(sharedPath));
			}
			string backupSharedPath = Path.Combine(bStoreSharedRelPath, "Backups");
			if(Directory.Exists(backupSharedPath)) {
				maxKey = Math.Max(maxKey, GetMaxKeyInPath(backupSharedPath));
			}

			// Check relative paths
			string internationalizationPath = Path.Combine(bStoreSharedRelPath,"DorsaTro_Internationalization");
			if(Directory.Exists(internationalizationPath)) {
				foreach(string directory in Directory.EnumerateDirectories(internationalizationPath)) {
					maxKey = Math.Max(maxKey, GetMaxKeyInPath(directory));
				}
			}

			return maxKey;
		}

		private static int GetMaxKeyInPath(string rootPath) {
			// Returns 0 when no string dictionary is found, which Math.Max in the caller then
			// ignores.
			int maxKey = 0;
			// The pseudo culture file is excluded so its generated entries never count toward the
			// key range.
			string sharedMaxDictFile = Lib.FindFileContaining(rootPath, DictionaryStringFilePrefix, new string[] { DictionaryStringFilePrefix + "." + PseudoCultureName });
			if(!string.IsNullOrEmpty(sharedMaxDictFile)) {
				maxKey = XDocument.Load(sharedMaxDictFile).Root
					.Elements("resource")
					.Where(IsKeyInRange)
					.Select(x => int.Parse(x.Attribute("key").Value))
					.DefaultIfEmpty()
					.Max(x => x != 0 ? x : _validDSESequenceKeyRangeMin);
			}
			return maxKey;
		}
		private static bool IsKeyInRange(XElement s) {
			// int.Parse throws on a resource whose key attribute is missing or not a number, which
			// aborts the whole key search.
			int iKey = int.Parse(s.Attribute("key").Value);
			return (iKey >= _validDSESequenceKeyRangeMin && iKey <= _validDSESequenceKeyRangeMax);
		}

		public static DictionaryAttributes GetAttributes(string cultureName) {
			return GetCultureDictionary(cultureName).Attributes;
		}

		// Look for the specific culture.
		// If not there then default to the parent culture.
		// Repeat the process until either the culture can be found or defaulting to invariant culture.
		private static CultureDictionary LoadDictionary(string cultureName) {

			// If the cultureName is blank it means create the English/Invariant culture, i.e. the default for all properties
			if(cultureName == InvariantCulture) {
				return LoadInvariantDictionary();
			} else {
				return LoadNonInvariantDictionary(cultureName);
			}
		}

		private static CultureDictionary LoadInvariantDictionary() {

			CultureDictionary dict = new CultureDictionary();

			// It is possible that the invariant dictionary doesn't exist in which case the dict will simply be empty
			XDocument doc = CombineXDocuments(InvariantCulture);
			if(doc != null) {

				dict.Attributes.ReadXml(doc.Root);

				// Load the culture dictionary
				foreach(XElement xentry in doc.Descendants("resource")) {

					DSEDictionaryEntry entry = new DSEDictionaryEntry(xentry);
					// The map key is resource set name concatenated with name, so a duplicate pair
					// throws here while loading.
					dict.Dict.Add(entry.ResourceSetName + entry.Name, entry);
				}

				// When we load the de facto English culture dictionary, we must also resolve all LookUps in that culture only.
				// The other cultures are resolved when they are loaded.
				Dictionary<int, DSEDictionaryEntry> _invariantKeyEntries = BuildKeyIndex(InvariantCulture, dict.Dict);
				// Lookup entries are resolved in place: their value becomes the referenced entry's
				// value with the $n$ placeholders filled.
				foreach(KeyValuePair<string, DSEDictionaryEntry> entry in dict.Dict.Where(x => x.Value.IsLookup)) {
					ResolveLookupParameters(entry.Value, _invariantKeyEntries);
				}
			}

			return dict;
		}

		private static CultureDictionary LoadNonInvariantDictionary(string cultureName) {

			CultureInfo thisCulture = new CultureInfo(cultureName);

			CultureDictionary dict = new CultureDictionary();

			// Get the English/Invariant resources
			Dictionary<string, DSEDictionaryEntry> invariantResourceEntries = GetCultureDictionary(InvariantCulture).Dict;
			// Translated entries are matched to invariant ones by numeric key, not by resource set
			// and name.
			Dictionary<int, DSEDictionaryEntry> invariantKeyEntries = BuildKeyIndex(InvariantCulture, invariantResourceEntries);

			XDocument doc = CombineXDocuments(cultureName);

			if(doc != null) {

				dict.Attributes.ReadXml(doc.Root);

				// Load the culture dictionary
				foreach(XElement xentry in doc.Descendants("resource")) {

					DSEDictionaryEntry entry = new DSEDictionaryEntry(xentry);

					// Only entries whose key exists in the English/Invariant dictionary and isn't a lookup there are used.
					if(invariantKeyEntries.ContainsKey(entry.Key)) {
						DSEDictionaryEntry invariantKeyEntry = invariantKeyEntries[entry.Key];

						if(!invariantKeyEntry.IsLookup) {
							// Attributes other than the value come from the invariant entry, so
							// the invariant dictionary governs set name, name and type.
							entry.CopyAttributes(invariantKeyEntry);
							dict.Dict.Add(entry.ResourceSetName + entry.Name, entry);
						}
					}
				}

				// Right to left cultures get their values wrapped in directional marks
				if(DorsaTro.PELRETOInfragisticsControls.Utilities.IsRightToLeft(cultureName)) {
					foreach(KeyValuePair<string, DSEDictionaryEntry> de in dict.Dict) {
						de.Value.Value = AddRightToLeftMarks(de.Value.Value);
					}
				}

				// Resolve all the Look Ups in all cultures
				Dictionary<int, DSEDictionaryEntry> _nonInvariantKeyEntries = BuildKeyIndex(cultureName, dict.Dict);
				// Each invariant lookup is rebuilt for this culture; a lookup only gets an entry
				// here when its target or one of its parameters is translated in this culture,
				// otherwise the culture falls back to the invariant value.
				foreach(KeyValuePair<string, DSEDictionaryEntry> invariantKeyLookup in invariantResourceEntries.Where(x => x.Value.IsLookup)) {

					DSEDictionaryEntry resourceEntry;
					if(ResolveLookup(thisCulture, invariantKeyLookup.Value, _nonInvariantKeyEntries, invariantKeyEntries, out resourceEntry)) {
						// Any same-named entry is replaced so the resolved lookup wins.
						if(dict.Dict.ContainsKey(invariantKeyLookup.Key)) {
							dict.Dict.Remove(invariantKeyLookup.Key);
						}

						dict.Dict.Add(invariantKeyLookup.Key, resourceEntry);
					}
				}
			}

			return dict;
		}

		/// <summary>
		/// Writes an Xml document for a given culture containing the given entries.
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="destinationFileName"></param>
		/// <param name="fixedInvariantResourceEntries"></param>
		private static void CreateXmlCultureOverlayFromDictionary(string cultureName, string destinationFileName, Dictionary<string, DSEDictionaryEntry> fixedInvariantResourceEntries) {

			// Save away one file per culture so they can be shared with the translators
			XDocument cultureDoc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("resources"));

			foreach(KeyValuePair<string, DSEDictionaryEntry> de in fixedInvariantResourceEntries) {
				XElement resource = new XElement("resource");
				de.Value.WriteAllAttributes(cultureName, resource);
				cultureDoc.Root.Add(resource);
			}

			cultureDoc.Save(destinationFileName);
		}

		private static string AddRightToLeftMarks(string value) {
			string result = value;
			if(!string.IsNullOrEmpty(value) && !(value[0] == '\u202B' && value[value.Length - 1] == '\u202C')) {
				// U+202B opens a right-to-left embedding and U+202C closes it. Empty or null
				// values, and values already wrapped, are left as they are.
				result = "\u202B" + value + "\u202C";
			}
			return result;
		}

		// Builds (and caches) an index of the culture's entries by their key
		static Dictionary<int, DSEDictionaryEntry> BuildKeyIndex(string cultureName, Dictionary<string, DSEDictionaryEntry> entries = null) {
			Dictionary<int, DSEDictionaryEntry> keyIndex;

			if(_resourceHistory.ContainsKey(cultureName)) {
				keyIndex = _resourceHistory[cultureName];
			} else {
				keyIndex = new Dictionary<int, DSEDictionaryEntry>();
				if(entries == null) {
					entries = GetCultureDictionary(cultureName).Dict;
				}

				bool duplicates = false;
				foreach(KeyValuePair<string, DSEDictionaryEntry> entry in entries) {
					int key = entry.Value.Key;
					if(keyIndex.ContainsKey(key)) {
						Console.WriteLine("Duplicate key {0} found", key);
						duplicates = true;
					} else {
						keyIndex.Add(key, entry.Value);
					}
				}

				// All duplicates are reported before throwing, and a failed index is not cached,
				// so the next call retries.
				if(duplicates) {
					throw new Exception("Duplicate keys in dictionary");
				}

				_resourceHistory[cultureName] = keyIndex;
			}

			return keyIndex;
		}

		static void ResolveLookupParameters(DSEDictionaryEntry resourceEntry, Dictionary<int, DSEDictionaryEntry> resKeyEntries) {

			// If we need to lookup a value
			DSEDictionaryEntry resourceEntryToCopyParams = null;
			// The chain of lookups is followed to the last entry that still points at a
			// non-lookup; its parameters are the ones applied. If the first target key is missing
			// this returns null and the next line throws.
			DSEDictionaryEntry lookupEntry = FindLookupEntryWithParameters(resourceEntry, resKeyEntries);
			int resourceEntryKey = int.Parse(lookupEntry.Lookup);
			if(resKeyEntries.ContainsKey(resourceEntryKey)) {

				resourceEntryToCopyParams = resKeyEntries[resourceEntryKey];

				// An empty target value leaves the lookup entry's own value unchanged.
				if(resourceEntryToCopyParams != null && !string.IsNullOrEmpty(resourceEntryToCopyParams.Value)) {

					// Grab the Culture Dictionary's parameters
					List<string> dictParams;
					ResolveDictionaryParameters(lookupEntry, resKeyEntries, out dictParams);

					resourceEntry.Value = ResolveDictionaryParams(dictParams, resourceEntryToCopyParams.Value);
				}
			}
		}

		/// <summary>
		/// Resolves a translation by looking up the chain in the translated dictionaries for a particular culture.
		/// Returns false if the translated value wasn't found in this culture and none of its parameters were translated.
		/// </summary>
		/// <param name="thisCulture"></param>
		/// <param name="invariantKeyLookup"></param>
		/// <param name="nonInvariantKeyEntries"></param>
		/// <param name="invariantKeyEntries"></param>
		/// <param name="resultEntry"></param>
		static bool ResolveLookup(CultureInfo thisCulture, DSEDictionaryEntry invariantKeyLookup, Dictionary<int, DSEDictionaryEntry> nonInvariantKeyEntries, Dictionary<int, DSEDictionaryEntry> invariantKeyEntries, out DSEDictionaryEntry resultEntry) {

			bool valid = false;
			resultEntry = null;

			// Parameters come from the invariant chain, while the value and the parameter values
			// are taken from this culture where available.
			DSEDictionaryEntry dictEntryWithParams = FindLookupEntryWithParameters(invariantKeyLookup, invariantKeyEntries);

			int dictEntryWithParamsKey = int.Parse(dictEntryWithParams.Lookup);

			DSEDictionaryEntry translatedEntryToCopyValueFrom = null;

			// If it exists in the same culture
			if(nonInvariantKeyEntries.ContainsKey(dictEntryWithParamsKey)) {
				translatedEntryToCopyValueFrom = nonInvariantKeyEntries[dictEntryWithParamsKey];
				valid = true;
			} else {

				// Go up the chain of parent cultures
				translatedEntryToCopyValueFrom = RecLookupKey(thisCulture.Parent, dictEntryWithParamsKey);

				// If it doesn't exist in any parent culture the dictionaries are inconsistent
				if(translatedEntryToCopyValueFrom == null) {
					throw new Exception(string.Format("In attempting to load translations we need to look up a key representing a translated resource, but it doesn't exist in invariant culture.\n\nKey: {0}",
						dictEntryWithParamsKey));
				}
			}

			// A translated but empty value leaves the result null and the method returns false.
			if(!string.IsNullOrEmpty(translatedEntryToCopyValueFrom.Value)) {
				resultEntry = DSEDictionaryEntry.Clone(invariantKeyLookup);
				resultEntry.Value = translatedEntryToCopyValueFrom.Value;

				List<string> translatedParams;
				bool foundTranslatedLookup = ResolveTranslatedParameters(thisCulture, dictEntryWithParams, nonInvariantKeyEntries, out translatedParams);

				resultEntry.Value = ResolveDictionaryParams(translatedParams, resultEntry.Value);

				bool translationUsedInResult = foundTranslatedLookup;
				// The result counts as a translation when either the value came from this culture
				// or a parameter did.
				valid |= translationUsedInResult;
			}

			return valid && resultEntry != null;
		}

		static DSEDictionaryEntry RecLookupKey(CultureInfo cultureInfo, int key) {
			DSEDictionaryEntry entry = null;

			Dictionary<int, DSEDictionaryEntry> resKeyEntries = BuildKeyIndex(cultureInfo.Name, null);
			if(resKeyEntries.ContainsKey(key)) {
				entry = resKeyEntries[key];
			} else if(!cultureInfo.Equals(CultureInfo.InvariantCulture)) {
				entry = RecLookupKey(cultureInfo.Parent, key);
			}

			return entry;
		}

		static DSEDictionaryEntry FindLookupEntryWithParameters(DSEDictionaryEntry resourceEntry, Dictionary<int, DSEDictionaryEntry> resKeyEntries) {
			DSEDictionaryEntry lookupEntry = null;

			int lookup = int.Parse(resourceEntry.Lookup);
			if(resKeyEntries.ContainsKey(lookup)) {
				DSEDictionaryEntry intermediate = resKeyEntries[lookup];

				// If this entry doesn't actually point to another key then return immediately
				if(!intermediate.IsLookup) {
					lookupEntry = resourceEntry;
				} else {
					lookupEntry = FindLookupEntryWithParameters(intermediate, resKeyEntries);
				}
			}

			return lookupEntry;
		}

		static void ResolveDictionaryParameters(DSEDictionaryEntry resourceEntry, Dictionary<int, DSEDictionaryEntry> resKeyEntries, out List<string> parameters) {
			parameters = new List<string>();
			foreach(string parameterValueOrKey in resourceEntry.Parameters) {

				string finalParam = "";

				// If it is quoted then it's a value
				if(parameterValueOrKey.StartsWith("\"") && parameterValueOrKey.EndsWith("\"") && parameterValueOrKey.Length > 2) {
					finalParam = parameterValueOrKey.Substring(1, parameterValueOrKey.Length - 2);
				} else if(IsNumber(parameterValueOrKey)) {
					int parameterKey = int.Parse(parameterValueOrKey);

					if(resKeyEntries.ContainsKey(parameterKey)) {
						DSEDictionaryEntry param = resKeyEntries[parameterKey];
						// A referenced parameter with an empty value becomes an empty string, not
						// an error.
						if(!string.IsNullOrEmpty(param.Value)) {
							finalParam = param.Value;
						}
					} else {
						throw new Exception(string.Format("In attempting to load translations we need to look up a key representing a translated resource, but it doesn't exist in either invariant culture or this culture.\n\nKey: {0}",
							parameterKey));
					}
				} else {
					throw new Exception(string.Format("In attempting to load translations we need to look up a key representing a translated resource, but it doesn't exist as a number.\n\nParameter: {0}",
						parameterValueOrKey));
				}

				parameters.Add(finalParam);
			}

		}

		static bool ResolveTranslatedParameters(CultureInfo thisCulture, DSEDictionaryEntry resourceEntry, Dictionary<int, DSEDictionaryEntry> nonInvariantResKeyEntries, out List<string> parameters) {

			bool translatedParamResolved = false;

			parameters = new List<string>();
			foreach(string parameterValueOrKey in resourceEntry.Parameters) {

				string finalParam = "";

				// If it is quoted then it's a value
				if(parameterValueOrKey.StartsWith("\"") && parameterValueOrKey.EndsWith("\"") && parameterValueOrKey.Length > 2) {
					finalParam = parameterValueOrKey.Substring(1, parameterValueOrKey.Length - 2);
				} else if(IsNumber(parameterValueOrKey)) {
					int parameterKey = int.Parse(parameterValueOrKey);

					// If the translated Culture doesn't have the resource that the lookup needs then we need to lookup back the chain for a parent culture
					if(nonInvariantResKeyEntries.ContainsKey(parameterKey)) {
						DSEDictionaryEntry param = nonInvariantResKeyEntries[parameterKey];
						if(!string.IsNullOrEmpty(param.Value)) {
							finalParam = param.Value;
							translatedParamResolved = true;
						}
					// Otherwise lookup back the chain
					} else {
						DSEDictionaryEntry param = RecLookupKey(thisCulture.Parent, parameterKey);
						// Unlike the invariant variant, an empty value found in a parent culture
						// is an error here.
						if(param != null && !string.IsNullOrEmpty(param.Value)) {
							finalParam = param.Value;
						} else {
							throw new Exception(string.Format("In attempting to load translations we need to look up a key representing a translated resource, but it doesn't exist in either invariant culture or this culture.\n\nKey: {0}",
								parameterKey));
						}
					}
				} else {
					throw new Exception(string.Format("In attempting to load translations we need to look up a key representing a translated resource, but it doesn't exist as a number.\n\nParameter: {0}",
						parameterValueOrKey));
				}

				parameters.Add(finalParam);
			}

			return translatedParamResolved;
		}

		static bool IsNumber(string s) {
			int x;
			return int.TryParse(s, out x);
		}

		// Replaces the numbered placeholders in the value with the corresponding parameters.
		static string ResolveDictionaryParams(List<string> parameters, string value) {
			string ret = value;
			// Placeholders are 0-based, for example "$0$ of $1$" with parameters "3" and "7" gives
			// "3 of 7". Placeholders with no matching parameter are left as they are.
			for(int sub = 0; sub < parameters.Count; sub++) {
				string wildcard = "$" + sub + "$";
				ret = ret.Replace(wildcard, parameters[sub] ?? "");
			}
			return ret;
		}

		public static void Save(string cultureName) {
			CultureDictionary _cultureDictionary = GetCultureDictionary(cultureName);

			Dictionary<string, DSEDictionaryEntry> cultureResourceEntries;

			// The English (invariant) culture has a completely different sort algorithm less likely to drown in merge conflicts
			if(cultureName == InvariantCulture) {
				cultureResourceEntries = _cultureDictionary.Dict
										.OrderBy(x => x.Value.ResourceSetName)
										.ThenBy(x => x.Value.Name)
										.ToDictionary(x => x.Key, x => x.Value);
			} else {
				cultureResourceEntries = _cultureDictionary.Dict
										.OrderBy(x => x.Value.Key)
										.ToDictionary(x => x.Key, x => x.Value);
			}

			XDocument doc = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("resources"));
			_cultureDictionary.Attributes.WriteXml(doc.Root);

			XDocument docImage = new XDocument(new XDeclaration("1.0", "utf-8", "yes"), new XElement("resources"));
			_cultureDictionary.Attributes.WriteXml(docImage.Root);

			foreach(KeyValuePair<string, DSEDictionaryEntry> de in cultureResourceEntries) {
				XElement resource = new XElement("resource");
				de.Value.WriteAttributes(cultureName, resource);
				// Image entries are split into their own document so strings and images end up in
				// separate files.
				if(de.Value.IsImage) {
					docImage.Root.Add(resource);
				} else {
					doc.Root.Add(resource);
				}
			}

			// The string and image documents are written to their own files.
			doc.Save(DictionaryFilename(cultureName));
			docImage.Save(ImageDictionaryFilename(cultureName));
		}

		static XDocument CombineXDocuments(string cultureName) {

			// Start creating the real dictionary
			XDocument doc = null;

			// Combine the image dictionary with the string dictionary
			string dictfile = DictionaryFilename(cultureName);
			if(File.Exists(dictfile)) {
				doc = XDocument.Load(dictfile);

				// Look for the presence of the image dictionary file
				string pngDictFile = ImageDictionaryFilename(cultureName);

				if(File.Exists(pngDictFile)) {
					// The image dictionary has the same structure as the string dictionary, so import all the items
					XDocument docPng = XDocument.Load(pngDictFile);
					// Image resources are appended to the string document so both load as one set;
					// an image file without a string file is ignored.
					doc.Root.Add(docPng.Root.Elements());
				}
			}

			return doc;
		}

		// Returns the resource dictionary for the specified culture. The invariant dictionary lives in the master
		// dictionary folder, the other cultures in the local dictionary folder.
		public static string DictionaryFilename(string cultureName) {
			// A null or empty culture name means the invariant file with no culture suffix, for
			// example DSEStringResources.xml; otherwise DSEStringResources.de-DE.xml style names.
			string strCulture = string.IsNullOrEmpty(cultureName) ? InvariantCulture : "." + cultureName;
			string strFileName = String.Format("{0}{1}.{2}", DictionaryStringFilePrefix, strCulture, "xml");

			if(string.IsNullOrEmpty(cultureName)) {
				return Path.Combine(MasterDictionaryPath, strFileName);
			} else {
				return Path.Combine(LocalizedDictionaryPath(), strFileName);
			}
		}

		// Returns the dictionary in which all the images (not strings) are stored.
		public static string ImageDictionaryFilename(string cultureName) {
			string strCulture = string.IsNullOrEmpty(cultureName) ? InvariantCulture : ("." + cultureName);
			string strFileName = String.Format("{0}{1}.{2}", DictionaryImageFilePrefix, strCulture, "xml");

			if(string.IsNullOrEmpty(cultureName)) {
				return Path.Combine(MasterDictionaryPath, strFileName);
			} else {
				return Path.Combine(LocalizedDictionaryPath(), strFileName);
			}
		}

		// The master dictionary is searched for below the open solution when running in the designer, otherwise below the application folder.
		private static string MasterDictionaryPath {
			get {
				if(_masterDictionaryPath == null) {
					if(Process.GetCurrentProcess().ProcessName == "devenv" || LicenseManager.UsageMode == LicenseUsageMode.Designtime) {
						// In the designer the search starts at the folder of the solution found
						// through the DTE; a missing file is not checked here.
						_masterDictionaryPath = Path.GetDirectoryName(Lib.FindFileContaining(Path.GetDirectoryName(DteFinder.FindBestMatchingDte().Solution.FullName), DictionaryStringFilePrefix, new string[] { DictionaryStringFilePrefix + "." + PseudoCultureName }));
					} else {
						// Outside the designer the search starts at the folder of the running
						// executable.
						string masterDictionaryFile = Lib.FindFileContaining(AppDomain.CurrentDomain.BaseDirectory, DictionaryStringFilePrefix, new string[] { DictionaryStringFilePrefix + "." + PseudoCultureName });
						if(string.IsNullOrEmpty(masterDictionaryFile)) {
							throw new Exception("The master dictionary could not be found.");
						}
						_masterDictionaryPath = Path.GetDirectoryName(masterDictionaryFile);
					}
				}
				return _masterDictionaryPath;
			}
		}

		// Return the local folder holding the localized dictionaries, creating it if it doesn't exist.
		public static string LocalizedDictionaryPath() {
			string strFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), @"DorsaTro\ApplicationProperties", "Culture_HiddenDictionaries");

			// Create the directory if it doesn't exist
			if(!Directory.Exists(strFolder)) {
				try {
					Directory.CreateDirectory(strFolder);
				}

				catch(Exception x) {
					string strError = string.Format("Cannot create a local version of the DorsaTro Localization Dictionaries. Please try starting the application again or contact DorsaTro technical support{0}{0}Folder: {1}{0}{0}Error: {2}", Environment.NewLine, strFolder, x.Message);

					throw new Exception(strError);
				}
			}

			return strFolder;
		}

		// Returns the various resource names contained within a dictionary.
		public static List<string> ResourceSetNames(string cultureName) {
			return GetCultureDictionary(cultureName)
					.Dict.Values
					.Select(x => x.ResourceSetName)
					.Distinct()
					.ToList();
		}

		public static Dictionary<string, DSEDictionaryEntry> Entries(string cultureName, string resourceSetName) {
			return GetCultureDictionary(cultureName).Dict
					.Where(x => x.Value.ResourceSetName == resourceSetName)
					.ToDictionary(x => x.Key, x => x.Value);
		}

		// Adds a resource to the invariant dictionary or to an associated overlay dictionary.
		// In the invariant dictionary a new resource without a key gets the next available key.
		// In an overlay dictionary the resource gets the key of the matching invariant resource.
		public static void Add(string cultureName, DSEDictionaryEntry entry) {
			Dictionary<string, DSEDictionaryEntry> _cultureResourceEntries = GetCultureDictionary(cultureName).Dict;

			if(cultureName == InvariantCulture) {
				// A key of 0 means no key assigned yet.
				if(entry.Key == 0) {
					entry.Key = GetNextAvailableKey();
				}
			} else {

				// The new entry in an Overlay dictionary (i.e. foreign translations) need to be given the same key as the English/Invariant dictionary, so we need to make sure that all entries we put in that dictionary point to the English dictionary.
				DSEDictionaryEntry masterEntry = Find(InvariantCulture, entry.ResourceSetName, entry.Name);
				if(masterEntry != null) {
					entry.Key = masterEntry.Key;
				} else {
					throw new Exception(string.Format("Attempting to create a resource in an overlay dictionary that doesn't exist in an invariant dictionary.\n\nResource: {0}", entry));
				}
			}

			try {
				// The set plus name pair must be unique; the duplicate error is rethrown with the
				// entry included.
				_cultureResourceEntries.Add(entry.ResourceSetName + entry.Name, entry);
			}

			catch(Exception x) {
				throw new Exception(string.Format("{0}There is already an entry with that Resource Set Name and Name.\n\n{1}{0}{0}{2}", Environment.NewLine, x.Message, entry));
			}
		}

		// Similar to add except any resource set, name pair that already exists gets removed before the entry is added
		// to preserve the invariant property that no two resource set/name pairs can exist in a dictionary.
		public static void AddOrReplace(string cultureName, DSEDictionaryEntry entry) {
			// The replaced entry's key is kept so references by key still point at it; for an
			// overlay Add then overwrites it with the invariant key anyway.
			DSEDictionaryEntry removeEntry = Remove(cultureName, entry.ResourceSetName, entry.Name);

			if(removeEntry != null) {
				entry.Key = removeEntry.Key;
			}

			Add(cultureName, entry);
		}

		/// <summary>
		/// Remove a string resource
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="resourceSetName"> Like BUS</param>
		/// <param name="name"> Like BUSINESS</param>
		/// <returns></returns>
		public static DSEDictionaryEntry Remove(string cultureName, string resourceSetName, string name) {
			DSEDictionaryEntry entry = Find(cultureName, resourceSetName, name);
			// Removing a missing pair is not an error; the null from Find is returned.
			GetCultureDictionary(cultureName).Dict.Remove(resourceSetName + name);
			return entry;
		}

		/// <summary>
		/// Find a string resource
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="resourceSetName"> Like BUS</param>
		/// <param name="name"> Like BUSINESS</param>
		/// <returns></returns>
		public static DSEDictionaryEntry Find(string cultureName, string resourceSetName, string name) {
			// Searches values rather than using the map key, so it returns null when no entry
			// matches.
			return GetCultureDictionary(cultureName).Dict.FirstOrDefault(x => x.Value.ResourceSetName == resourceSetName && x.Value.Name == name).Value;
		}

		/// <summary>
		/// Removes all resources in all resource sets that have the Value type. If the Value type is String then those resources are Value
		/// strings. If the Value type is Image then those resources are images.
		/// </summary>
		/// <param name="cultureName"></param>
		/// <param name="resourceType"></param>
		public static void Clear(string cultureName, ResourceTypes resourceType) {
			Dictionary<string, DSEDictionaryEntry> _cultureResourceEntries = GetCultureDictionary(cultureName).Dict;
			// Matching keys are collected first because removing while enumerating the dictionary
			// would throw.
			List<string> _matchingResKeys = ResKeysForResourceType(_cultureResourceEntries, resourceType);

			lock(_lock) {
				foreach(string key in _matchingResKeys) {
					_cultureResourceEntries.Remove(key);
				}
			}

		}

		// Returns the resource keys for all resources matching a particular resource type
		static List<string> ResKeysForResourceType(Dictionary<string, DSEDictionaryEntry> entries, ResourceTypes resourceType) {
			List<string> _matchingResKeys = new List<string>();
			lock(_lock) {
				foreach(KeyValuePair<string, DSEDictionaryEntry> kvp in entries) {
					switch(resourceType) {
					case ResourceTypes.Strings:
						if(!kvp.Value.IsImage) {
							_matchingResKeys.Add(kvp.Key);
						}
						break;
					case ResourceTypes.Images:
						if(kvp.Value.IsImage) {
							_matchingResKeys.Add(kvp.Key);
						}
						break;
					case ResourceTypes.StringandImages:
						_matchingResKeys.Add(kvp.Key);
						break;
					}
				}
				return _matchingResKeys;
			}
		}

		/// <summary>
		/// Returns all image entries of the culture
		/// </summary>
		/// <param name="cultureName">  Cultures can be different because they can have different images (flags come to mind)</param>
		/// <returns></returns>
		public static Dictionary<string, DSEDictionaryEntry> Images(string cultureName) {

			Dictionary<string, DSEDictionaryEntry> images = new Dictionary<string, DSEDictionaryEntry>();
			Dictionary<string, DSEDictionaryEntry> _cultureResourceEntries = GetCultureDictionary(cultureName).Dict;
			lock(_lock) {
				foreach(KeyValuePair<string, DSEDictionaryEntry> kvp in _cultureResourceEntries) {
					if(kvp.Value.IsImage) {
						images.Add(kvp.Key, kvp.Value);
					}
				}
			}

			return images;
		}

		/// <summary>
		/// Primarily useful for dictionaries that are going to be shared, copied, etc. Renumbering the keys on a sequence makes
		/// sure that no gaps exist and that it is as easy to use as possible
		/// Example: Follows a sequence of 1,2,3,4,5,...
		/// </summary>
		public static void ResetKeys() {
			Dictionary<string, DSEDictionaryEntry> _cultureResourceEntries = GetCultureDictionary(DSEDictionary.InvariantCulture).Dict;

			lock(_lock) {
				int key = 1;
				// Keys follow the dictionary's enumeration order and start at 1, so key ranges
				// reserved per app and references from lookups and overlay files are not kept.
				foreach(KeyValuePair<string, DSEDictionaryEntry> resourceData in _cultureResourceEntries) {
					resourceData.Value.Key = key;
					key++;
				}

				Save(DSEDictionary.InvariantCulture);
			}

		}

		/// <summary>
		/// Each resource file has the culture name in it. We can select all dictionaries or detect the available languages
		/// for each application.
		/// </summary>
		/// <returns></returns>
		public static List<CultureInfo> SupportedCultures() {
			List<CultureInfo> result = new List<CultureInfo>();
			List<CultureInfo> allCultures = CultureInfo.GetCultures(CultureTypes.AllCultures).ToList();
			string[] strFolders = Directory.GetFiles(LocalizedDictionaryPath(), DictionaryStringFilePrefix + "*.xml");

			// Only add cultures which are on the local PC
			lock(_lock) {
				foreach(string filename in strFolders) {
					string cultureName = CultureNameFromResourceFilename(filename);

					// The file name without culture suffix gives an empty name, which is the
					// invariant culture; an unknown culture name throws here.
					CultureInfo thisCulture = new CultureInfo(cultureName);
					if(allCultures.Find(cult => cult.Name == thisCulture.Name) != null) {
						result.Add(thisCulture);
					}
				}
			}

			return result;
		}

		static string CultureNameFromResourceFilename(string filename) {
			string cultureName = Path.GetFileNameWithoutExtension(filename).Replace(DictionaryStringFilePrefix, "");

			// The culture name has a . directly following the prefix
			if(cultureName.StartsWith(".") && cultureName.Length > 1) {
				cultureName = cultureName.Substring(1);
			}
			return cultureName;
		}

		public static bool DictionaryIsWriteable(string cultureName) {
			string strFilename = DictionaryFilename(cultureName);
			string strImgFilename = ImageDictionaryFilename(cultureName);

			// A missing string file counts as writable; otherwise the string file must be writable
			// and the image file too when it exists.
			return !File.Exists(strFilename) || (!IsReadOnly(strFilename) && (!File.Exists(strImgFilename) || !IsReadOnly(strImgFilename)));
		}

		// This is done when an existing translation should be modified.
		// If the dictionary and image dictionary files exist and they are marked as ReadOnly then the ReadOnly status is removed.
		// If the files can't be made writable then the return will be false.
		// Otherwise, if DictionaryIsWriteable returns true, it returns true.
		public static bool MakeDictionaryWriteable(string cultureName) {
			bool result;
			if(DictionaryIsWriteable(cultureName)) {
				result = true;
			} else {

				string strFilename = DictionaryFilename(cultureName);
				if(File.Exists(strFilename)) {
					FileInfo f = new FileInfo(strFilename);
					f.IsReadOnly = false;
				}

				string strImgFilename = ImageDictionaryFilename(cultureName);
				if(File.Exists(strImgFilename)) {
					FileInfo f = new FileInfo(strImgFilename);
					f.IsReadOnly = false;
				}

				result = DictionaryIsWriteable(cultureName);
			}

			return result;
		}

		static bool IsReadOnly(string fileName) {
			FileInfo f = new FileInfo(fileName);
			return f.IsReadOnly;
		}

		////////////////////////////////////////////////////
		//
		// Editing Tools
		//
		////////////////////////////////////////////////////

		public static void SaveInvariantDictionaryAndClearCache() {
			Save(DSEDictionary.InvariantCulture);
		}

		public static void RenameResourceSet(string oldResourceSetName, string name) {
			Dictionary<string, DSEDictionaryEntry> _cultureDictionary = GetCultureDictionary(DSEDictionary.InvariantCulture).Dict;

			lock(_lock) {

				// Entries are collected into a list first because the dictionary is changed inside
				// the loop.
				List<KeyValuePair<string, DSEDictionaryEntry>> corrections = _cultureDictionary.Where(x => x.Value.ResourceSetName == oldResourceSetName).ToList();

				bool dirty = false;
				foreach(KeyValuePair<string, DSEDictionaryEntry> correction in corrections) {
					correction.Value.ResourceSetName = name;
					
					if(_cultureDictionary.ContainsKey(oldResourceSetName + correction.Value.Name)) {
						_cultureDictionary.Remove(oldResourceSetName + correction.Value.Name);
						// The map key must follow the new set name, or later lookups by set and
						// name would miss the entry.
						_cultureDictionary.Add(name + correction.Value.Name, correction.Value);
					} else {
						throw new Exception(string.Format("Resource not found for indexing key:{0}", oldResourceSetName + correction.Value.Name));
					}
					dirty = true;
				}

				if(dirty) {
					SaveInvariantDictionaryAndClearCache();
				}
			}
		}

		// The name usually looks like this SHARED_COMPONENT_MAIN_SCREEN_USER_GROUPS_UG_START_DATE = "UG_START_DATE"
		// This function adds the resource with your supplied key and your string value
		public static void AddComponent(string key, string componentName, string value) {
			Add(DSEDictionary.InvariantCulture, new DSEDictionaryEntry(key, componentName, value));
			SaveInvariantDictionaryAndClearCache();
		}

		// Removes all resources in the invariant dictionary whose key begins with the component name in the specified resource set
		public static void RemoveComponent(string resourceSet, string componentName) {
			Dictionary<string, DSEDictionaryEntry> _cultureDictionary = GetCultureDictionary(DSEDictionary.InvariantCulture).Dict;
			string valueToReplace = componentName + ".";

			lock(_lock) {
				// Only names starting with the component name followed by a dot match, so a
				// component whose name merely starts the same is not removed.
				List<KeyValuePair<string, DSEDictionaryEntry>> corrections = _cultureDictionary.Where(x => x.Value.ResourceSetName == resourceSet && x.Value.Name.StartsWith(valueToReplace)).ToList();

				bool dirty = false;
				foreach(KeyValuePair<string, DSEDictionaryEntry> correction in corrections) {
					dirty = dirty | _cultureDictionary.Remove(resourceSet + correction.Value.Name);
				}

				if(dirty) {
					SaveInvariantDictionaryAndClearCache();
				}
			}
		}

		// Rename all the resources in the specified resource set and component
		public static void RenameComponent(string resourceSet, string oldComponentName, string newComponentName) {
			lock(_lock) {
				Dictionary<string, DSEDictionaryEntry> _cultureDictionary = GetCultureDictionary(DSEDictionary.InvariantCulture).Dict;
				List<KeyValuePair<string, DSEDictionaryEntry>> corrections = _cultureDictionary.Where(x => x.Value.ResourceSetName == resourceSet && x.Value.Name.StartsWith(oldComponentName + ".")).ToList();

				bool dirty = false;
				foreach(KeyValuePair<string, DSEDictionaryEntry> correction in corrections) {
					// The old map key is rebuilt from the current name, which is the same as the
					// name before the rename.
					string oldKeyName = oldComponentName + correction.Value.Name.Substring(oldComponentName.Length);
					string newKeyName = newComponentName + correction.Value.Name.Substring(oldComponentName.Length);

					// The name is changed before the map key is moved, so the added map key and
					// the entry agree.
					correction.Value.Name = newKeyName;

					if(_cultureDictionary.ContainsKey(resourceSet + oldKeyName)) {
						_cultureDictionary.Remove(resourceSet + oldKeyName);
						_cultureDictionary.Add(resourceSet + newKeyName, correction.Value);
					} else {
						throw new Exception(string.Format("Resource not found for indexing key:{0}", resourceSet + oldKeyName));
					}

					dirty = true;
				}

				if(dirty) {
					SaveInvariantDictionaryAndClearCache();
				}
			}
		}

		/// <summary>
		/// Delete the resource in the given resource set that has the specified name. This saves the
		/// invariant dictionary to disk.
		/// </summary>
		/// <param name="resourceSet"></param>
		/// <param name="name"></param>
		public static void RemoveProperty(string resourceSet, string name) {
			if(Remove(DSEDictionary.InvariantCulture, resourceSet, name) != null) {
				SaveInvariantDictionaryAndClearCache();
			}
		}

		/// <summary>
		/// Given a resource set and name find the corresponding resource and change its value. This
		/// results in saving the resource to disk.
		/// </summary>
		/// <param name="resourceSet"></param>
		/// <param name="name"></param>
		/// <param name="value"></param>
		public static void ChangePropertyValue(string resourceSet, string name, string value) {

			DSEDictionaryEntry _de = Find(DSEDictionary.InvariantCulture, resourceSet, name);
			if(_de != null) {
				_de.Value = value;
				SaveInvariantDictionaryAndClearCache();
			}
		}
	}
}
