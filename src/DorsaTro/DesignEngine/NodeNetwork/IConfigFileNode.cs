/*
 * Bindable node that saves its value to XML, binary and binary dictionary form and loads it back;
 * the load methods return a string, and BinaryLength reports an int length.
 */
using System.IO;
using System.Xml;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.DataValues;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    public interface IConfigFileNode : IBindableNode, INetworkValueNode
    {
        bool SaveToXML(XmlNode parent);
        bool AllowMissingOnLoad { get; }
        string LoadFromXML(XmlNode parent);
        void SaveToBinary(BinaryWriter writer);
        string LoadFromBinary(BinaryReader reader);

        void SaveToBinaryDictionary(BinaryWriter writer);
        string LoadFromBinaryDictionary(BinaryReader reader);

        IDataValue LoadValueFromBinary(BinaryReader reader);

        int BinaryLength();
    }
}
