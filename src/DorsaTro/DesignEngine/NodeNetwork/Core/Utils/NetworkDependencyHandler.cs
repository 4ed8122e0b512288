/*
 * Holds, in static state, the node dependency data loaded for the current network and answers
 * questions from it. TryLoadDependencies resets that state, then decrypts and deserialises the
 * dependency file on a background task while the calling thread polls and raises
 * DependencyLoadPercentChange. It then checks the stored assembly checksum. Dependencies guards
 * access to the loaded data, and FindConnectedNodes walks its forward connections against a live
 * Network. The loading and GUI flags are plain static fields set by callers.
 */
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using ProtoBuf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace DorsaTro.DesignEngine.NodeNetwork.Core.Utils
{
    static public class NetworkDependencyHandler
    {
        static private NetworkDependencies jitDep;
        static private bool finishedLoadingUnits = false;
        static private bool waitBeforeLoadGUI = false;
        static private bool _valueChangedWhilstLoading = false;

        static public bool WaitBeforeLoadGUI
        {
            get { return waitBeforeLoadGUI; }
        }

        public static event EventHandler<LoadPercentArgs> DependencyLoadPercentChange;

        static public bool LoadedJITDependencyFile
        {
            get
            {
                if (jitDep == null) { return false; }
                else { return true; }
            }
        }

        public static bool FinishedLoadingGUI
        {
            get { return finishedLoadingUnits; }
            set { finishedLoadingUnits = value; }
        }

        public static bool ValueChangedWhilstLoading
        {
            get
            {
                return _valueChangedWhilstLoading;
            }
            set
            {
                _valueChangedWhilstLoading = value;
            }
        }
 
        /// <summary>
        /// Clears the loaded data and both loading flags but leaves WaitBeforeLoadGUI as it is.
        /// </summary>
        public static void ResetExistingDependencies()
        {
            finishedLoadingUnits = false;
            jitDep = null;
            _valueChangedWhilstLoading = false;
        }

        public static bool TryLoadDependencies(string networkDirectory, bool waitBeforeLoadingGUI)
        {
            string dependencyPath = 
                string.Format(Network_CoreNetwork_Resources.Format00, networkDirectory, Network_CoreNetwork_Resources.filexJITxtxCMD);
            waitBeforeLoadGUI = waitBeforeLoadingGUI;
            ResetExistingDependencies();

            if (File.Exists(dependencyPath))
            {
                MemoryStream ram = null;
                // Decryption and deserialisation run on a task so this thread can keep reporting
                // progress; ram stays null while the file is being decrypted.
                Task asyncTask = new Task(() =>
                {
                    byte[] buffer = Encryption.DecryptFile(dependencyPath, Encryption.EncryptionKey, true);//encryption
                    ram = new MemoryStream(buffer);
                    jitDep = Serializer.Deserialize<NetworkDependencies>(ram);
                });
                asyncTask.Start();

                int nudgePercent = 0;
                // Polls every 10 ms until the task completes, is cancelled or faults, raising
                // progress on this thread with a null sender.
                while (asyncTask.Status != TaskStatus.RanToCompletion &&
                    (asyncTask.Status != TaskStatus.Canceled) &&
                    (asyncTask.Status != TaskStatus.Faulted))
                {
                    Thread.Sleep(10);
                    if (ram == null)
                    {
                        // While decrypting there is no stream to measure yet, so the percentage is
                        // nudged up by 1 per poll and capped at 30.
                        if (nudgePercent < 30)
                        {
                            nudgePercent++;
                            if (DependencyLoadPercentChange != null)
                            {
                                DependencyLoadPercentChange(null, new LoadPercentArgs(nudgePercent));
                            }
                        }
                    }
                    else
                    {
                        long position = ram.Position;
                        // Maps stream progress onto 30..100: for example position 500 of length
                        // 1000 gives 0.5 * 0.7 * 100 + 30 = 65.
                        int percent = (int)(((decimal)ram.Position / (decimal)ram.Length) * 0.7m * 100) + 30;

                        if (DependencyLoadPercentChange != null)
                        {
                            DependencyLoadPercentChange(null, new LoadPercentArgs(percent));
                        }
                    }
                }

                // A faulted task carries an AggregateException; its message and first inner
                // exception are rethrown as a DSEException.
                if (asyncTask.Status != TaskStatus.RanToCompletion && asyncTask.Exception != null)
                {
                    throw new DSEException(asyncTask.Exception.Message, asyncTask.Exception.InnerException);
                }

                // The assembly is expected beside the dependency file, with the same name and a
                // different extension.
                string assemblyPath = Path.ChangeExtension(dependencyPath, Network_CoreNetwork_Resources.fileDLL);
                // On a checksum mismatch the deserialised data stays loaded, so
                // LoadedJITDependencyFile is true even though false is returned.
                if (jitDep.RelatedAssemblyCRC !=  CRCMaker.CalculateLongCRC(assemblyPath))
                {
                    //note: this can be reset with network context reload
                    return false;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only that the file exists at the same path TryLoadDependencies uses; its contents
        /// are not read.
        /// </summary>
        public static bool ValidDependencyFile(string networkDir)
        {
            if (File.Exists(string.Format(Network_CoreNetwork_Resources.Format00, networkDir, Network_CoreNetwork_Resources.filexJITxtxCMD)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// recursive method (via def. connection) to find connected nodes using JIT network node dependency file
        /// </summary>
        public static void FindConnectedNodes(
            string nodeName,
            ref Dictionary<string, NodePortConnections> foundNodes,
            ref Dictionary<string, Node> notRuning,
            Network network)
        {
            // Nodes with no forward connections are not recorded, and an already recorded node
            // returns at once, which keeps cycles from recursing forever.
            if (!Dependencies.Connections.ContainsKey(nodeName)) return;
            if (foundNodes.ContainsKey(nodeName)) return;

            NodePortConnections portConnections = Dependencies.Connections[nodeName];
            foundNodes[nodeName] = portConnections;

            List<string> potentialConnections = new List<string>();
            // Linked nodes that are running with all ports running are end points; every other
            // linked node is collected in notRuning, keyed by fully qualified name.
            foreach (string connectedNodeName in portConnections.ConnectedNodes)
            {
                Node connectedNode = network.FindByName(connectedNodeName, false);
                if (connectedNode.State == NodeState.Running && connectedNode.AllPortsRunning)
                {
                    potentialConnections.Add(connectedNodeName);
                }
                else
                {
                    if (!notRuning.ContainsKey(connectedNode.FullyQualifiedName))
                    {
                        notRuning[connectedNode.FullyQualifiedName] = connectedNode;
                    }
                }
            }

            // Recursion continues only through the linked nodes that are not running, so the
            // search spreads across stopped parts of the network and halts at running ones.
            foreach (string connectedNodeName in portConnections.ConnectedNodes)
            {
                if (!potentialConnections.Contains(connectedNodeName))
                {
                    FindConnectedNodes(connectedNodeName, ref foundNodes, ref notRuning, network);
                }
            }
        }

        static public NetworkDependencies Dependencies
        {
            get
            {
                // Throws DSEException before a successful deserialisation or after
                // ResetExistingDependencies.
                if (!LoadedJITDependencyFile)
                {
                    throw new DorsaTro.Exceptions.DSEException(Network_CoreNetwork_Resources.CalledGetDependFileBeforeLoadingDependFile);
                }
                return jitDep;
            }
        }

        #region [LoadPercent]

        public class LoadPercentArgs : EventArgs
        {
            private int _percentage;

            public int Percentage
            {
                get { return _percentage; }
                private set { _percentage = value; }
            }

            public LoadPercentArgs(int p)
            {
                Percentage = p;
            }
        }
        #endregion
    }
}
