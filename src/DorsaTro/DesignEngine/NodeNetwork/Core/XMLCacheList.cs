/*
 * Keeps XMLCache objects by lower-cased name, together with a map from each cache's lower-cased
 * original file name back to its cache name. The root cache is stored under ".MainNetwork", and
 * compiled subnetworks are loaded on first request by file name and reused on later ones.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Common.Utils;
using DorsaTro.Common.IO;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public class XMLCacheList
	{
		private Dictionary<string, XMLCache> _Caches;
		/// <summary>
		/// Maps a lower-cased original file name to the cache name, for
		/// CacheNameForCompiledNetwork.
		/// </summary>
		private Dictionary<string, string> _ancs;

		public XMLCacheList()
		{
			_Caches = new Dictionary<string, XMLCache>();
			_ancs = new Dictionary<string, string>();
		}

		public XMLCacheList(XMLCache rootCache)
		{
			_Caches = new Dictionary<string, XMLCache>();
			_ancs = new Dictionary<string, string>();

			// The root cache is stored under the main network name whatever its own CacheName is.
			Add(XMLCache.MainNetworkName, rootCache);
		}

		public static string RootCacheName
		{
			get { return XMLCache.MainNetworkName; }
		}

		private void Add(string name, XMLCache value)
		{
			_Caches.Add(name.ToLower(), value);
			// Both Add calls throw ArgumentException on a duplicate key, and a cache whose
			// OriginalFilename is null cannot be added.
			_ancs.Add(value.OriginalFilename.ToLowerInvariant(), value.CacheName);
		}

		public XMLCache Cache(string name)
		{
			XMLCache value;
			_Caches.TryGetValue(name.ToLower(), out value);
			return value;
		}

		public bool ContainsRootCache
		{
			get { return _Caches.ContainsKey(XMLCache.MainNetworkName.ToLower()); }
		}

		public XMLCache RootCache
		{
			get { return Cache(XMLCache.MainNetworkName); }
		}

		public XMLCache AddCompiledSubnetwork(string filename)
		{
			// The file name serves as both the cache key and the assembly path, so a second
			// request for the same file returns the cached object without loading it again.
			XMLCache cache = Cache(filename);
			if (cache == null)
			{
				cache = new XMLCache(
					filename,
					filename,
					Encryption.EncryptionKey
					);
				Add(filename, cache);
			}
			return cache;
		}

		public string CacheNameForCompiledNetwork(string originalFilename)
		{
			string cacheName = null;
			// Returns null when no cache was added from that original file name.
			_ancs.TryGetValue(originalFilename.ToLowerInvariant(), out cacheName);
			return cacheName;
		}
	}
}
