/*
 * Computes and checks a checksum for saved network files in binary and XML form, and declares the
 * attribute that marks nodes for early loading. Each save method appends the checksum after the
 * content. Each load method recomputes it and returns an empty string on a match, or a formatted
 * mismatch message otherwise. The XML pair share the recursive CalculateCRC walk, which hashes the
 * whole document up to the CRC element, so that element's own text never feeds into its value.
 */
using System;
using DorsaTro.Common.Utils;
using ProtoBuf;
using System.IO;
using DorsaTro.Exceptions;
using System.Xml;
using System.Collections.Generic;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
    public static class CRCUtils
    {
        /// <summary>
        /// When set, both load methods log a mismatch as a warning and still return an empty
        /// string, so the file is treated as valid.
        /// </summary>
        public static bool IgnoreInvalidCRCForTesting = false;

        public static void SaveToBinary(BinaryWriter bw)
        {
            // The checksum goes straight after whatever the writer has already produced;
            // BinaryWriter stores the ushort low byte first, the order LoadFromBinary reassembles.
            ushort crc = CRCMaker.CalculateCRC(bw.BaseStream);
            bw.Write(crc);
        }

        public static void SaveToXML(XmlNode node)
        {
            CRCMaker checkCrc = new CRCMaker();
            // The CRC element is appended empty before hashing so the document walk finds it and
            // stops there; its text is filled in only afterwards.
            XmlElement crcNode = XMLUtils.AppendElementWithValue(node, "CRC", string.Empty);
            CalculateCRC(checkCrc, node.OwnerDocument.SelectSingleNode("/"), crcNode);
            int crc = checkCrc.CRC;

            crcNode.InnerText = crc.ToString();
        }

        public static string LoadFromBinary(BinaryReader br)
        {
            ushort crc = CRCMaker.CalculateCRC(br.BaseStream);
            // Reads the stored value low byte then high byte, matching BinaryWriter's
            // little-endian ushort; for example bytes 0x34 then 0x12 give 0x1234.
            ushort fileCrc = (ushort)br.ReadByte();
            fileCrc |= (ushort)(br.ReadByte() << 8);

            string crcResult = string.Empty;

            // A non-empty return signals a mismatch; an empty string means the checksum matched or
            // the mismatch was let through by IgnoreInvalidCRCForTesting.
            if (crc != fileCrc)
            {
                string crcFailedString = string.Format(
                    Network_CoreNetwork_Resources.FileSavedCRC0x0_CalculatedWas0x0,
                    fileCrc, crc);
                if (IgnoreInvalidCRCForTesting)
                {
                    Logger.Instance.Log(Logger.Level.Warning, crcFailedString + " proceeding with invalid file");
                }
                else
                {
                    crcResult = crcFailedString;
                }
            }
            return crcResult;
        }

        public static string LoadFromXML(XmlNode node)
        {
            string crcResult = string.Empty;

            CRCMaker checkCrc = new CRCMaker();
            // This must be the element SaveToXML appended, because it is excluded from the hash
            // here exactly as it was on save.
            XmlNode crcNode = XMLUtils.SubElement(node, "CRC");
            CalculateCRC(checkCrc, node.OwnerDocument.SelectSingleNode("/"), crcNode);
            int crc = checkCrc.CRC;
            // ushort.Parse throws if the stored text is not a number in 0..65535.
            ushort fileCrc = ushort.Parse(XMLUtils.SubElementValue(node, "CRC"));

            if (crc != fileCrc)
            {
                string crcFailedString = string.Format(
                    Network_CoreNetwork_Resources.FileSavedXMLCRC0x0_CalculatedWas0x0,
                    fileCrc, crc);
                if (IgnoreInvalidCRCForTesting)
                {
                    Logger.Instance.Log(Logger.Level.Warning, crcFailedString + " proceeding with invalid file");
                }
                else
                {
                    crcResult = crcFailedString;
                }
            }

            return crcResult;
        }

        /// <summary>
        /// Recursive funcation to go through all xml nodes and join them to create CRC (ignoring CRC node).
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="node"></param>
        /// <param name="ignore"></param>
        /// <returns>True if ignore node found</returns>
        private static bool CalculateCRC(CRCMaker crc, XmlNode node, XmlNode ignore)
        {
            // Reaching the ignore node stops the walk: true propagates up through each ancestor's
            // break, so nodes after the CRC element in document order are not hashed, and the
            // ignored node's value, attributes and children are skipped.
            bool ignoreNow = node == ignore;

            if (!ignoreNow)
            {
                crc.ProcessString(node.Value);

                // do this to attributes in alphabetical order
                SortedDictionary<string, string> sortedAttributes = new SortedDictionary<string, string>();
                // Attributes are hashed in name order, so reordering them in the file does not
                // change the checksum.
                if (node.Attributes != null)
                {
                    foreach (XmlAttribute att in node.Attributes)
                    {
                        sortedAttributes[att.Name] = att.Value;
                    }

                    foreach (KeyValuePair<string, string> kvp in sortedAttributes)
                    {
                        crc.ProcessString(kvp.Key);
                        crc.ProcessString(kvp.Value);
                    }
                }

                foreach (XmlNode childNode in node.ChildNodes)
                {
                    if (CalculateCRC(crc, childNode, ignore))
                    {
                        ignoreNow = true;
                        break;
                    }
                }
            }
            return ignoreNow;
        }
    }

    /// <summary>
    /// Attribute to cause a node to load before others, because their is no dependency between itself and a certian class tree
    /// </summary>

    [AttributeUsage(AttributeTargets.Class)]
    public class PreLoadNodeAttribute : Attribute
    {
        bool _loadAfterGUI = false;
        bool _loadOnlyOne = false;
        string _loadBeforeSpecificType = string.Empty;

        /// <summary>
        /// The first flag becomes LoadAfterGUI and the second LoadOnlyOne; LoadBeforeAnyOfType
        /// stays empty.
        /// </summary>
        public PreLoadNodeAttribute(bool s, bool b)
        {
            _loadAfterGUI = s;
            _loadOnlyOne = b;
        }

        public PreLoadNodeAttribute(bool s)
        {
            _loadAfterGUI = s;
            _loadOnlyOne = false;
        }

        /// <summary>
        /// Sets only LoadBeforeAnyOfType; both flags stay false.
        /// </summary>
        public PreLoadNodeAttribute(string s)
        {
            _loadBeforeSpecificType = string.Empty;
            _loadAfterGUI = false;
            _loadOnlyOne = false;
            _loadBeforeSpecificType = s;
        }

        public string LoadBeforeAnyOfType
        {
            get { return _loadBeforeSpecificType; }
        }

        public bool LoadOnlyOne
        {
            get { return _loadOnlyOne; }
        }

        public bool LoadAfterGUI
        {
            get { return _loadAfterGUI; }
        }
    }
}
