/*
 * Collects networks, along with sub-networks reached through ISubNetworkNode nodes, and starts
 * them together in phases. StartRunning throws if any collected network has left the Initializing
 * state. Otherwise it orders the nodes of all networks into one list, creates runtime ports and
 * then connections for each node, and validates each one. Only when no Error-level entry was
 * recorded does it run two ordered start-up passes over the nodes and then a pass over each
 * network. Validation failures are collected and returned rather than thrown.
 */
using System;
using System.Collections.Generic;

using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public sealed class NetworkStarter
    {
        private List<Network> networksList = new List<Network>();

        public void AddNetwork(Network network)
        {
            // The Contains check keeps a network from being added twice; sub-networks are added
            // before their parent, so inner networks come first in the list.
            if (!networksList.Contains(network))
            {
                foreach (Node subNode in network.Nodes)
                {
                    ISubNetworkNode subNetworkNode = subNode as ISubNetworkNode;
                    if ((subNetworkNode != null) && (subNetworkNode.SubNetwork != null))
                    {
                        AddNetwork(subNetworkNode.SubNetwork);
                    }
                }

                networksList.Add(network);
            }
        }

        public NetworkErrorCollection StartRunning()
        {
            NetworkErrorCollection errors = new NetworkErrorCollection();

            foreach (Network subNetwork in networksList)
            {
                // The whole list is checked before any work starts, so one network that was
                // already started aborts the call before anything is created for the others.
                if (subNetwork.State != NetworkState.Initializing)
                {
                    throw new DSEException("Cannot start up a network if it is has already been started up.");
                }
            }

            {
                PerformanceTimer t = new PerformanceTimer();
                List<Node> prioritizedList = sortedNodesList();
                t.Reset();
                foreach (Node curNode in prioritizedList)
                {
                    try
                    {
                        curNode.CreateRuntimePorts(new Dictionary<string, Connectivity>());
                    }
                    catch (NullReferenceException e)
                    {
                        Console.WriteLine("ERROR WARNING: " + e.Message );
                    }
                }


				
                // This loop starts only after the port pass has finished for every node, so all
                // runtime ports exist before any connection is made.
                foreach (Node curNode in prioritizedList)
                {
                    curNode.CreateRuntimeConnections();
                }
                t.Reset();

                foreach (Node curNode in prioritizedList)
                {
                    string nameWrongMessage = curNode.Validate(true);
                    if (!string.IsNullOrEmpty(nameWrongMessage))
                    {
                        // A non-empty message from Validate adds two entries: a generic startup
                        // error, then the node's own text as an engineer message.
                        errors.Add(NetworkError.CreateNetworkError("Startup Error"));
                        errors.Add(NetworkError.CreateNetworkEngineerMessage(nameWrongMessage));
                    }
                }

                // If any Error-level entry exists, both start-up passes and the per-network pass
                // are skipped, and the collected errors are returned.
                if (!(errors.ContainsType(NetworkErrorLevel.Error)))
                {
                    t.Reset();
                    foreach (Node curNode in prioritizedList)
                    {
                        curNode.StartUpOrderedNonUniformBehavior(errors);
                    }

                    t.Reset();
                    foreach (Node curNode in prioritizedList)
                    {
                        curNode.StartUpOrderedUniformBehavior();
                    }

                    foreach (Network curNetwork in networksList)
                    {
                        curNetwork.StartUpInteriorlyOrderedUniformBehavior();
                    }
                }
            }

            return errors;
        }

        public IEnumerable<Network> Networks { get { return networksList; } }

        private List<Node> sortedNodesList()
        {
            // The final order is whatever each node's populateOrderedList builds into nodesDone
            // and nodesHandled; the priority sort only decides which node it is called on first.
            List<Node> nodesDone = new List<Node>();
            Dictionary<Node, bool> nodesHandled = new Dictionary<Node, bool>();
            List<Node> prioritizedNodes = new List<Node>();

            foreach (Network sNetwork in networksList)
            {
                foreach (Node pNode in sNetwork.Nodes)
                {
                    prioritizedNodes.Add(pNode);
                }
            }

            prioritizedNodes.Sort(priorityCompare);
            foreach (Node cNode in prioritizedNodes)
            {
                cNode.populateOrderedList(nodesDone, nodesHandled);
            }

            return nodesDone;
        }

        private static int priorityCompare(Node x, Node y)
        {
            // Sorts in descending order. Example: x priority 2 and y priority 5 gives 3, a
            // positive result, so y sorts before x.
            return (int)(y.StartupPriotity) - (int)(x.StartupPriotity);
        }
    }
}
