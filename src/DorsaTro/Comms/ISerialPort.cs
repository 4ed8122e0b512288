/*
 * Disposable physical port that also exposes baud rate, RS485 mode and a read-only link type.
 */
using DorsaTro.Comms.Serial;
using DorsaTro.Comms.USB;
using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Interface hiding what's below
    /// </summary>
    public interface ISerialPort: IPhysicalPort, IDisposable
    {
        SerialBaudRate BaudRate { get; set; }
        bool RS485Mode { get; set; }
        CommsSettings.CommsType CommsType { get; }
    }
}
