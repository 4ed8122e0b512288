using System;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Carries the clicked page to handlers.
    /// </summary>
    public class PageClickEventArgs : EventArgs
    {
        public readonly IPage Page;

        /// <summary>
        /// Initializes a new instance of the <see cref="PageClickEventArgs"/> class.
        /// </summary>
        /// <param name="page">The page.</param>
        public PageClickEventArgs(IPage page)
        {
            this.Page = page;
        }
    }
}
