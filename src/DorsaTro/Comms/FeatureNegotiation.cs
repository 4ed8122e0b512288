using System;

namespace DorsaTro.Comms
{
    /// <summary>
    /// Tells whether the remote comms server supports a feature, from the comms version it reports.
    /// </summary>
    public static class FeatureNegotiation
    {
        /// <summary>
        /// ReadPin came with server comms version 4.0. Features with no known first version, and an
        /// unknown server version, count as not supported.
        /// </summary>
        public static bool IsFeatureSupported(Feature feature, Version serverCommsVersion)
        {
            Version firstVersion = null;

            switch (feature)
            {
                case Feature.ReadPin:
                    firstVersion = new Version(4, 0);
                    break;
            }

            return (firstVersion != null) && (serverCommsVersion != null) && (serverCommsVersion >= firstVersion);
        }
    }
}
