using System.Windows.Forms;

using Infragistics.Win;
using Infragistics.Win.UltraWinDataSource;

using DorsaTro.Common.Enumerations;
using DorsaTro.Common.Settings;
using DorsaTro.Common.Settings.StaticSettings;
using DorsaTro.Dataview;
using DorsaTro.DataView;
using DorsaTro.DesignEngine.Settings;
using DorsaTro.DesignEngine.Attributes;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.ExcelWizard;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Events;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Exceptions;
using DorsaTro.DesignEngine.NodeNetwork.AlarmConfiguration;
using DorsaTro.DesignEngine.NodeNetwork.Nodes;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Infragistics;
using DorsaTro.Infragistics.Controls;
using DorsaTro.Exceptions;
using DorsaTro.Infragistics.Designer;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.DesignEngine.Definitions;
using DorsaTro.Crc16;
using DorsaTro.NodeNetwork.Util.Logging;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    /// <summary>
    /// Helpers for looking up alarm data on a network.
    /// </summary>
    public static class AlarmFunctions
    {
        /// <summary>
        /// Finds the dynamic enumeration registered on the network under the alias "Alarm
        /// Configurations"; only the alias is matched, not the name.
        /// </summary>
        public static Enumeration NetworkInstance(Network network)
        {
            return DataType<Enumeration>.FindDynamicInstance(network, @"Alarm Configurations", DataTypes.NameType.AliasOnly);
        }
    }
}
