namespace DorsaTro.Comms.Socket_Comms
{
	public static class Messages
	{
		///<summary>Which packets use whichever local port or destination port</summary>
		internal const int RouterPrefix = 12399;

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over Ethernet.
		/// </summary>
		internal const byte Ethernet4UCode = (byte)'A';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETODevice in response to
		/// a connection event made with MODBUS TCP over Ethernet.
		/// </summary>
		internal const byte Ethernet4LCode = (byte)'a';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over GPRS.
		/// </summary>
		internal const byte GprsCode = (byte)'G';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over 3G.
		/// </summary>
		internal const byte ThreeGCode = (byte)'D';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over RS232.
		/// </summary>
		internal const byte RS232Code = (byte)'R';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over Ethernet.
		/// </summary>
		internal const byte EthernetE = (byte)'E';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over WiFi.
		/// </summary>
		internal const byte WiFiCode = (byte)'B';

		/// <summary>
		/// The initial character which identifies the Socket_Comm packet
		/// header as containing a password.
		/// </summary>
		internal const byte PassPrefix = (byte)'P';

		/// <summary>
		/// The prefix for a packet of data sent to a PELRETO device in response to
		/// a connection event made with MODBUS TCP over any type of network.
		/// </summary>
		public const byte widgetComms = (byte)'X';


		/// <summary>
		/// Prefix byte used to identify an MQTT response packet.
		/// </summary>
		internal const byte ResponseCode = (byte)'J';

		/// <summary>
		/// Prefix byte used to identify an MQTT response packet - lower case
		/// variant.
		/// </summary>
		internal const byte ResponseCodeL = (byte)'j';

		/// <summary>
		/// The mqtt password prefix.
		/// </summary>
		internal const byte PasswordCode = (byte)'P';

		/// <summary>
		/// The mqtt username prefix.
		/// </summary>
		internal const byte UsernameCode = (byte)'M';

		/// <summary>
		/// The mqtt port prefix.
		/// </summary>
		internal const byte PortCode = (byte)'P';

		/// <summary>
		/// The mqtt security prefix.
		/// </summary>
		internal const byte SecurityCode = (byte)'S';
	}
}
