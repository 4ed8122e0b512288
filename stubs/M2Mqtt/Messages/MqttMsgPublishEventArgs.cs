// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt.Messages): the arguments of MqttClient.MqttMsgPublishReceived.
using System;

namespace uPLibrary.Networking.M2Mqtt.Messages
{
    /// <summary>
    /// A message the broker published on a subscribed topic.
    /// </summary>
    public class MqttMsgPublishEventArgs : EventArgs
    {
        public MqttMsgPublishEventArgs(byte[] message)
        {
            Message = message;
        }

        /// <summary>
        /// The raw payload.
        /// </summary>
        public byte[] Message { get; private set; }
    }
}
