/*
 * Disposable contract for an ancillary file transfer. StartDeciding takes a module, its version
 * info and a direction, and the outcome is raised through TransferDecision or DecisionError.
 * TransferCompleted returns a string, and separate methods write streams for the network compiler,
 * the BrareLia stream and the BrareLia flash stream. Priority, IsUploadValid and the BrareLia
 * flash type and engine interface describe the transfer.
 */
using System;
using System.IO;
using System.Collections.Generic;

using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;

namespace DorsaTro.DesignEngine.NodeNetwork.NodeTypes
{
    public enum TransferDirection
    {
        UploadToModule,
        DownloadFromModule,
        BackupFromModule,
        RestoreToModule
    }

    public interface IAncillaryFileTransferBase : IDisposable
    {
        void StartDeciding(GenCommModule module, ModuleVersionInfo moduleVersionInfo, TransferDirection direction);
        string TransferCompleted(TransferDirection direction, GenCommModule module, ModuleVersionInfo moduleVersionInfo);
        event EventHandler<TransferDecisionEventArgs> TransferDecision;
        event EventHandler<DecisionErrorEventArgs> DecisionError;
        Stream CreateStreamForNetworkCompiler();
        /// <summary>
        /// This overload takes a ref List&lt;BinaryLength&gt;, so a caller can pass the same length
        /// cache to several calls.
        /// </summary>
        Stream CreateStreamForNetworkCompiler(ref List<BinaryLength> lengthCache);
        bool IsUploadValid();
        AncillaryFileTransferPriority Priority { get; }
        string SaveToBrareLiaStream(BinaryWriter writer, Dictionary<VersionType, UInt16> desiredVersions);
        string LoadFromBrareLiaStream(Queue<Stream> streams);
        FileHeaders.PELRETOFlashFileType BrareLiaFlashType { get; }
        UInt16 BrareLiaFlashFileEngineInterface { get; }
        string SaveToBrareLiaFlashStream(BinaryWriter writer, UInt16 engineInterfaceNumber);
    }
}
