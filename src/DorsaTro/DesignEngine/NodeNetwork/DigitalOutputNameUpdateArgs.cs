/*
 * Event data for DigitalOutputNamer.Updated: the output ID and the page whose name should be
 * looked up again.
 */
namespace DorsaTro.DesignEngine.NodeNetwork
{
    using System;

    public class DigitalOutputNameUpdateArgs : EventArgs
    {
        public readonly int OutputID;
        public readonly byte Page;

        public DigitalOutputNameUpdateArgs(int outputID, byte page)
        {
            this.OutputID = outputID;
            this.Page = page;
        }
    }
}
