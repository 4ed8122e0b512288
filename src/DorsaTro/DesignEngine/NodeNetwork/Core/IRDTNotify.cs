/*
 * Raises NodeChanged so listeners can react when a node changes.
 */
using System;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public interface IRDTNotify
    {
        event EventHandler<EventArgs> NodeChanged;
    }
}
