using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using System;
using DorsaTro.DesignEngine.NodeNetwork.Core;


namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
	/// <summary>
	/// Provides required details about a proposed file transfer.
	/// 
	/// written for VDM3-991
	/// </summary>
	public class TransferDecisionEventArgs : EventArgs
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of <see cref="TransferDecisionEventArgs"/> allowing a transfer request
		/// (via 'targeted info')
		/// to be forwarded through this eventArgs for validation
		/// </summary>
		/// <param name="transferController">IFileTransferBase derived class 
		/// to forward through this event args for validation</param>
		/// <param name="fileController">the file associated with the transfer</param>
		/// <param name="transferDescription">additional description for the transfer to be 'decided'</param>
		/// <param name="transferFailureDescription">error message to display if the transfer fails</param>
		public TransferDecisionEventArgs( IAncillaryFileTransferBase transferController, FileBase fileController, string transferDescription, string transferFailureDescription )
		{
			// TransferController can be reassigned later; the other fields are readonly once the
			// object is built.
			TransferController = transferController;
			FileController = fileController;

			TransferDescription = transferDescription;
			TransferFailureDescription = transferFailureDescription;
		}

		#endregion Constructors

		#region Fields

		/// <summary>
		/// IFileTransferBase type controller of the requesting file transfer.
		/// </summary>
		public IAncillaryFileTransferBase TransferController;

		/// <summary>
		/// File instance associated with the transfer
		/// </summary>
		public readonly FileBase FileController;

		/// <summary>
		/// Describes the type of transfer that is requested and is being prepared to transfer.
		/// </summary>
		public readonly string TransferDescription;

		/// <summary>
		/// Readonly additional information about whether the transfer is valid and should proceed.
		/// Can either describe problems, or describe alerts to the user when everything is apparently A-ok.
		/// </summary>
		public readonly string TransferFailureDescription;

		#endregion Fields
	}
}
