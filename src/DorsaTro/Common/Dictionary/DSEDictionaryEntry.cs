#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace DorsaTro.Common.Dictionary {
	/// <summary>
	/// One resource of a culture dictionary: its numeric key, resource set, name and value, with
	/// the type of a non-string value, the key it looks up with its parameters, and the grouping
	/// and comment given to translators. Read from and written to a "resource" element.
	/// </summary>
	public class DSEDictionaryEntry {

		const string XmlKey = "key";
		const string XmlResourceSet = "resourceSet";
		const string XmlName = "name";
		const string XmlValue = "value";
		const string XmlType = "type";
		const string XmlLookup = "lookup";
		const string XmlParameter = "parameter";
		const string XmlGroup1 = "group1";
		const string XmlGroup2 = "group2";
		const string XmlComment = "comment";

		private List<string> _parameters = new List<string>();

		public DSEDictionaryEntry(string resourceSetName, string name, string value)
			: this(resourceSetName, name, value, null) {
		}

		public DSEDictionaryEntry(string resourceSetName, string name, string value, string resourceType) {
			ResourceSetName = resourceSetName;
			Name = name;
			Value = value;
			ResourceType = resourceType;
		}

		public DSEDictionaryEntry(XElement element) {
			Key = (int?)element.Attribute(XmlKey) ?? 0;
			ResourceSetName = (string)element.Attribute(XmlResourceSet);
			Name = (string)element.Attribute(XmlName);
			Value = (string)element.Attribute(XmlValue);
			ResourceType = (string)element.Attribute(XmlType);
			Lookup = (string)element.Attribute(XmlLookup);
			Group1 = (string)element.Attribute(XmlGroup1);
			Group2 = (string)element.Attribute(XmlGroup2);
			Comment = (string)element.Attribute(XmlComment);
			_parameters = element.Elements(XmlParameter).Select(x => x.Value).ToList();
		}

		/// <summary>
		/// 0 until a key is assigned.
		/// </summary>
		public int Key { get; set; }

		public string ResourceSetName { get; set; }

		public string Name { get; set; }

		/// <summary>
		/// The text, or the invariant string of a non-string value (Base64 PNG for an image).
		/// </summary>
		public string Value { get; set; }

		/// <summary>
		/// Assembly-qualified type name of a non-string value; null for a string.
		/// </summary>
		public string ResourceType { get; set; }

		/// <summary>
		/// The key of the entry whose value this entry takes, with $n$ filled from Parameters.
		/// </summary>
		public string Lookup { get; set; }

		public bool IsLookup {
			get { return !string.IsNullOrEmpty(Lookup); }
		}

		/// <summary>
		/// Quoted values or keys of other entries, in placeholder order.
		/// </summary>
		public List<string> Parameters {
			get { return _parameters; }
		}

		public string Group1 { get; set; }

		public string Group2 { get; set; }

		public string Comment { get; set; }

		public bool IsImage {
			get {
				Type type = string.IsNullOrEmpty(ResourceType) ? null : Type.GetType(ResourceType, false);
				return type != null && typeof(Image).IsAssignableFrom(type);
			}
		}

		/// <summary>
		/// The value as the object it was stored from.
		/// </summary>
		public object GetObject() {
			if(Value == null || string.IsNullOrEmpty(ResourceType)) {
				return Value;
			}

			if(IsImage) {
				// Bitmap needs its stream open for its whole life, so the stream is not disposed.
				return new Bitmap(new MemoryStream(Convert.FromBase64String(Value)));
			}

			Type type = Type.GetType(ResourceType, false);
			if(type == null) {
				return Value;
			}
			return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(Value);
		}

		/// <summary>
		/// Copies everything but the key and the value.
		/// </summary>
		public void CopyAttributes(DSEDictionaryEntry source) {
			ResourceSetName = source.ResourceSetName;
			Name = source.Name;
			ResourceType = source.ResourceType;
			Lookup = source.Lookup;
			_parameters = new List<string>(source.Parameters);
			Group1 = source.Group1;
			Group2 = source.Group2;
			Comment = source.Comment;
		}

		public static DSEDictionaryEntry Clone(DSEDictionaryEntry source) {
			DSEDictionaryEntry entry = new DSEDictionaryEntry(source.ResourceSetName, source.Name, source.Value, source.ResourceType);
			entry.CopyAttributes(source);
			entry.Key = source.Key;
			return entry;
		}

		/// <summary>
		/// The invariant culture keeps every attribute; any other culture keeps only the key and
		/// the value, the rest being taken from the invariant entry when it is loaded.
		/// </summary>
		public void WriteAttributes(string cultureName, XElement element) {
			if(cultureName == DSEDictionary.InvariantCulture) {
				WriteAllAttributes(cultureName, element);
			} else {
				DictionaryUtilities.AddXmlAttribute(element, XmlKey, Key);
				DictionaryUtilities.AddXmlAttribute(element, XmlValue, Value);
			}
		}

		public void WriteAllAttributes(string cultureName, XElement element) {
			DictionaryUtilities.AddXmlAttribute(element, XmlKey, Key);
			DictionaryUtilities.AddXmlAttribute(element, XmlResourceSet, ResourceSetName);
			DictionaryUtilities.AddXmlAttribute(element, XmlName, Name);
			DictionaryUtilities.AddXmlAttribute(element, XmlValue, Value);
			DictionaryUtilities.AddXmlAttribute(element, XmlType, ResourceType);
			DictionaryUtilities.AddXmlAttribute(element, XmlLookup, Lookup);
			DictionaryUtilities.AddXmlAttribute(element, XmlGroup1, Group1);
			DictionaryUtilities.AddXmlAttribute(element, XmlGroup2, Group2);
			DictionaryUtilities.AddXmlAttribute(element, XmlComment, Comment);
			foreach(string parameter in _parameters) {
				element.Add(new XElement(XmlParameter, parameter));
			}
		}

		public override string ToString() {
			return string.Format("Key: {0}, Resource Set: {1}, Name: {2}, Value: {3}", Key, ResourceSetName, Name, Value);
		}
	}
}
