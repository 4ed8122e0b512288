namespace DorsaTro.Comms
{
    /// <summary>
    /// A physical port reached through an MQTT broker: the broker's address and login, and the
    /// topics data is received on and sent to.
    /// </summary>
    public interface IMqttPort : IPhysicalPort
    {
        string Host { get; set; }

        int Port { get; set; }

        string RecvTopic { get; set; }

        string SendTopic { get; set; }

        string Username { get; set; }

        string Password { get; set; }

        bool IsSSL { get; set; }
    }
}
