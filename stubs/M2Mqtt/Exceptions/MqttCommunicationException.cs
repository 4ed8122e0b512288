// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt.Exceptions): thrown when talking to the broker fails on an open connection.
using System;

namespace uPLibrary.Networking.M2Mqtt.Exceptions
{
    /// <summary>
    /// Sending to or reading from the broker failed, or the client is not connected.
    /// </summary>
    public class MqttCommunicationException : Exception
    {
        public MqttCommunicationException(string message)
            : base(message)
        {
        }

        public MqttCommunicationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
