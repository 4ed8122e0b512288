namespace LayoutManager.PageStructure.ConfigFile
	{
	using DorsaTro.Exceptions;

	using System;
	using System.Collections.Generic;
	using System.IO;

	/// <summary>
	/// DIctionary of all config entries that have been loaded.
	/// Also contains all top level files.
	/// </summary>
	public class ConfigDictionary : IDisposable
		{
		#region Public Fields
		/// <summary>
		/// The root prefix on all file names...
		/// </summary>
		public const string DictionaryRoot = "/";
		#endregion

		#region Fields
		/// <summary>
		/// The dictionary
		/// </summary>
		private Dictionary<string, DictionaryEntry> m_dictionary;
		/// <summary>
		/// Only the first duplicate key is kept; later duplicates are logged but not recorded.
		/// </summary>
		private string m_duplicateKey;
		/// <summary>
		/// Nesting counter: streams are dropped while it is above zero, so every StartSaveNull
		/// needs a matching EndSaveNull.
		/// </summary>
		private int m_saveStreamNulled;
		#endregion

		#region Constructor
		public ConfigDictionary()
			{
			m_dictionary = new Dictionary<string, DictionaryEntry>();
			m_duplicateKey = string.Empty;
			// The root key always exists, with a null entry.
			Add(DictionaryRoot);
			}
		#endregion

		#region Public Methods and properties
		/// <summary>
		/// Disposes every stored stream; the dictionary is empty afterwards.
		/// </summary>
		public void Dispose()
			{
			foreach (DictionaryEntry entry in m_dictionary.Values)
				if (entry != null)
					entry.Dispose();
			m_dictionary.Clear();
			}
		public void StartSaveNull()
			{
			m_saveStreamNulled++;
			}
		public void EndSaveNull()
			{
			m_saveStreamNulled--;
			}
		public void Add(string key)
			{
			Add(key, (DictionaryEntry) null);
			}
		public void Add(string key, string error)
			{
			Add(key, new DictionaryEntry(error));
			}
		public void Add(string key, MemoryStream ms)
			{
			Add(key, new DictionaryEntry(ms));
			}
		/// <summary>
		/// Add an item
		/// </summary>
		public void Add(string key, DictionaryEntry entry)
			{
			// If all stream storage has been disabled (usually for space reasons)
			// then remove the stream.
			if (m_saveStreamNulled > 0 && entry != null)
				entry.Stream = null;

			CheckKey(key);
			DictionaryEntry existingEntry;
			// A duplicate is tolerated silently only when both the old and new entries are null;
			// otherwise the key ends up holding null, so the earlier entry is lost without being
			// disposed.
			if (m_dictionary.TryGetValue(key, out existingEntry))
				if (existingEntry != null || entry != null)
					{
					Console.WriteLine("Key {0} already exists", key);
					if (string.IsNullOrEmpty(m_duplicateKey))
						m_duplicateKey = key;
					entry = null;
					}
			m_dictionary[key] = entry;
			}
		public DictionaryEntry FromKey(string key)
			{
			CheckKey(key);
			DictionaryEntry found;
			if (!m_dictionary.TryGetValue(key, out found))
				found = null;
			return found;
			}
		public bool ContainsKey(string key)
			{
			CheckKey(key);
			return m_dictionary.ContainsKey(key);
			}
		public string FirstDuplicateKey
			{
			get { 
				return m_duplicateKey;
				}
			}
		#endregion

		#region Private methods
		private void CheckKey(string key)
			{
			// A null key throws NullReferenceException here, not the DSEException.
			if (!key.StartsWith(DictionaryRoot))
				throw new DSEException("ConfigDictionary key must start with DictionaryRoot");
			}
		/// <summary>
		/// Returns false rather than throwing if the file cannot be written.
		/// </summary>
		public bool DumpKeys(string fileName, bool sortTheKeys = true) {
			List<string> keys = new List<string>();
			foreach (string key in m_dictionary.Keys)
				keys.Add(key);
			if (sortTheKeys)
				keys.Sort();
			bool success = true;
			try {
				StreamWriter writer = new StreamWriter(fileName);
				foreach (string key in keys)
					writer.WriteLine(key);
				writer.Close();
				}
			catch {
				success = false;
				}
			return success;
			}
		#endregion
		}
	}
