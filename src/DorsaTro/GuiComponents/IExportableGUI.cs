using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Xml.Linq;
using DorsaTro.CommonGui;
using DorsaTro.DesignEngine;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.Units;

namespace DorsaTro.GuiComponents
{
	/// <summary>
	/// Interface to define entities which can both save and load configuration.
	/// </summary>
	public interface IExportableGUI
	{
        /// <summary>
        /// When an exportable GUI has been given definitive paramters by the user,
        /// this can be locked by the developer. This will prevent the exportable being
        /// replaced by another version (For example by upgrading "standard tabs" to
        /// "advanced tabs").
        /// </summary>
        bool ExportLocked { get; }

	/// <summary>
		/// Exports the configuraiton to xml
		/// </summary>
		/// <param name="node">Node to which state is exported</param>
		void Export(XElement node);
		/// <summary>
		/// Imports required configuraiton from Xml
		/// </summary>
		/// <param name="node">Node from which state is imported</param>
		void Import(XElement node);
	}
}
