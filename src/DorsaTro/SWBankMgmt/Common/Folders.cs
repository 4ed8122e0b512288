namespace DorsaTro.SWBankMgmt.Common
{
    /// <summary>
    /// Folders below the project root used by the software bank.
    /// </summary>
    public static class Folders
    {
        /// <summary>
        /// Files that go with the control software, such as its help.
        /// </summary>
        public const string Ext_ControlHelpFilePath = "ControlHelp";
    }
}
