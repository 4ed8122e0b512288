// Stand-in for the M2Mqtt library (uPLibrary.Networking.M2Mqtt): the TLS version enum given to the MqttClient constructor.
namespace uPLibrary.Networking.M2Mqtt
{
    /// <summary>
    /// TLS version used when the client is created with secure set.
    /// </summary>
    public enum MqttSslProtocols
    {
        TLSv1_2
    }
}
