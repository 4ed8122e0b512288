namespace DorsaTro.Common.Permissions
{
    /// <summary>
    /// Enumeration of startup status values for a license file.
    /// </summary>
    public enum StartupStatus
    {
        /// <summary>
        /// Declaration order gives MissingFile 0, InvalidFile 1, Valid 2.
        /// </summary>
        MissingFile, // no license file found.
        InvalidFile, // license file present, but it didn't contain the right data.
        Valid // license is ok.
    }
}
