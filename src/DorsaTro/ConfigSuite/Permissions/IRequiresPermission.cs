namespace DorsaTro.ConfigSuite.Permissions

{
    /// <summary>
    /// Interface to define composite command-based permissions.
    /// </summary>
    public interface IRequiresPermission
    {
        /// <summary>
        /// Check if we have the permission for this item.
        /// </summary>
        bool HasPermission();

        /// <summary>
        /// Description of the command or commands.
        /// </summary>
        string Description
        {
            // Text shown to describe what the permission covers.
            get;
        }

        /// <summary>
        /// True iff the permission is not disabled.
        /// </summary>
        bool IsPermissionRequired
        {
            // When false the permission is disabled and HasPermission should not gate the command.
            get;
        }
    }
}
