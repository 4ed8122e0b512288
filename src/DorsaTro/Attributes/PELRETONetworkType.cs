namespace DorsaTro.Attributes
{
    /// <summary>
    /// Network type.
    /// </summary>
    public enum PELRETONetworkType
	{
        /// <summary>
        /// No network type.
        /// </summary>
        Unknown,
        /// <summary>
        /// A configuration network.
        /// </summary>
        Configuration,
        /// <summary>
        /// A SCADA network.
        /// </summary>
        Scada,
        /// <summary>
        /// A SCADA suite network.
        /// </summary>
        ScadaSuite,
        /// <summary>
        /// A disabled configuration network.
        /// </summary>
        DisabledConfiguration,
        /// <summary>
        /// A disabled SCADA network.
        /// </summary>
        DisabledScada,
        /// <summary>
        /// A sub-network.
        /// </summary>
        SubNetwork,
        /// <summary>
        /// A sub-network that has been compiled.
        /// </summary>
        CompiledSubnetwork,
        /// <summary>
        /// A firmware network.
        /// </summary>
        Firmware,
	}
}
