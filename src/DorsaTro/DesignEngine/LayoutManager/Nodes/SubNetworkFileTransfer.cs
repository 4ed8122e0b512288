/*
 * Links a subnetwork node's default configuration layout to file transfers with a module.
 * StartDeciding chooses between two paths. For an upload it serializes the root control, validates
 * it and wraps it in a FileWriter. For a download it creates a fresh buffer and wraps it in a
 * FileReader. A lock and a flag, reset at each start, let only one decision event reach listeners.
 * StartDeciding must run before TransferCompleted, because TransferCompleted validates and loads
 * the buffer that StartDeciding created and then releases it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DorsaTro.DesignEngine.LayoutManager.Nodes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.DesignEngine.NodeNetwork.NodeTypes;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.PELRETOThreading;
using DorsaTro.FileHeaders;
using DorsaTro.GuiComponents;

namespace DorsaTro.DesignEngine.LayoutManager.Nodes
{
    /// <summary>
    /// Derived is the concrete node type itself and is handed on to SubNetworkNode; derived classes
    /// supply the file types and texts and may override the direction and validation hooks.
    /// </summary>
    public abstract class SubNetworkFileTransfer<Derived> : SubNetworkNode<Derived>, IAncillaryFileTransferBase, IDisposable where Derived: SubNetworkFileTransfer<Derived>
    {
        /// <summary>
        /// Holds the bytes read from the module between StartDeciding and TransferCompleted; it is
        /// null outside a download and after CleanUp.
        /// </summary>
        private MemoryStream m_DownloadBuffer;
        /// <summary>
        /// Cleared by StartDeciding and set by whichever decision method runs first, so later
        /// decision calls raise nothing.
        /// </summary>
        private bool m_BackupRestoreDecided;
        /// <summary>
        /// Guards m_BackupRestoreDecided so that decision events from different threads cannot both
        /// fire.
        /// </summary>
        private object m_BRDLock;
        private Network m_Network;

        #region Properties

        protected abstract ScadaComms.FileTransfer.FileWriter.FileType UploadFileType { get;}
        protected abstract ScadaComms.FileTransfer.FileReader.FileType DownloadFileType { get;}
        protected abstract String TransferDescription { get; }
        protected abstract String FailureError { get;}

        #endregion

        #region Constructor/Destructor

        protected SubNetworkFileTransfer(Network network, string name)
            : base(network, name)
        {
            m_BRDLock = new object();
            m_Network = network;
        }

        #endregion

        #region Virtual Methods - overriden to allow more flexibility in derived classes

        /// <summary>
        /// Upload and RestoreToModule count as writing to the module; StartDeciding tests this
        /// before DownloadFromModule, so a direction that both overrides accept is treated as an
        /// upload.
        /// </summary>
        protected virtual bool UploadToModule(TransferDirection transferType)
        {
            return (transferType == TransferDirection.Upload || transferType == TransferDirection.RestoreToModule);
        }

        protected virtual bool DownloadFromModule(TransferDirection transferType)
        {
            return (transferType == TransferDirection.DownloadFromModule || transferType == TransferDirection.BackupFromModule);
        }

        #endregion

        #region IAncillaryFileTransferBase Members

        public event EventHandler<TransferDecisionEventArgs> TransferDecision;

        public event EventHandler<DecisionErrorEventArgs> DecisionError;

        /// <summary>
        /// An empty string means valid; any other text becomes the DecisionError message and stops
        /// the upload.
        /// </summary>
        protected virtual string ValidateUpload(ModuleVersionInfo versionInfo, Stream dataToUpload)
        {
            return string.Empty;
        }

        /// <summary>
        /// Same contract for downloads: non-empty text is returned from TransferCompleted and
        /// nothing is loaded.
        /// </summary>
        protected virtual string ValidateDownload(ModuleVersionInfo versionInfo, Stream dataDownloaded)
        {
            return string.Empty;
        }

        /// <summary>
        /// Serializes the default layout's root control into a new memory stream, letting
        /// SaveToBinary fill binaryLength, then rewinds the stream so that readers and FileWriter
        /// start at byte 0.
        /// </summary>
        public Stream CreateStreamForNetworkCompiler(ref List<BinaryLength> binaryLength)
        {
            MemoryStream ms = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(ms);
            Config(NetworkConfigManager.DefaultLayoutName).RootControl.SaveToBinary(writer, ref binaryLength);
            ms.Position = 0;

            return ms;
        }

        public Stream CreateStreamForNetworkCompiler()
        {
            List<BinaryLength> binaryLength = new List<BinaryLength>();
            return CreateStreamForNetworkCompiler(ref binaryLength);
        }

        public bool IsUploadValid()
        {
            return Config(NetworkConfigManager.DefaultLayoutName).RootContainer.IsValid(string.Empty);
        }

        public virtual string SaveToBrareLiaStream(BinaryWriter writer, Dictionary<VersionType, UInt16> versions)
        {
            this.Config(NetworkConfigManager.DefaultLayoutName).RootControl.SaveToBinary(writer);
            return string.Empty;
        }

        /// <summary>
        /// Consumes exactly one stream from the queue. With JIT dependencies loaded, values go to
        /// NetworkValueStorer under this node's index in the required-download list plus one, e.g.
        /// index 2 gives 3, and a name not in the list gives 0. Otherwise the default layout's root
        /// control reads them.
        /// </summary>
        public string LoadFromBrareLiaStream(Queue<Stream> streams)
        {
            BinaryReader reader = new BinaryReader(streams.Dequeue());

            string error = String.Empty;
            if (m_Network.LoadedJITDependencies)
                error = NetworkValueStorer.LoadFromBinary(reader, (NetworkDependencyHandler.Dependencies.RequiredDownloadAncillaryNodeFQNames.IndexOf(this.FullyQualifiedName) + 1));
            else
                error = this.Config(NetworkConfigManager.DefaultLayoutName).RootControl.LoadFromBinary(reader);

            reader.Close();
            return error;
        }

        public PELRETOFlashFileType BrareLiaFlashType
        {
            get 
            {
                return PELRETOFlashFileType.SubNetwork4;
            }
        }

        public string SaveToBrareLiaFlashStream(BinaryWriter writer, UInt16 engineInterfaceVersion)
        {
            this.Config(NetworkConfigManager.DefaultLayoutName).RootControl.SaveToBinary(writer);
            return string.Empty;
        }
        #endregion

        #region GenCommAnalogue.IAncillaryFileTransfer Members

        /// <summary>
        /// Only one outcome reaches listeners: the flag reset here is set by the first of
        /// OnTransferRequired, OnDecisionError or OnTransferNotRequired to run.
        /// </summary>
        public void StartDeciding(GenCommModule comms, ModuleVersionInfo versionInfo, TransferDirection transferType)
        {
            m_BackupRestoreDecided = false;

            if (UploadToModule(transferType))
            {
                Stream data = this.CreateStreamForNetworkCompiler();

                string error = ValidateUpload(versionInfo, data);

                if (String.IsNullOrEmpty(error))
                {
                    ScadaComms.FileTransfer.FileWriter fileWriter = new ScadaComms.FileTransfer.FileWriter(comms, data, this.UploadFileType, data.Length, versionInfo);
                    OnTransferRequired(fileWriter);
                }
                else
                {
                    // The upload path never assigns m_DownloadBuffer, so this only drops a buffer
                    // left from an earlier download that never completed.
                    CleanUp();

                    OnDecisionError(error);
                }
            }
            else if (DownloadFromModule(transferType))
            {

                // A fresh buffer is made for each download; FileReader fills it and
                // TransferCompleted reads it back.
                m_DownloadBuffer = new MemoryStream();

                ScadaComms.FileTransfer.FileReader fileReader = new ScadaComms.FileTransfer.FileReader(comms, m_DownloadBuffer, this.DownloadFileType, versionInfo);
                OnTransferRequired(fileReader);
            }

            // Raises a null-argument decision only when neither direction applied; after either
            // branch above the flag is already set and this call does nothing.
            OnTransferNotRequired();
        }

        /// <summary>
        /// The directions are checked here directly, not through DownloadFromModule, so overriding
        /// that method does not change which completions load data. Uploads return an empty string.
        /// </summary>
        public string TransferCompleted(TransferDirection transferType, GenCommModule comms, ModuleVersionInfo versionInfo)
        {
            string error = string.Empty;

            if (transferType == TransferDirection.DownloadFromModule || transferType == TransferDirection.BackupFromModule)
            {
                error = ValidateDownload(versionInfo, m_DownloadBuffer);
                if (string.IsNullOrEmpty(error))
                {
                    // Rewinds so that loading starts at the first downloaded byte, whatever
                    // position the transfer left.
                    m_DownloadBuffer.Position = 0;
                    using (System.IO.BinaryReader reader = new System.IO.BinaryReader(m_DownloadBuffer))
                    {
                        string errorStr = string.Empty;

                        if (m_Network.LoadedJITDependencies)
                            errorStr = NetworkValueStorer.LoadFromBinary(reader, (NetworkDependencyHandler.Dependencies.RequiredDownloadAncillaryNodeFQNames.IndexOf(this.FullyQualifiedName) + 1));
                        else
                            errorStr = this.Config(NetworkConfigManager.DefaultLayoutName).RootControl.LoadFromBinary(reader);

                        // A load error is replaced by the generic invalid-configuration text; the
                        // detailed message is appended after a newline only when the debug flag is
                        // on.
                        if (!String.IsNullOrEmpty(errorStr))
                        {
                            error = Network_LayoutManager_Resources.InvalidConfiguration;
                            if (Common.Utils.DebugFlag.Enabled)
                            {
                                error += "\n" + errorStr;
                            }
                        }
                    }
                }

                // Runs after both valid and invalid downloads, so the buffer is released whatever
                // the outcome.
                CleanUp();
            }

            return error;
        }

        public AncillaryFileTransferPriority Priority
        {
            get { return AncillaryFileTransferPriority.Standard; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// The three On* methods share the lock and the flag: the first one after StartDeciding
        /// raises its event and any later one is ignored.
        /// </summary>
        protected void OnDecisionError(string error)
        {
            lock (m_BRDLock)
            {
                if (!m_BackupRestoreDecided)
                {
                    m_BackupRestoreDecided = true;

                    DecisionErrorEventArgs e = new DecisionErrorEventArgs(error);

                    // Thread-safe trigger (with null test)
                    EventSource.Trigger(DecisionError, this, e);
                }
            }
        }

        protected void OnTransferRequired(ScadaComms.FileTransfer.FileBase fileTransfer)
        {
            lock (m_BRDLock)
            {
                if (!m_BackupRestoreDecided)
                {
                    m_BackupRestoreDecided = true;

                    // The event args carry this node, the prepared reader or writer, and the
                    // description and failure texts from the derived class.
                    TransferDecisionEventArgs e = new TransferDecisionEventArgs(this, fileTransfer, TransferDescription, FailureError);

                    // Thread-safe trigger (with null test)
                    EventSource.Trigger(TransferDecision, this, e);
                }
            }
        }

        /// <summary>
        /// Signals that no transfer is needed by raising TransferDecision with null args, so
        /// handlers must accept a null argument.
        /// </summary>
        protected void OnTransferNotRequired ()
        {
            lock (m_BRDLock)
            {
                if (!m_BackupRestoreDecided)
                {
                    m_BackupRestoreDecided = true;

                    // Thread-safe trigger (with null test)
                    EventSource.Trigger<TransferDecisionEventArgs>(TransferDecision, this, null);
                }
            }
        }

        #endregion
        #region IDisposable Members

        /// <summary>
        /// Disposal only frees a pending download buffer.
        /// </summary>
        void IDisposable.Dispose()
        {
            CleanUp();
        }

        #endregion IDisposable Members

        #region Private Methods

        /// <summary>
        /// Disposes the buffer and sets it to null; the null check makes repeated calls do nothing.
        /// </summary>
        private void CleanUp()
        {
            if (m_DownloadBuffer != null)
            {
                m_DownloadBuffer.Dispose();
                m_DownloadBuffer = null;
            }
        }

        #endregion Private Methods
    }
}
