/*
 * Describes a comms channel whose friendly, display and short names all return the same resource
 * string, and whose comms type is always reported as MxxxDongle; it keeps no state.
 */
using System.IO.Ports;

namespace DorsaTro.Comms.Channels
{
	public class CommsECOMCAN : ICommsChannel
	{
		public CommsECOMCAN()
		{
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
            get { return Communications_Comms2_Resources.ECOMAdaptor; }
        }

        public CommsSettings.CommsType CommsType
        {
            get { return CommsSettings.CommsType.MxxxDongle; }
        }
        #endregion
    }
}
