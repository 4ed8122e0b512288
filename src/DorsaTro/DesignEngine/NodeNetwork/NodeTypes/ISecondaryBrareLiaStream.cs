using System;
using DorsaTro.DesignEngine.ScadaComms.FileTransfer;
using DorsaTro.FileHeaders;

namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
  /// <summary>
  /// Subclass of IAncillaryFileTransferBase
  /// Loads/saves a BrareLia file
  /// </summary>
  /// <inheritdoc cref="IAncillaryFileTransferBase"/>
  public interface ISecondaryBrareLiaStream : IAncillaryFileTransferBase, IDisposable
  {
    /// <summary>
    /// Prepares a BrareLia file for saving.
    /// </summary>
    /// <param name="backup">The deserialised file.</param>
    /// <returns>The prepared file as a string</returns>
    string SaveToSecondaryBrareLiaStream(BrareLiaBackupFile backup);
  }
}
