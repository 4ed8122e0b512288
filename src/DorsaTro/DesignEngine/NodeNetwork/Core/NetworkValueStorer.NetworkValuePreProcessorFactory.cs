/*
 * Loads a stored network value by one of two paths, chosen by its PreProcessingMethod.
 * NormalAction hands the XML node or the binary reader to the matching action supplied by the
 * caller. Decrypt reads the XML node's text as Base64, decrypts it with the class's password
 * constant, and passes the plaintext to the binary action as a BinaryReader over an in-memory
 * stream.
 */
using System;
using System.IO;
using System.Xml;

using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public static class NetworkValuePreProcessFactory
	{
		public enum PreProcessMethod
		{
			NormalAction,
			Decrypt
		}

		public const string ConfigEncryptionPassword = "<CONFIG_ENCRYPTION_PASSWORD>";

		public static void LoadNetworkValue(NetworkValueStorer.NetworkValue value, Action<XmlNode> loadXmlAction, Action<BinaryReader> loadBinaryReaderAction)
		{
			// A value outside the two enum members matches no case, and nothing is loaded.
			switch (value.PreProcessingMethod)
			{
				case PreProcessMethod.NormalAction:
				{
					// Normal load value, based on xml/binary.
					normal(value, loadXmlAction, loadBinaryReaderAction);
					break;
				}
				case PreProcessMethod.Decrypt:
				{
					decrypt(value, loadBinaryReaderAction);
					break;
				}
			}
		}

		private static void normal(NetworkValueStorer.NetworkValue value, Action<XmlNode> loadXmlAction, Action<BinaryReader> loadBinaryReaderAction)
		{
			if (value.IsXml)
			{
				loadXmlAction(value.XmlValues);
			}
			else
			{
				loadBinaryReaderAction(value.BinaryValues);
			}
		}

		private static void decrypt(NetworkValueStorer.NetworkValue value, Action<BinaryReader> loadBinaryReaderAction)
		{
			// The ciphertext is read from the node's text, so a value stored as binary and marked
			// for decryption is rejected.
			if (!value.IsXml)
			{
				throw new DSEException("ERROR - Cannot decrypt NetworkValue, Invalid Setup!");
			}
			
			loadBinaryReaderAction(Decrypt(value.XmlValues));
		}

		public static BinaryReader Decrypt(XmlNode node)
		{
			byte[] encryptedData = Convert.FromBase64String(node.InnerText);
			byte[] decryptedData = Encryption.Decrypt(encryptedData, ConfigEncryptionPassword, false);

			BinaryReader returnStream = 
                new BinaryReader(new MemoryStream(decryptedData));
			return returnStream;
		}
    }
}
