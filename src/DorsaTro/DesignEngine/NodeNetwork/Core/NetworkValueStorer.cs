/*
 * Keeps one static dictionary of network values keyed by fully qualified name, filled from XML or
 * from binary streams whose layout NetworkDependencyHandler.Dependencies supplies. LoadFromXml
 * resets the dictionary, resolves each registered XML path to a node, then tops up from every
 * default-config binary blob. LoadFromBinary resets only on a first call at position 0 and slices
 * the stream into fixed-length values. In both paths the first value stored under a name is kept,
 * so earlier sources win over later ones. Each load returns a CRC string or empty, and LookupValue
 * reads the results.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Xml;
using System.IO;
using System.Text.RegularExpressions;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;

using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
	public static class NetworkValueStorer
    {
		/// <summary>
		/// Set on every binary load, including the default-config loads LoadFromXml makes with
		/// false, so it reflects the most recent call.
		/// </summary>
		private static bool m_IsDefaultConfig = false;
		public static bool IsDefaultConfig
		{
			get { return m_IsDefaultConfig; }
		}

		/// <summary>
		/// Walks the path one segment per call and returns the child at position once the path is
		/// used up, or null when a segment has no matching child.
		/// </summary>
		static XmlNode ForceHandleSiblingsWithUnspecifiedPosition(XmlNode node, string path, int position)
		{
			if (path == string.Empty)
				return node.ChildNodes[position];
			
			// The segment name is the text between the first and second '/'; nextPath is the path
			// with the first occurrence of that name plus "*0*0" removed, and stays empty if that
			// text is absent.
			string name = path.Split('/')[1];
			string nextPath = string.Empty;

			//cut off search path correctly...
			if (path.Contains('/'))
			{
				string end = string.Format("{0}*0*0", name);
				int index = path.IndexOf(end);

				if (index >= 0)
				{
					nextPath = path.Remove(index, end.Length);
				}
			}

			// For either of these two segment names the current node is kept and only the path
			// advances.
			if (name == StringDecoder.Decode("DjNqOApWA2lLCXMCcQ==", 1792468720)
				|| name == StringDecoder.Decode("DjNqOApWA2lLCXMCcRhu", -189442381))
			{
				//skip all the unspecified positions
				return ForceHandleSiblingsWithUnspecifiedPosition(node, nextPath, position);
			}

			// Only the first child with a matching name is followed; later siblings with the same
			// name are never examined.
			foreach (XmlNode child in node.ChildNodes)
			{
				if (child.Name == name)
					return ForceHandleSiblingsWithUnspecifiedPosition(child, nextPath, position);
			}
			
			return null;
		}

		public static string LoadFromXml(XmlNode root)
        {
            // Replacing the dictionary discards everything from any earlier XML or binary load.
            NetworkValueStorer.networkValues = new Dictionary<string, NetworkValueStorer.NetworkValue>();
            List<string> crcKeys = new List<string>();

            foreach (string fq in NetworkDependencyHandler.Dependencies.XmlPaths.Keys)
            {
                XMLPath entry = NetworkDependencyHandler.Dependencies.XmlPaths[fq];

                XmlNode node = ForceHandleSiblingsWithUnspecifiedPosition(root, entry.Path, entry.Position);
                
                // A name already present keeps its value; XML values are added before the
                // default-config blobs below, so they win over defaults.
                if (node != null && !NetworkValueStorer.networkValues.ContainsKey(fq))
                    NetworkValueStorer.networkValues.Add(fq, new NetworkValueStorer.NetworkValue(node, entry.PreProcessMethod));
                    
				// CRC keys are collected even when no XML node was found; the loop below skips
				// those.
				if (NetworkValueStorer.IsCRCKey(fq))
                    crcKeys.Add(fq);
            }

            {
                //load the default config as well
				for (int position = 0; position < NetworkDependencyHandler.Dependencies.DefaultConfigValues.Count; position++)
                {
                    // isFirst false keeps the values just read from XML, and each blob uses the
                    // binary layout for the same position index.
                    NetworkValueStorer.LoadFromBinary(new BinaryReader(new MemoryStream(NetworkDependencyHandler.Dependencies.DefaultConfigValues[position])), position, false, false);
                }
            }

            string crc = string.Empty;

            // Every CRC key found with an XML value overwrites crc, so only the last such one in
            // crcKeys decides the result.
            foreach (string key in crcKeys)
            {
                if (NetworkValueStorer.networkValues.ContainsKey(key) && NetworkValueStorer.networkValues[key].IsXml)
                {
                    // The CRC is read from the parent of the stored node, not from the node
                    // itself.
                    crc = CRCUtils.LoadFromXML(NetworkValueStorer.networkValues[key].XmlValues.ParentNode);
                }
            }

            return crc;
        }

        public static void LoadFromStoredNetworkValue(NetworkValueStorer.NetworkValue networkValue, Action<XmlNode> xmlPreProcessor, Action<BinaryReader> binaryPreProcessor)
        {
            NetworkValuePreProcessFactory.LoadNetworkValue(networkValue, xmlPreProcessor, binaryPreProcessor);
        }

        /// <summary>
        /// A call with position 0 starts a fresh dictionary; other positions merge into it.
        /// </summary>
        public static string LoadFromBinary(BinaryReader reader, int position, bool isDefaultConfig)
        {
            return LoadFromBinary(reader, position, true, isDefaultConfig);
        }

        public static string LoadFromBinary(BinaryReader reader, int position)
        {
            return LoadFromBinary(reader, position, true, false);
        }

        /// <summary>
        /// Reads values in the order the layout for this position lists them and returns the CRC,
        /// re-read from the stream when a CRC key was among them.
        /// </summary>
        private static string LoadFromBinary(BinaryReader reader, int position, bool isFirst, bool isDefaultConfig)
        {

            //if default config is defined by user then use it
            //otherwise if we have already overwrite it by default pattern configuration,
            //we shoulf further read from the previous defined patterns
            m_IsDefaultConfig = isDefaultConfig;

            // Only a first call at position 0 resets; later positions, and the default-config
            // loads, add to what is already stored.
            if (position == 0 && isFirst)
            {
                NetworkValueStorer.networkValues = new Dictionary<string, NetworkValueStorer.NetworkValue>();
            }            

            string processCRC = string.Empty;
            long crcPosition = 0;


            List<BinaryLength> binLengths = NetworkDependencyHandler.Dependencies.BinaryLengths[position];
            
            foreach (BinaryLength bl in binLengths)
            {
                // Zero-length entries are skipped without reading and without rolling back.
                if (bl.Length == 0)
                    continue;

                // Stopping at end of stream leaves the remaining names unset rather than failing.
                if (reader.BaseStream.Position == reader.BaseStream.Length)
                    break;
                
                // If several CRC keys are read, the last one decides where the CRC is re-read
                // from.
                if (NetworkValueStorer.IsCRCKey(bl.FullyQualfiedName))
                {
                    processCRC = bl.FullyQualfiedName;
                    crcPosition = reader.BaseStream.Position;
                }

                // ReadBytes can return fewer bytes than Length when the stream ends inside a
                // value.
                byte[] temp = reader.ReadBytes(bl.Length);
                if (!NetworkValueStorer.networkValues.ContainsKey(bl.FullyQualfiedName))
                {
                    NetworkValueStorer.networkValues.Add(bl.FullyQualfiedName, new NetworkValueStorer.NetworkValue(temp, NetworkValuePreProcessFactory.PreProcessMethod.NormalAction));
                }

                // Moving back lets the next entry overlap this one: Length 8 with RollbackBytes 4
                // advances the stream by only 4.
                if (bl.RollbackBytes != 0)
                    reader.BaseStream.Position -= bl.RollbackBytes;
            }

            {
                string crc = string.Empty;

                if (processCRC != string.Empty)
                {
                    // The CRC is read only for non-default configs and only when the stored value
                    // is binary; a name already holding an XML value yields empty.
                    if (!isDefaultConfig && !networkValues[processCRC].IsXml)
                    {
                        reader.BaseStream.Position = crcPosition;
                        crc = CRCUtils.LoadFromBinary(reader);
                    }
                }

                return crc;
            }
        }

        private static Dictionary<string, NetworkValueStorer.NetworkValue> networkValues = new Dictionary<string, NetworkValueStorer.NetworkValue>();
        /// <summary>
        /// Stores one value either as raw bytes or as an XML node, together with its preprocessing
        /// method; reading the other form throws DSEException.
        /// </summary>
        public class NetworkValue
        {
            private byte[] binVal;
            private XmlNode xmlVal;
            private NetworkValuePreProcessFactory.PreProcessMethod method;
			private bool isFromXml;

            public NetworkValue(byte[] binaryVal, NetworkValuePreProcessFactory.PreProcessMethod preProcessingMethod)
            {
                this.method = preProcessingMethod;
                this.binVal = binaryVal;
            }

            public NetworkValue(XmlNode xmlVal, NetworkValuePreProcessFactory.PreProcessMethod preProcessingMethod)
            {
                this.method = preProcessingMethod;
                this.xmlVal = xmlVal;
				this.isFromXml = true;
            }

            public NetworkValuePreProcessFactory.PreProcessMethod PreProcessingMethod
            {
                get { return this.method; }
            }

			public bool IsXml
			{
				get { return this.isFromXml; }
			}

            public BinaryReader BinaryValues
            {
                get 
                {
                    if (this.isFromXml)
                        throw new DSEException(StringDecoder.Decode("HE4mNB9LM24oJDZEEg==", -2107893005));

                    // Each read wraps the stored array in a new reader starting at offset 0, so
                    // the value can be read more than once.
                    return new BinaryReader(new MemoryStream(this.binVal)); 
                }
            }

            public XmlNode XmlValues
            {
                get 
                {

                    if (!this.isFromXml)
                        throw new DSEException(StringDecoder.Decode("HE4mNB9LM24oJDZEEl0+aCUrPihgLSEv", -1364382493));

                    return this.xmlVal; 
                }
            }
        }

        /// <summary>
        /// True for one fixed key or any key the pattern matches; the Regex is built anew on each
        /// call.
        /// </summary>
        public static bool IsCRCKey(string key)
        {
            if (key == StringDecoder.Decode("FTINChAnIgo=", 623477068))
                return true;

			Regex rx = new Regex(StringDecoder.Decode("G1wCEAo1ADpbEwkkCGU=", 345536204));
            if (rx.IsMatch(key) == true)
                return true;

            return false;
        }

        /// <summary>
        /// Gives false and a null netVal for names that the loads so far have not stored.
        /// </summary>
        public static bool LookupValue(string name, out NetworkValueStorer.NetworkValue netVal)
        {
            netVal = null;

            if (networkValues.ContainsKey(name))
            {
                netVal = networkValues[name];
                return true;
            }

            return false;
        }
    }
}
