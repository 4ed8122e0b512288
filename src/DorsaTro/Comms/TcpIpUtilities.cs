/*
 * Reports whether at least one non-loopback network interface supports IPv4 and is up. The loop
 * stops at the first such interface, and finding none gives false.
 */
using System.Net.NetworkInformation;

namespace DorsaTro.Comms
{
    public static class TcpIpUtilities
    {
        public static bool LocalMachineHasEthernetControllers()
        {
            bool retVal = false;

            NetworkInterface [] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            foreach(NetworkInterface ni in interfaces)
            {
                if(ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }

                // An interface without IPv4 is skipped even when it is up.
                if(ni.Supports(NetworkInterfaceComponent.IPv4) == false)
                {
                    continue;
                }

                if(ni.OperationalStatus == OperationalStatus.Up)
                {
                    retVal = true;
                    break;
                }
            }

            return retVal;
        }
    }
}
