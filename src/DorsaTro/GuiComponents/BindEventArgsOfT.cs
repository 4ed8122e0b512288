using System;
using DorsaTro.DesignEngine.NodeNetwork;

namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// Carries the bound node to handlers.
    /// </summary>
    public class BindEventArgs<BindTo> : EventArgs
    {
        public readonly BindTo Node;

        /// <summary>
        /// Initializes a new instance of the <see cref="BindEventArgs&lt;BindTo&gt;"/> class.
        /// </summary>
        /// <param name="node">The node.</param>
        public BindEventArgs(BindTo node)
        {
            this.Node = node;
        }
    }
}
