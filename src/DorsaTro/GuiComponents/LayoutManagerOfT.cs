/*
 * Owns one root control built by a subclass and ties it to the network's life cycle. The
 * constructor creates the root while the thread's Aligner is suspended, subscribes to
 * Network.StateChanged, and starts the root at once if the network is already running. Later state
 * changes start or stop the whole control tree, each under a suspended Aligner, so that resuming
 * asks for a single realignment. The same tree can be written out as an XmlElement or an XElement,
 * or printed to an XmlDocument and optionally passed through an XSLT stylesheet. Dispose unhooks
 * the event, disposes the root and suppresses the throwing finalizer.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Xsl;

using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.NodeNetwork.Utils;
using DorsaTro.Common.Persistence;
using DorsaTro.Common.Utils;
using DorsaTro.Exceptions;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.GuiComponents
{
    #region Classes For Laying out Systems

    /// <summary>
    /// Class to handle laying out systems for the configuration engine
    /// </summary>
    public abstract partial class LayoutManager<RootControlType> :LayoutManager, ILayoutManager, IDisposable where RootControlType : IDSEContainerControl
    {
        #region Fields and Properties

        private readonly NetworkConfigManager ncm;
        private RootControlType rootControl;

        #endregion

        #region Constructors

        public LayoutManager(NetworkConfigManager newRequestFunction, Network net, XmlNode xmlLayoutRoot)
        {
            // Assigned first because the Network property used just below reads through ncm, and
            // subclass CreateRootControl overrides reach it through NetworkConfigManager.
            ncm = newRequestFunction;
            
            // The root is built before the event is hooked, so OnStateChange can never run while
            // rootControl is unset.
            rootControl = CreateLayoutRootControl(net, xmlLayoutRoot);

            // Start all of the layout managers, or stop them, depending o n the network state
            Network.StateChanged += OnStateChange;

            // If we are already in the run state then start the layout root control
            if (StateIndicator.AbsoluteState == NetworkState.Running)
            {
                // Covers a network that reached Running before this manager existed, because
                // OnStateChange only starts the tree on an Initialised-to-Running transition.
                StartRootControl();
            }                
        }

        /// <summary>
        /// The XmlNode is null when there is no saved layout, and in that case the attribute list
        /// is empty.
        /// </summary>
        protected abstract RootControlType CreateRootControl(Network p0, AttributeList p1, XmlNode p2);
        #endregion

        #region Life-cycle support

        public event EventHandler<EventArgs> Updated;

        protected void OnUpdated()
        {
            EventSource.TriggerSync(Updated, this, null);
        }

        /// <summary>
        /// Runs only when Dispose was skipped, because Dispose suppresses finalization.
        /// </summary>
        ~LayoutManager()
        {
            throw new DSEException("Bug!! - must call Dispose on the LayoutManager to properly clean up the unmanaged resources");
        }

        public NetworkConfigManager NetworkConfigManager
        {
            get { return ncm; }
        }

        /// <summary>
        /// Cleans up unmanaged resources owned by this class
        /// </summary>
        public void Dispose()
        {
            // Unhooked before the root is disposed, so a state change cannot start or stop a
            // disposed tree.
            Network.StateChanged -= OnStateChange;

            rootControl.Dispose();

            GC.SuppressFinalize(this);
        }

        #endregion

        void Network_StateChanged(object sender, EventArgs e)
        {
            OnUpdated();
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1059:MembersShouldNotExposeCertainConcreteTypes", MessageId = "System.Xml.XmlNode")]
        private void AddToXmlElement(System.Xml.XmlElement parent, INode node)
        {
            // The element tag is the factory's friendly name for the node, and the tree written
            // out mirrors the control tree with one element per node.
            string elemName = GuiFactory.Instance(Network).FriendlyNameFor(node);

            XmlElement elem = parent.OwnerDocument.CreateElement(elemName);
            parent.AppendChild(elem);

            // Save's the node's attributes
            AttributeList att = node.FetchAttributeList(Network);

            // A node without an attribute list still gets an element, which is left empty.
            if (att != null)
                att.Save(elem);

            // Perhaps save the node's children too
            IDSEContainerControl idse = node as IDSEContainerControl;

            if ((idse != null) && idse.PersistChildren)
            {
                // LoadSubControls reports whether this call loaded the children; they are unloaded
                // again only in that case, so children that were already loaded stay loaded.
                bool loaded = idse.LoadSubControls();

                // The finally block unloads the children even if writing one of them throws.
                try
                {
                    foreach (INode child in idse.Contained)
                        AddToXmlElement(elem, child);
                }
                finally
                {
                    if (loaded)
                        idse.UnloadSubControls();
                }
            }
        }

        /// <summary>
        /// XElement counterpart of AddToXmlElement; here only attributes whose Persist flag is set
        /// are written, each as an XML attribute named after the Attr.
        /// </summary>
        public void SaveToXElement(XElement root, INode node)
        {
            string elemName = GuiFactory.Instance(Network).FriendlyNameFor(node);

            XElement elem = new XElement(elemName);
            root.Add(elem);

            // Save's the node's attributes
            AttributeList att = node.FetchAttributeList(Network);

            if (att != null)
            {
                foreach (Attr attr in att)
                {
                    if (attr.Persist)
                    {                        
                        elem.Add(new XAttribute(attr.Name, attr.Value));
                    }
                }
            }

            // Perhaps save the node's children too
            IDSEContainerControl idse = node as IDSEContainerControl;

            if ((idse != null) && idse.PersistChildren)
            {
                // Uses the same load and unload pairing as AddToXmlElement, for the same reason.
                bool loaded = idse.LoadSubControls();

                try
                {
                    foreach (INode child in idse.Contained)
                        SaveToXElement(elem, child);
                }
                finally
                {
                    if (loaded)
                        idse.UnloadSubControls();
                }
            }
        }

        #region Root Control Creation And Destructions

        /// <summary>
        /// Reconstructs the root control from its mate in the xml configuration file
        /// </summary>
        private RootControlType CreateLayoutRootControl(Network net, XmlNode xmlLayoutRootNullable)
        {
            RootControlType result = default(RootControlType);

            // Suspends alignment so that controls created here do not each request realignment;
            // with no Aligner on this thread the call does nothing. The finally block keeps the
            // suspension depth balanced even if creation throws.
            Aligner.SuspendIfAvailable();

            try
            {
                // With no saved node the root starts from an empty attribute list; otherwise its
                // attributes are read from that node.
                AttributeList attrs = (xmlLayoutRootNullable == null) ? new AttributeList() : new AttributeList(xmlLayoutRootNullable);

                result = CreateRootControl(net, attrs, xmlLayoutRootNullable);                
            }
            finally
            {    
                Aligner.ResumeIfAvailable();
            }

            return result;
        }

        #endregion

        #region ILayoutManager Members

        public string LoadedFrom
        {
            get { return ncm.LoadedFrom; }
        }

        public string LoadedFromPath
        {
            get { return ncm.LoadedFromPath; }
        }

        public Network Network
        {
            get { return ncm.Network; }
        }

        public RootControlType RootControl
        {
            get { return rootControl; }
        }

        public IDSEContainerControl RootContainer 
        {
            get { return rootControl; }
        }  

        /// <summary>
        /// Writes the state of the system for saving
        /// </summary>
        /// <param name="parent"></param>
        internal void WriteXmlElement(XmlElement parent)
        {
            // Writes the root and, recursively, every container whose PersistChildren is set,
            // beneath parent.
            AddToXmlElement(parent, rootControl);
        }

        internal void WriteXMLElement(XElement parent)
        {
            SaveToXElement(parent, rootControl);            
        }

        private void StartRootControl()
        {
            Aligner.SuspendIfAvailable();

            try
            {
                // Starts the whole tree under one suspension, so the Resume that brings the depth
                // back to zero requests only one alignment pass.
                LayoutManager.RecursiveStartOrStop(rootControl, true);
            }
            finally
            {
                Aligner.ResumeIfAvailable();
            }
        }

        private void StopRootControl()
        {
            Aligner.SuspendIfAvailable();

            try
            {
                LayoutManager.RecursiveStartOrStop(rootControl, false);
            }
            finally
            {
                Aligner.ResumeIfAvailable();
            }
        }
      
        private void OnStateChange(object sender, NetworkStateChangeEventArgs stateChange)
        {
            // Only the Initialised-to-Running transition starts the tree, and any move into
            // Stopped stops it; all other transitions are ignored.
            if (stateChange.OldState == NetworkState.Initialised && stateChange.NewState == NetworkState.Running)
            {
                StartRootControl();                
            }
            else if (stateChange.NewState == NetworkState.Stopped)
            {
                StopRootControl();
            }
        }

        public XmlDocument Print(IPage page)
        {
            XmlDocument doc = new XmlDocument();
            // The writer appends into the empty document and must be closed before the document is
            // read or saved.
            XmlWriter writer = doc.CreateNavigator().AppendChild();

            IPrintable prntRootControl = null;

            // A null page prints the whole root; otherwise only the given page is printed, and
            // only if it implements IPrintable.
            if(page == null)
                prntRootControl = rootControl as IPrintable;
            else
                prntRootControl = page as IPrintable;

            // If the target is not IPrintable or is not marked ForPrint, the returned document is
            // empty.
            if (prntRootControl != null && prntRootControl.ForPrint)
            {
                writer.WriteStartElement(NetworkHandlerTypes.PRINT_ROOT);
                prntRootControl.Print(writer);
                writer.WriteEndElement();
            }

            writer.Close();

            // With DebugFlag enabled, a copy is saved to the current directory, and any save
            // failure is swallowed so the document is still returned.
            if (DebugFlag.Enabled)
            {
                try
                {
                    doc.Save(@"PrintOut.xml");
                }
                catch
                {
                    // ignore any exceptions caused by debug checking
                }
            }
            
            return doc;
        }

        public XmlDocument PrintAndTransform(IXPathNavigable stylesheet)
        {
            return PrintAndTransform(null, stylesheet);            
        }

        public XmlDocument PrintAndTransform(IPage page, IXPathNavigable stylesheet)
        {
            XmlDocument doc = Print(page);            

            // A new XslCompiledTransform is loaded on each call, so a different stylesheet can be
            // passed every time.
            XslCompiledTransform xsl = new XslCompiledTransform();
            xsl.Load(stylesheet);

            XmlDocument resultDoc = new XmlDocument();
            XmlWriter writer = resultDoc.CreateNavigator().AppendChild();

            // The printed document is the transform's input, and the output goes into resultDoc
            // through a writer that is closed before the result is returned.
            xsl.Transform(doc.CreateNavigator(), writer);
            writer.Close();

            if (DebugFlag.Enabled)
            {
                try
                {
                    resultDoc.Save(@"PrintOutTransformed.xml");
                }
                catch
                {
                    // ignore any exceptions caused by debug checking
                }
            }

            return resultDoc;
        }        

        #endregion
    }
    #endregion
}
