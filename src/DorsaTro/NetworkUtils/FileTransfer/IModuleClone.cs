using DorsaTro.NetworkUtils.FileTransfer;

	
namespace DorsaTro.NetworkUtils.FileTransfer
{
    /// <summary>
    ///  Provides a means of emitting raw data for image storage on a file transfer activity and
    ///  subsequently updating the variables in memory.
	/// </summary>
	public interface IModuleClone
	{
	    /// <summary>
	    /// Returns the raw data to be stored during file transfer.
	    /// </summary>
	    byte[] CloneStream();
	    /// <summary>
	    /// Loads data from CloneStream back into memory; it should be given the same layout.
	    /// </summary>
	    void SetCloneData(byte[] data);
	}
}
