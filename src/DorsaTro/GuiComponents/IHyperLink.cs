using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Interface to define an object which configures itself with links
    /// That can be driven
    /// </summary>
    public interface IHyperLink
    {
        /// <summary>
        /// Raised when the user clicks a link, so a listener can move to the linked page.
        /// </summary>
        event EventHandler<PageClickEventArgs> LinkClick;
    }
}
