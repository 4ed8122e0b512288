namespace DorsaTro.ConfigSuite.OEM
{
    /// <summary>
    /// Folders below the project root that hold files supplied with the product.
    /// </summary>
    public static class Folders
    {
        /// <summary>
        /// Update files sent to modules over USB file transfer.
        /// </summary>
        public const string Ext_USBUpdateFiles = "USBUpdateFiles";
    }
}
