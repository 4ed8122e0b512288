using System;
using System.IO;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;

namespace DorsaTro.DesignEngine.ScadaGUI
{
  /// <summary>
  /// An interface that the UploadProgress component abides by.
  /// </summary>
  public interface IUploadProgress
  {
    /// <summary>
    /// Event for transfer progress update
    /// </summary>
    event EventHandler<FileProgressArgs> TransferProgress;

    /// <summary>
    /// Event for transfer completion
    /// </summary>
    event EventHandler<UploadCompletedArgs> Completed;

    /// <summary>
    /// Prepares the save of a GCI or CFG file to a primary or ancillary module.
    /// </summary>
    /// <param name="module">The target module to upload to.</param>
    /// <param name="fileStream">The file stream.</param>
    /// <param name="fileType">Type of the file.</param>
    /// <param name="info">The module version information.</param>
    /// <param name="silent">Indicates whether the upload is happening in the background</param>
    void UploadToModule(GenCommModule module, Stream fileStream, FileWriter.FileType fileType, ModuleVersionInfo info, bool silent);

    /// <summary>
    /// Aborts the active file upload (if one exists)
    /// </summary>
    void Abort();
  }
}
