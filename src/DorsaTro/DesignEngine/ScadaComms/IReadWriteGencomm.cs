using System.Linq;


namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// The interface by which the system executes immediate Gencomms read-write transactions.
    /// </summary>
	public interface IReadWriteGencomm
	{

		/// <summary>
		/// Starts a read transaction for a configurable number of Gencomm registers.
		/// </summary>
		/// <param name="request">Describes the transaction to be performed.</param>
		/// <param name="feedback">Describes the delegate to call for all status feedback calls from the transaction.</param>
		void ReadRegistersImmediate(GenCommReadRequest request, IGenCommReadFeedback feedback);

		/// <summary>
		/// Starts a write transaction for a configurable number of Gencomm registers.
		/// </summary>
		/// <param name="request">Describes the transaction to be performed.</param>
		/// <param name="feedback">Describes the delegate to call for all status feedback calls from the transaction.</param>
		void WriteRegistersImmediate(GenCommWriteRequest request, IGenCommWriteFeedback feedback);

	}
}
