/*
 * Serial channel settings: baud rate plus RS485 and Ethernet modes.
 */
namespace DorsaTro.Comms.Serial
{
    public interface ISerialChannel
    {
        SerialBaudRate BaudRate { get; set; }
        bool RS485Mode { get; set; }
        bool EthernetMode { get; set; }
    }

    /// <summary>
    /// Each value is the rate itself, so (int)SerialBaudRate.Baud9K6 is 9600.
    /// </summary>
    public enum SerialBaudRate
    {
        Baud1K2 = 1200,
        Baud2K4 = 2400,
        Baud4K8 = 4800,
        Baud9K6 = 9600,
        Baud14K4 = 14400,
        Baud19K2 = 19200,
        Baud28K8 = 28800,
        Baud38K4 = 38400,
        Baud57K6 = 57600,
        Baud115K2 = 115200
    }
}
