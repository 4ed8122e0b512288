/*
 * Persistence contract for a config element in XML, binary and config dictionary form, with
 * compact-mode switches and a NeverCompact flag. LoadFromXML and LoadFromBinary return a string,
 * and LoadFromDictionary returns a bool.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;

using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using LayoutManager.PageStructure.ConfigFile;

namespace DorsaTro.GuiComponents
{
    public interface IConfigPersist
    {
        bool RequiresSaveToXML { get;  }
        void SaveToXML(XmlNode parent, bool compact_mode);
        /// <summary>
        /// This overload takes a ref dictionary of XMLPath values keyed by string, which the caller
        /// can share across saves.
        /// </summary>
        void SaveToXML(XmlNode parent, bool compact_mode, ref Dictionary<string, XMLPath> file_path_cache);
        string LoadFromXML(XmlNode parent, bool compact_mode );
        void SaveToBinary(BinaryWriter writer);
        void SaveToBinary(BinaryWriter writer, ref List<BinaryLength> length_cache);
        string LoadFromBinary(BinaryReader reader);


        void SaveToDictionary(ConfigDictionary dict, string page_handle, bool compact_mode);
        bool LoadFromDictionary(ConfigDictionary dict, string page_handle, bool compact_mode, List<string> used_keys);
        bool NeverCompact { get; }
    }

}
