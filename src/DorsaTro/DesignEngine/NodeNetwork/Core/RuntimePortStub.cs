using System;
using System.Collections.Generic;
using System.Linq;
using DorsaTro.DesignEngine.DataValues;
using DorsaTro.DesignEngine.LayoutManager;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    /// <summary>
    /// Placeholder runtime port that holds a value until it can wire itself to the source that
    /// dependency data records for it.
    /// </summary>
    public class RuntimePortStub : RuntimePort, IPortStubbable
    {
        IDataValue _currentValue;
        TypeSpecification _typeSpec;

        public RuntimePortStub(DesigntimePort owner, Direction direction) : base(owner, direction,null, Connectivity.Unknown)
        {
            
        }
        /// <summary>
        /// No NEED to implement this because it is a stub.
        /// </summary>
        internal override void CreateConnectionTo(RuntimePort otherPort)
        {          
            
        }

        public RuntimePort CreateStubInstance(RuntimePortStub port)
        {
            return port;
        }

        #region Overridden Properties
        public override TypeSpecification TypeSpec
        {
            get
            {
                // The type is looked up from dependency data on first use and cached, so later
                // dependency changes are not seen.
                if (_typeSpec == null)
                    _typeSpec = Owner.FindTypeSpecificationFromDependencies(DesignPort);

                return _typeSpec;
            }
        }

        public bool HasStubValueSet
        {
            get
            {
                return _currentValue != null;
            }
        }

        public bool IsStub { get { return true; } }

        public override IDataValue CurrentValue
        {
            get { return _currentValue; }

        }
        #endregion Overridden Properties

        #region Overridden Methods
        public override void SetInitialValue(IDataValue value)
        {
            _currentValue = value;
        }
        
        /// <summary>
        /// A value that is being listened to never triggers wiring. If wiring succeeds, Connect
        /// passes the value on to the new runtime port and the stub does not keep it.
        /// </summary>
        public override bool  SetValue(IDataValue value,bool listen)
        {
            bool skip = false;
            //Only try to set up a connection when not listening
            if (!listen)
            {
                if (TrySetupConnection(value))
                {
                    skip = true;
                }
            }

            if (!skip)
                _currentValue = value;
            return true;
        }

        public override bool SetValueFromNode (IDataValue value)
        {
            if (!TrySetupConnection(value))
                _currentValue = value;

            return true;
        }

        /// <summary>
        /// Returns true only after a real connection was made. Every other case, such as GUI not
        /// ready, background loading off the main thread, already connected, node still loading or
        /// no recorded source, leaves the stub to store the value.
        /// </summary>
        public bool TrySetupConnection(IDataValue value)
        {
            if (!NetworkDependencyHandler.FinishedLoadingGUI)
                return false;

            // Accessing the form on the main thread seems to cause some issues at the moment.
            // For now, we will not allow this action on the main thread and only for the background loader.
            // Note:
            // - Tried using an invokerequired and weejectioninvoke delegate, but because 
            //   it requires a form, I think it causes the GUI thread to stall. Unable to use it.
            // - Could use a dispatcher, but it seems to at least freeze the app at first glance. 
            //   Would require more exploration (e.g. maybe via a background worker).
            // - Tried tasks and a ui task scheduler, but also needs a form.
            if (!ThreadUtils.OnMainThread && BackgroundLoader.CurrentlyLoading)
                return false;

            if (DesignPort.IsConnected)
                return false;

            if (Owner.State == NodeState.Loading)
                return false;

            NodePortConnections portConnections = null;
            if(NetworkDependencyHandler.Dependencies.ReverseConnections.ContainsKey(Owner.FullyQualifiedName))
            {
                portConnections = NetworkDependencyHandler.Dependencies.ReverseConnections[Owner.FullyQualifiedName]; 
            }
            else
            {
                return false;   
            }

            string nodeName = string.Empty;
            string fromPort = string.Empty;
            // The first recorded connection whose target is this port wins. Any later matches are
            // ignored.
            foreach(string node in portConnections.ConnectedNodes.Distinct())
            {
                foreach(ConnectionDetails detail in portConnections.ConnectedPorts(node))
                {
                    if(detail.To == DesignPort.Name)
                    {
                        nodeName = node;
                        fromPort = detail.From;
                        break;
                    }
                }

                if(nodeName != String.Empty && fromPort != String.Empty)
                {
                    break;
                }
            }
            
            if (nodeName == string.Empty && fromPort == string.Empty)
                return false;

            Connect(DesignPort, nodeName, fromPort, value);
            return true;
            
        }

        /// <summary>
        /// The background loader is paused around the rewiring and started again afterwards.
        /// </summary>
        static void Connect(DesigntimePort self, string from, string fromPort, IDataValue value)
        {
            // Needed, otherwise background loader will start to load stuff that it has
            // finished loading, a port will be in lock. If guievent fires (that is not on
            // main thread, there would be a cross thread issue.
            BackgroundLoader.Pause(true);
            try
            {
                Node fromNode = self.Owner.Owner.NetworkRoot.FindByName(from,true,true);
                self.ConnectToFixed(fromNode.Port(fromPort));
                // Startup both nodes (wouldn't be triggered due to values being set directly).
                Network.StartupNodes(new Dictionary<string, Node> { { self.Owner.FullyQualifiedName, self.Owner }, { fromNode.FullyQualifiedName, fromNode } }.Values.ToList(), true);
                // The value goes to the port's new RuntimePort, not back into this stub.
                self.RuntimePort.SetValue(value,false);
            }
            finally
            {
                BackgroundLoader.Start(true);
            }
        }
        #endregion Overridden Method
    }
}
