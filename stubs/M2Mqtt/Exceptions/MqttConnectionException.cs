// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt.Exceptions): thrown when the TCP or TLS connection to the broker cannot be made.
using System;

namespace uPLibrary.Networking.M2Mqtt.Exceptions
{
    /// <summary>
    /// The connection to the broker could not be opened; InnerException holds the socket or TLS error.
    /// </summary>
    public class MqttConnectionException : Exception
    {
        public MqttConnectionException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
