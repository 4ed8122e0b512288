/*
 * Passes the peer devices to EngineBase, then fills the resource table before the SPN and FMI
 * tables that read it.
 */
namespace DorsaTro
{
    namespace EngineAssemblies
    {
        public partial class J1939 : EngineBase
        {
            protected J1939(byte[] peerDevices)
                : base(peerDevices)
            {
                InitialiseSPNResource();
                InitialiseSPNCodeLookup();
            }
        }
    }
}
