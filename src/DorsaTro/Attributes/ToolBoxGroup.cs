namespace DorsaTro.Attributes
{
    /// <summary>
    /// Node categorized for toolbox.
    /// </summary>
    public enum ToolBoxGroup
    {
        /// <summary>
        /// Actions.
        /// </summary>
        Action,
        /// <summary>
        /// Fudgers.
        /// </summary>
        Fudgers,
        /// <summary>
        /// Inputs.
        /// </summary>
        Inputs,
        /// <summary>
        /// Labellers.
        /// </summary>
        Labellers,
        /// <summary>
        /// Logical.
        /// </summary>
        Logical,
        /// <summary>
        /// Maker.
        /// </summary>
        Maker,
        /// <summary>
        /// Other
        /// </summary>
        Other,
        /// <summary>
        /// Outputs.
        /// </summary>
        Outputs,
        /// <summary>
        /// Proxies.
        /// </summary>
        Proxy,
        /// <summary>
        /// Sub-networks.
        /// </summary>
        ScadaSubNetworks
    }
}
