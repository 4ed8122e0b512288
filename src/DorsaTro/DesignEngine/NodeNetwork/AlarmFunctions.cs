/*
 * Asks DataType<Enumeration>.FindDynamicInstance for the network's instance named "Alarm
 * Configurations", passing NameType.AliasOnly, and returns whatever that lookup gives back
 * unchanged.
 */
using System.Windows.Forms;

using Infragistics.Win;

using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.Units;
using DorsaTro.Exceptions;
using DorsaTro.Common.Utils;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork
{
    public static class AlarmFunctions
    {
        public static Enumeration NetworkInstance(Network network)
        {
            return DataType<Enumeration>.FindDynamicInstance(network, @"Alarm Configurations", DataTypes.NameType.AliasOnly);
        }
    }
}
