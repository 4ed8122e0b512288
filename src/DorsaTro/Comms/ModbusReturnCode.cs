/*
 * Two-value outcome: Ok (0) or Error (1).
 */
namespace DorsaTro.Comms
{
    public enum ModbusReturnCode
    {
        Ok,

        Error
    }
}
