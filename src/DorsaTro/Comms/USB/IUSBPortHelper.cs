using System;

using DorsaTro.Common.Utils;

namespace DorsaTro.Comms.USB
{
	/// <summary>
	/// Describes the behaviours required by a USB port management object for master-slave relationships.
	/// </summary>
	public interface IUSBPortHelper
	{
		/// <summary>
		/// Attempts to open or close a USB port.
		/// </summary>
		/// <param name="open">Flag which indicates whether the operation should be opening or closing the port.</param>
		void OpenOrClose(bool open);

		/// <summary>
		/// Shuts down all use of a USB port.
		/// </summary>
		void Shutdown();

		/// <summary>
		/// Writes an array of bytes to the associated USB port.
		/// </summary>
		/// <param name="bytes">The byte array to send by USB.</param>
		/// <param name="retryWrite">Flag indicating that a failed transmit can be retried once immediately.</param>
		/// <returns>True if there were no failures on the transmission.</returns>
		bool Write(ByteArray bytes, bool retryWrite);


		/// <summary>
		/// Event signalling that the port data is ready to be read.
		/// </summary>
		event EventHandler<PortDataRxdEventArgs> DataRxd;
	}
}
