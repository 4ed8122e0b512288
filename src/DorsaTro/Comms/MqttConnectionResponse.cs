/*
 * Holds MQTT connect outcomes: byte codes 0–5 matching MQTT 3.1.1 CONNACK return codes, plus a
 * coarse error level.
 */
namespace DorsaTro.Comms
{
	public enum MqttConnectionResponse : byte
	{
		Accepted = (byte)0,
		RefusedProtVer = (byte)1,
		RefusedIdentReject = (byte)2,
		RefusedServerUnavailable = (byte)3,
		RefusedUserNamePassword = (byte)4,
		RefusedNotAuthorised = (byte)5,
		/// <summary>
		/// 255 lies outside codes 0–5, so it cannot clash.
		/// </summary>
		None = 255,
	}


	public enum MqttConnectionErrorLevel : int
	{
		None,
		BrokerConnectFail,
		ResponseError,
		Unknown
	}
}
