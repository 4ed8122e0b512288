using System.IO;
using System.Xml;
using DorsaTro.Common.IO;

namespace DorsaTro.Common.Utils
{
	public static class XMLEncryption
	{
		public static byte[] EncryptXML(XmlDocument doc)
		{
			MemoryStream ms = new MemoryStream();

			doc.Save(ms);
			
			return DorsaTro.Common.IO.Encryption.Encrypt(ms.ToArray(), Encryption.EncryptionKey, true);
		}

		public static XmlDocument DecryptXML(byte[] xml)
		{
			MemoryStream ms = new MemoryStream(DorsaTro.Common.IO.Encryption.Decrypt(xml, Encryption.EncryptionKey, true));
			
			XmlDocument doc = new XmlDocument();
			// With no resolver, external entities and DTDs referred to by the decrypted text are
			// not fetched.
			doc.XmlResolver = null;
			doc.Load(ms);

			return doc;
		}
	}
}
