/*
 * Loads an assembly from sourceFilename and reads two of its embedded resource sets: "Networks",
 * whose entries are decrypted into XmlDocuments, and "FileInfo", which supplies the original file
 * name. The ".MainNetwork" document becomes RootDocument. Document lookups lower-case the alias
 * first, so they ignore case. Any exception during loading is swallowed: RootDoc becomes null,
 * documents read before the failure stay in the list, and OriginalFilename can be null.
 */
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Resources;
using DorsaTro.Common.Utils;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public sealed class XMLCache
	{
		private readonly string CacheFilename;
		private readonly string originalFilename;
		private readonly XmlDocument RootDoc;
		/// <summary>
		/// Keys are lower-cased resource names, matching the lower-casing in Get and TryGet.
		/// </summary>
		private Dictionary<string, XmlDocument> _XMLDocList;

		public const string FileInfoResourceName	= "FileInfo";
		public const string NetworksResourceName	= "Networks";
		public const string ReferencesResourceName	= "References";
		public const string OriginalFileNameTag		= "OriginalFileName";
		public const string MainNetworkName			= ".MainNetwork";

		public XMLCache(string name, string sourceFilename, string EncryptionKey)
		{
			_XMLDocList = new Dictionary<string, XmlDocument> ();

			CacheFilename = name;

			try
			{
				System.Reflection.Assembly assy = System.Reflection.Assembly.LoadFile(sourceFilename);

				// Extract the networks
				System.Resources.IResourceReader resReadr = new System.Resources.ResourceReader(assy.GetManifestResourceStream(NetworksResourceName));
				byte[] doc = null;

				foreach (System.Collections.DictionaryEntry de in resReadr)
				{
					doc = (byte[])de.Value;
					// Keys differing only in case end up on one entry, the later one replacing the
					// earlier.
					_XMLDocList[de.Key.ToString().ToLowerInvariant()] = XMLEncryption.DecryptXML(doc);
				}
				resReadr.Close();

				// Get looks up ".mainnetwork"; if it is missing, the KeyNotFoundException is
				// caught below and RootDoc stays null.
				RootDoc = Get(MainNetworkName);

				resReadr = new System.Resources.ResourceReader(assy.GetManifestResourceStream(FileInfoResourceName));

				// get the original filename
				foreach (System.Collections.DictionaryEntry de in resReadr)
				{
					// The key is compared exactly, with case; if no entry matches,
					// originalFilename stays null.
					if ((string)de.Key == OriginalFileNameTag)
					{
						this.originalFilename = (string)de.Value;
						break;
					}
				}
				resReadr.Close();
			}
			catch (System.Exception)
			{
				// should not happen.
				RootDoc = null;
			}
		}

		public string OriginalFilename
		{
			get { return originalFilename; }
		}

		public XmlDocument RootDocument
		{
			get { return RootDoc; }
		}

		public IEnumerable<string> Names
		{
			get { return _XMLDocList.Keys; }
		}

		public XmlDocument Get(string alias)
		{
			// Throws KeyNotFoundException for an unknown alias; TryGet returns null instead.
			return _XMLDocList[alias.ToLowerInvariant()];
		}

		public XmlDocument TryGet(string alias)
		{
			XmlDocument document;
			if (!_XMLDocList.TryGetValue(alias.ToLowerInvariant(), out document))
			{
				document = null;
			}
			return document;
		}

		public string CacheName
		{
			get { return CacheFilename; }
		}

		public bool IsRootCache
		{
			// Depends only on the name given to this cache's constructor, not on the name under
			// which a list stored it.
			get { return CacheName == XMLCacheList.RootCacheName; }
		}
	}
}
