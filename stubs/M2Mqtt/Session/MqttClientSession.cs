// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt.Session): the state of one MQTT session of MqttClient.
using System.Collections.Generic;

namespace uPLibrary.Networking.M2Mqtt.Session
{
    /// <summary>
    /// State kept for one connection (clean session): the packet ids of QoS 2 messages received
    /// and not yet released by the broker, so a resent PUBLISH is not delivered twice.
    /// </summary>
    public class MqttClientSession
    {
        private readonly HashSet<ushort> inboundQos2 = new HashSet<ushort>();

        public MqttClientSession(string clientId)
        {
            ClientId = clientId;
        }

        public string ClientId { get; private set; }

        /// <summary>
        /// Records a received QoS 2 packet id. Returns false if it was already recorded, i.e. the
        /// message was delivered before.
        /// </summary>
        public bool AddInboundQos2(ushort packetId)
        {
            lock (inboundQos2)
            {
                return inboundQos2.Add(packetId);
            }
        }

        /// <summary>
        /// Forgets a packet id once the broker has sent PUBREL for it.
        /// </summary>
        public void RemoveInboundQos2(ushort packetId)
        {
            lock (inboundQos2)
            {
                inboundQos2.Remove(packetId);
            }
        }
    }
}
