using System;

namespace DorsaTro.CommonGui.Dialogs
{
    /// <summary>
    /// Buttons for use in edit dialogs
    /// </summary>
    [Flags]
    public enum EditButton
    {
        /// <summary>
        /// Flags, so buttons can be combined; for example, Add | Remove gives 5.
        /// </summary>
        None = 0,
        Add  = 1,
        Edit = 2,
        Remove = 4
    }
}
