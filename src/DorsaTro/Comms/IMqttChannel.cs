/*
 * Declares an MQTT channel: broker host, receive and send topics, credentials, SSL flag and port,
 * plus Connect and Disconnect returning strings.
 */
namespace DorsaTro.Comms
{
    public interface IMqttChannel : ICommsChannel, ICommsEvents
    {
        ulong ChannelId { get; }
        string MqttHost { get; set; }
        string MqttRecvTopic { get; set; }
        string MqttSendTopic { get; set; }
        string MqttUsername { get; set; }
        string MqttPassword { get; set; }
        bool MqttIsSSL { get; set; }
        int MqttPort { get; set; }



        string Connect();
        string Disconnect();
    }
}
