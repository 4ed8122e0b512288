using System;

namespace DorsaTro.Comms.Modem
{
    /// <summary>
    /// A modem line used as a physical port: the number to dial, whether a call is up, and whether
    /// incoming calls are answered.
    /// </summary>
    public interface ModemDevice : IPhysicalPort, IDisposable
    {
        string PhoneNumber { get; set; }

        /// <summary>
        /// Setting true dials PhoneNumber, setting false hangs up.
        /// </summary>
        bool Connected { get; set; }

        bool AutoAnswer { get; set; }
    }
}
