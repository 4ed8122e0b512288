/*
 * Event arguments that carry the single ByteArray given to the constructor.
 */
using DorsaTro.Common.Utils;

namespace DorsaTro.Comms
{
    public class ModbusOverUSBDataEventArgs : EventArgs<ByteArray>
    {
        public ModbusOverUSBDataEventArgs(ByteArray Data)
            : base(Data)
        {
        }
    }
}
