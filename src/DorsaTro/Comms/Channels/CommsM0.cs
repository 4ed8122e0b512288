namespace DorsaTro.Comms.Channels
{
	/// <summary>
	/// Names the serial port on which a module's M0 bootloader is reached. It carries no
	/// traffic itself: the firmware update device opens the port by ShortName.
	/// </summary>
	public class CommsM0 : ICommsChannel
	{
		private readonly string portName;

		public CommsM0(string portName)
		{
			this.portName = portName;
		}

        #region ICommsChannel Members

        public string FriendlyName
        {
            get { return ShortName; }
        }

        public string DisplayName
        {
            get { return ShortName; }
        }

        public string ShortName
        {
            get { return portName; }
        }

        public CommsSettings.CommsType CommsType
        {
            get { return CommsSettings.CommsType.Standard; }
        }
        #endregion
    }
}
