/*
 * Loads a network description from an XML document whose root is a Layouts element. It builds the
 * Network object from that element's Network child and keeps named GUI and configuration layout
 * managers built from the same document. Static factories and a chain of constructor overloads all
 * lead into one private constructor. That constructor takes the XML from a network's cache, an
 * assembly resource, a given document, or a file read through a static, process-wide cache of
 * parsed documents. When bindInputsToUpdate is set and there is no parent network, layouts are
 * built through StartLoadingWork, either at once or on a later call when the dependency handler
 * says to wait; progress is reported through a static event fed by a 10 ms timer that creeps
 * between milestone percentages. Dispose must be called, since it releases the layouts and the
 * network and suppresses a finalizer that throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using System.IO;
using DorsaTro.DesignEngine.LayoutManager;
using DorsaTro.DesignEngine.NodeNetwork.Core.Utils;
using DorsaTro.Exceptions;
using DorsaTro.Common.Utils;
using System.Windows.Forms;
using System.Threading;
using System.Xml.Linq;


namespace DorsaTro.GuiComponents
{
    /// <summary>
    /// The NetworkConfigManager is the root class managing the loading of the main elements for using networks.
    /// This is:
    ///   The network itself
    ///   The GUI layout(s) for the network
    ///   The Configuration layout(s) for the network
    /// </summary>
    public class NetworkConfigManager : IDisposable
    {
        /// <summary>
        /// Stays null until the Network constructor succeeds; Dispose checks it, so a load that
        /// fails early disposes only what exists.
        /// </summary>
        private Network m_networkOjb;
        /// <summary>
        /// Layout managers keyed by layout name. "Default" holds the one built from the document's
        /// top-level element, and the keys become element names when saving.
        /// </summary>
        Dictionary<string, GUILayoutManager> m_GUILayouts;
        Dictionary<string, ConfigLayoutMgr> m_ConfigLayouts;
        private readonly string m_LoadedFrom;
        XmlNode m_LoadedRootDocument;
        /// <summary>
        /// Set only on the bound top-level load path; Dispose uses it to decide whether to call
        /// BackgroundLoader.Clear.
        /// </summary>
        bool m_delayedLoading = false;
        /// <summary>
        /// These flags make LoadGUILayouts and LoadConfigLayouts run once each, because a second
        /// run would hit the duplicate-name check on "Default" and throw DSEException.
        /// </summary>
        bool m_guiLayoutLoaded = false;
        bool m_configuLayoutLoaded = false;
        /// <summary>
        /// Static handler list behind LoadPercentChange, shared by every instance and by the
        /// progress timer; handlers are always invoked with a null sender.
        /// </summary>
        private static EventHandler<NetworkDependencyHandler.LoadPercentArgs> m_LoadPercentChange;
        public static event EventHandler<DesignEngine.NodeNetwork.Core.Utils.NetworkDependencyHandler.LoadPercentArgs> LoadPercentChange
        {
            add { m_LoadPercentChange += value; }
            remove { m_LoadPercentChange -= value; }
        }
        /// <summary>
        /// Builds the root XML cache from an embedded resource and returns null when that cache has
        /// no document. Otherwise the manager loads with no parent network, using the cache and its
        /// original filename.
        /// </summary>
        public static NetworkConfigManager LoadFromAssembly(string fullAssemblyName, string resourceName, bool bindInputsToUpdate)
        {
            DesignEngine.NodeNetwork.Core.XMLCache rootXML = new DesignEngine.NodeNetwork.Core.XMLCache(DesignEngine.NodeNetwork.Core.XMLCacheList.RootCacheName, fullAssemblyName, resourceName);
            NetworkConfigManager res = null;
            if (rootXML != null && rootXML.RootDocument != null)
            {
                res = new NetworkConfigManager(null, rootXML, rootXML.RootDocument, rootXML.OriginalFilename, null, String.Empty, bindInputsToUpdate);
            }
            return res;
        }
        /// <summary>
        /// Reads the file through FileToXmldocument, so repeated loads of one path reuse the parsed
        /// document; a file that fails to parse yields null and the main constructor throws
        /// DSEException.
        /// </summary>
        public NetworkConfigManager(string LoadedFromFile, IList<string> compiledNetworkLoadedFrom, bool bindInputsToUpdate) : this(null, null, FileToXmldocument(LoadedFromFile), LoadedFromFile, compiledNetworkLoadedFrom, String.Empty, bindInputsToUpdate)
        { }
        /// <summary>
        /// The cast selects the Network overload, since a bare null would also match the
        /// XmlDocument overload with the same number of arguments.
        /// </summary>
        public NetworkConfigManager(string loadedFromFile, string preferredCache, bool bindInputsToUpdate) : this((Network)null, loadedFromFile, preferredCache, bindInputsToUpdate) { }
        public NetworkConfigManager(Network networkRoot, string loadedFromFile, string preferredCache, bool bindInputsToUpdate) : this(networkRoot, loadedFromFile, preferredCache, (XmlNode)null, bindInputsToUpdate) { }
        /// <summary>
        /// Passes the caller's preferredCache on as cacheToUse, with an empty string as the
        /// preferred cache.
        /// </summary>
        public NetworkConfigManager(Network networkRoot, string loadedFromFile, string preferredCache, XmlNode networkToAddToo, bool bindInputsToUpdate) : this(networkRoot, loadedFromFile, String.Empty, preferredCache, networkToAddToo, bindInputsToUpdate) { }

        public NetworkConfigManager(Network networkRoot, string loadedFromFile, string preferredCache, string cacheToUse, bool bindInputsToUpdate) : this(networkRoot, loadedFromFile, preferredCache, cacheToUse, null, bindInputsToUpdate) { }


        /// <summary>
        /// Uses an already parsed document, with no parent network, no cache and no
        /// compiled-network list.
        /// </summary>
        public NetworkConfigManager(XmlDocument networkAndLayouts, string loadedFromFile, string preferredCache, bool bindInputsToUpdate) : this(null, null, networkAndLayouts, loadedFromFile, null, String.Empty, preferredCache, null, bindInputsToUpdate) { }
        public NetworkConfigManager(XmlDocument networkAndLayouts, string loadedFromFile, string preferredCache, XmlNode networkToAddToo, bool bindInputsToUpdate) : this(null, null, networkAndLayouts, loadedFromFile, null, String.Empty, preferredCache, networkToAddToo, bindInputsToUpdate) { }
        
        public NetworkConfigManager(Network networkRoot, string loadedFromFile, string preferredCache, string cacheToUse, XmlNode networkToAddToo, bool bindInputsToUpdate) : this(networkRoot, null, FileToXmldocument(loadedFromFile), loadedFromFile, null, preferredCache, cacheToUse, networkToAddToo, bindInputsToUpdate) { }

        /// <summary>
        /// Needs a parent network with a root XML cache and then loads that root cache's compiled
        /// document; otherwise returns null.
        /// </summary>
        public static NetworkConfigManager LoadFromCache(DesignEngine.NodeNetwork.Core.Network networkRoot, string loadedFromFile, string preferredCache, bool bindInputsToUpdate)
        {
            NetworkConfigManager res = null;
            if (networkRoot != null && networkRoot.RootXMLCache != null)
            {
                res = LoadFromCache(DesignEngine.NodeNetwork.Core.XMLCacheList.RootCacheName, networkRoot, loadedFromFile, preferredCache, true, bindInputsToUpdate);
            }
            return res;
        }
        /// <summary>
        /// This is the preferred way to load a xml file loaded network - this will utilise caching to minimise load times.
        /// </summary>
        public static NetworkConfigManager LoadFromCache(string cacheToLoadFrom, DesignEngine.NodeNetwork.Core.Network networkRoot, string loadedFromFile, string preferredCache, bool loadFromCompiledNetwork, bool bindInputsToUpdate)
        {
            NetworkConfigManager res = null;
            if (networkRoot != null && networkRoot.NetworkRoot != null)
            {
                // The cache is looked up by name on the outermost network. A missing cache or
                // document makes the method return null rather than throw.
                DesignEngine.NodeNetwork.Core.XMLCache cache = networkRoot.NetworkRoot.Cache(cacheToLoadFrom);
                if (cache != null)
                {
                    System.Xml.XmlDocument doc = null;
                    // A compiled network supplies the cache's root document, and the filename is
                    // replaced by the cache's original one so LoadedFrom names the source file;
                    // otherwise the document is looked up in the cache by the given filename.
                    if (loadFromCompiledNetwork)
                    {
                        doc = cache.RootDocument;
                        loadedFromFile = cache.OriginalFilename;
                    }
                    else { doc = cache.TryGet(loadedFromFile); }
                    if (doc != null)
                    {
                        res = new NetworkConfigManager(networkRoot, cache, doc, loadedFromFile, null, preferredCache, bindInputsToUpdate);
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// networkRoot must not be null, since both branches below dereference it. A cache is
        /// preferred, then the file on disk, and null is returned if neither exists.
        /// </summary>
        public static NetworkConfigManager Load(DesignEngine.NodeNetwork.Core.Network networkRoot, string loadedFromFile, string preferredCache, bool bindInputsToUpdate)
        {
            NetworkConfigManager res = null;
            string cacheToLoadFrom = DesignEngine.NodeNetwork.Core.XMLCacheList.RootCacheName;
            bool fromCompiledNetwork = false;
            // A compiled file is registered as a subnetwork and becomes its own cache name. Any
            // other file uses the cache name the parent network gives for compiled networks.
            if (DorsaTro.CommonGui.Util.NetworkFile.IsCompiled(loadedFromFile))
            {
                networkRoot.NetworkRoot.AddCompiledSubnetwork(loadedFromFile);
                cacheToLoadFrom = loadedFromFile;
                fromCompiledNetwork = true;
            }
            else
            {
                cacheToLoadFrom = networkRoot.CacheNameForCompiledNetwork();
            }

            if (networkRoot.NetworkRoot.Cache(cacheToLoadFrom) != null)
            {
                res = LoadFromCache(cacheToLoadFrom, networkRoot, loadedFromFile, preferredCache, fromCompiledNetwork, bindInputsToUpdate);
            }
            else if (File.Exists(loadedFromFile))
            {
                // With no such cache the file is parsed directly through the file-path
                // constructor, which goes through the static document cache.
                res = new NetworkConfigManager(networkRoot, loadedFromFile, preferredCache, String.Empty, bindInputsToUpdate);
            }

            return res;
        }

        /// <summary>
        /// Cache-backed loads pass no explicit cache to use and no extra network XML node.
        /// </summary>
        private NetworkConfigManager(Network networkRoot, XMLCache loadedCache, XmlDocument LoadedFromFile, string loadedFromFileName, IList<string> compiledNetworkLoadedFrom, string preferredCache, bool bindInputsToUpdate) : this(networkRoot, loadedCache, LoadedFromFile, loadedFromFileName, compiledNetworkLoadedFrom, preferredCache, String.Empty, null,  bindInputsToUpdate) { }
        /// <summary>
        /// The main constructor, will set up the data, load the network and its properties and the GUI Layouts.
        /// </summary>
        /// <param name="LoadedFromFile">The (original source) file where the xml network description is located</param>
        /// <param name="loadedFromFileName">The name of the original source file</param>
        /// <param name="compiledNetworkLoadedFrom">The file the network loaded from that has been compiled</param>
        /// <param name="preferredCache">The preferred cache for the current (outer) network to load from</param>
        /// <param name="cacheToUse">The cache to use for the current (outer) network to load from</param>
        /// <param name="networkAndConfig">A XmlNode which contains an encode XML for the network</param>
        /// <param name="networkRoot">the parent network loadign this one, passed to all of its details etc</param>
        private NetworkConfigManager(Network networkRoot, XMLCache loadedCache, XmlDocument LoadedFromFile, string loadedFromFileName, IList<string> compiledNetworkLoadedFrom, string preferredCache, string cacheToUse, System.Xml.XmlNode networkAndConfig, bool bindInputsToUpdate)
        {
            // The dictionaries are created before the null check so that Dispose, called on the
            // failure path, can iterate them.
            m_GUILayouts = new Dictionary<string, GUILayoutManager>();
            m_ConfigLayouts = new Dictionary<string, ConfigLayoutMgr>();
            m_LoadedFrom = String.Empty;

            if (LoadedFromFile == null)
            {
                // Dispose also calls GC.SuppressFinalize, so the throwing finalizer does not later
                // run for this half-built instance.
                Dispose();
                throw new DSEException("Loading of a network requires a valid xml description, the main xml file is not valid");
            }

            PerformanceTimer timing = new PerformanceTimer();
            m_networkOjb = null;
           
            try
            {
                // Only a top-level bound load reports progress: 0 is reported at once, and the
                // timer then creeps toward 50 while the network builds.
                if (bindInputsToUpdate && networkRoot == null)
                {
                    onPercentChange(0, 50);
                    StartLoadingIndicatorTimer();
                }

                // If the document has no Layouts root this yields null and the next line throws;
                // the catch below turns that into Dispose and a rethrow.
                m_LoadedRootDocument = LoadedFromFile["Layouts"];
                timing.Reset();
                System.Xml.XmlNode networkXML = m_LoadedRootDocument["Network"];
                PELRETOThreading.ThreadUtils.Initialise();
                // The network must exist before any layout, because every layout manager is
                // constructed with it.
                m_networkOjb = new Network(networkRoot, loadedCache, networkXML, compiledNetworkLoadedFrom, loadedFromFileName, preferredCache, cacheToUse, networkAndConfig, bindInputsToUpdate);
                timing.Reset();
                // There are three cases. A bound top-level load hands layouts to StartLoadingWork;
                // a bound load under a parent builds no layouts here, leaving that to later
                // LoadGUILayouts and LoadConfigLayouts calls; an unbound load builds both at once.
                if (bindInputsToUpdate)
                {
                    if (networkRoot == null)
                    {
                        onPercentChange(50, 75);
                        m_delayedLoading = true;
                        // Looks up each required ancillary node name before any layout exists; the
                        // lookup results are not kept.
                        foreach (string j in NetworkDependencyHandler.Dependencies.RequiredDownloadAncillaryNodeFQNames)
                        {
                            Network.FindByName(j);
                        }

                        // When the dependency handler says to wait, no layouts exist until the
                        // caller invokes StartLoadingWork.
                        if (!NetworkDependencyHandler.WaitBeforeLoadGUI)
                        {
                            StartLoadingWork();
                        }
                    }

                }
                else
                {
                    LoadGUILayouts();
                    LoadConfigLayouts();
                }

                // Assigned last, so it is set only when loading got this far without throwing.
                m_LoadedFrom = loadedFromFileName;
            }
            catch (Exception)
            {
                // Releases whatever was built and suppresses the finalizer before the original
                // exception propagates.
                Dispose();
                throw;
            }

        }

      
        /// <summary>
        /// Finishes a bound top-level load. Names flagged true are queued on the background loader,
        /// the others are looked up now, and the layouts are built between the Pause and Start
        /// calls while progress moves from 75 to 100.
        /// </summary>
        public void StartLoadingWork()
        {

            DesignEngine.LayoutManager.BackgroundLoader.Pause(Network.LoadedJITDependencies);
            foreach (KeyValuePair<string, bool> j in NetworkDependencyHandler.Dependencies.PreLoadedNodes)
            {
                // Copied into a local so each queued delegate looks up its own name.
                string toFind = j.Key;
                if (j.Value)
                {
                    DesignEngine.LayoutManager.BackgroundLoader.QueueConfigNode(delegate
                    {
                        Network.FindByName(toFind);
                    });
                }
                else { Network.FindByName(toFind); }

            }
            onPercentChange(75, 100);

            // Calling this again is harmless for layouts, since both loaders return early once
            // done.
            LoadGUILayouts();
            LoadConfigLayouts();

            onPercentChange(100, 100);
            DesignEngine.LayoutManager.BackgroundLoader.Start(Network.LoadedJITDependencies); 
        }


        /// <summary>
        /// Runs only for instances whose Dispose never ran, because Dispose suppresses
        /// finalization; it then throws DSEException.
        /// </summary>
        ~NetworkConfigManager()
        {
            throw new DSEException("Dispose not called for GUILayoutMgr - or exception thrown within constructor during which dispose was called but no suppressfinalize called from constructor");
        }
        /// <summary>
        /// Disposes every layout manager before the network, and stops the network first if it is
        /// still active.
        /// </summary>
        public void Dispose()
        {
            // Background work is queued only after a deferred load, so the loader is cleared only
            // in that case.
            if (m_delayedLoading)
            {
                if (Network.LoadedJITDependencies)
                {
                    DesignEngine.LayoutManager.BackgroundLoader.Clear(Network.LoadedJITDependencies);
                }
            }
            foreach (GUILayoutManager j in m_GUILayouts.Values)
            {
                j.Dispose();
            }
            foreach (ConfigLayoutMgr j in m_ConfigLayouts.Values)
            {
                j.Dispose();
            }
            if (m_networkOjb != null)
            {
                if (m_networkOjb.Active)
                {
                    m_networkOjb.StopRunning();
                }
                m_networkOjb.Dispose();
            }
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Progress state shared by all loads: the last reported percentage and the ceiling the
        /// timer may count up to.
        /// </summary>
        static int m_LoadPercentageBase = 0;
        static int m_LoadPercentageLimit = 50;
        /// <summary>
        /// Reports val at once, then lets the timer count up to maxVal. For example,
        /// onPercentChange(50, 75) reports 50, and later ticks report 51 through 75, about 10 ms
        /// apart.
        /// </summary>
        static void onPercentChange(int val, int maxVal) {
            if (m_LoadPercentChange != null)
            {
                m_LoadPercentChange(null, new NetworkDependencyHandler.LoadPercentArgs(val));
            }
            m_LoadPercentageBase = val;
            m_LoadPercentageLimit = maxVal;
        }

        /// <summary>
        /// Each tick adds one percent while below the limit and stays silent once the limit is
        /// reached, until onPercentChange raises it. Elapsed runs on thread-pool threads, so
        /// handlers may be called off the UI thread.
        /// </summary>
        private static void StartLoadingIndicatorTimer() {
            System.Timers.Timer loadingTimer = new System.Timers.Timer();
            loadingTimer.Interval = 10.0;
            loadingTimer.Elapsed += (o, e) => 
            { 
                if( m_LoadPercentageBase < m_LoadPercentageLimit){
                    m_LoadPercentageBase ++;
                    if (m_LoadPercentChange != null)
                    {
                        m_LoadPercentChange(null, new NetworkDependencyHandler.LoadPercentArgs(m_LoadPercentageBase));
                    }
                }                                        
            };
            loadingTimer.Start();
        }

        /// <summary>
        /// Parsed documents keyed by lowercased path, including null entries for files that failed
        /// to load; the cache is shared across all instances.
        /// </summary>
        private static Dictionary<string, XmlDocument> m_cachedXMLFiles = new Dictionary<string, XmlDocument>();
        /// <summary>
        /// Has to be called before loading components where you want to define start up networks, the advantage of clearing the cache is so that data is re-loaded for these start up objects.
        /// </summary>
        public static void ClearXMLCache()
        {
            // Detaches the Network element and both kinds of ConfigurationLayouts element from
            // every cached document, then empties the cache so the next load reparses each file.
            foreach (XmlDocument j in m_cachedXMLFiles.Values)
            {
                // Failed loads are cached as null and skipped here.
                if (j == null) { continue; }
                XmlElement LayoutsRoot = j["Layouts"];
                XmlNode networkRoot = LayoutsRoot["Network"];
                networkRoot.ParentNode.RemoveChild(networkRoot);
                XmlNode configurationRoot = LayoutsRoot.SelectSingleNode("ConfigurationLayouts");
                if (configurationRoot != null) { configurationRoot.ParentNode.RemoveChild(configurationRoot); }
                foreach (XmlNode k in LayoutsRoot.SelectNodes("GUILayouts/ConfigurationLayouts"))
                {
                    k.ParentNode.RemoveChild(k);
                }
            }
          m_cachedXMLFiles.Clear();
        }
        static XmlDocument FileToXmldocument(string fileName)
        {
            // Lowercasing the key makes paths that differ only in case share one entry, while the
            // name as given is still used to load.
            string actFile = fileName.ToLower();
            XmlDocument doc;
            if (!m_cachedXMLFiles.TryGetValue(actFile, out doc))
            {
                try
                {
                    doc = new XmlDocument();
                    // With a null resolver the document does not fetch external resources such as
                    // DTDs while loading.
                    doc.XmlResolver = null;
                    doc.Load(fileName);
                }
                catch (Exception e)
                {
                    Console.WriteLine("Loading a design configuration file failed with error : ", e.Message);
                    doc = null;
                }
                // The result is cached even when it is null, so a failed file is not retried until
                // ClearXMLCache runs.
                m_cachedXMLFiles[actFile] = doc;
            }
            return doc;
        }

        public void LoadConfigLayouts()
        {
            if (m_configuLayoutLoaded) { return; }
            // The top-level ConfigurationLayouts element becomes the Default layout; without it
            // there is no Default, and DefaultConfigLayout returns null.
            XmlNode defaultConfigXML = m_LoadedRootDocument.SelectSingleNode("ConfigurationLayouts");
            if (defaultConfigXML != null)
            {
                AddConfigLayout(defaultConfigXML, DefaultLayoutName);
            }
            // Each match goes through AddConfigLayout(XmlNode), which keys it by the matched
            // element's name and builds it from that element's own ConfigurationLayouts child.
            foreach (XmlNode j in m_LoadedRootDocument.SelectNodes("GUILayouts/ConfigurationLayouts"))
            {                
                AddConfigLayout(j);
            }
            m_configuLayoutLoaded = true;
        }

        public void LoadGUILayouts()
        {
            if (m_guiLayoutLoaded) { return; }
            // The top-level GUILayouts element becomes the Default layout; without it
            // DefaultGUILayout returns null.
            XmlNode defaultGUIXML = m_LoadedRootDocument.SelectSingleNode("GUILayouts");
            if (defaultGUIXML != null)
            {
                AddGUILayout(defaultGUIXML, DefaultLayoutName);
            }
            // Each match is keyed by its element name and built from its own GUILayouts child, so
            // two matches with the same name make AddGUILayout throw.
            foreach (XmlNode j in m_LoadedRootDocument.SelectNodes("GUILayouts/GUILayouts"))
            {               
                AddGUILayout(j);
            }
            m_guiLayoutLoaded = true;
        }
        
        private void AddGUILayout(XmlNode xml, string layoutName)
        {
            // A name already present throws DSEException instead of replacing the existing
            // manager.
            if (m_GUILayouts.ContainsKey(layoutName))
            {
                throw new DSEException("You've added a layout to a GUILayoutManager multiple times, which isnt allowed. can you call clear first?");
            }
            // NewGUILayout passes a null xml here; the manager always receives this instance and
            // the loaded network.
            GUILayoutManager tmp = new GUILayoutManager(this, m_networkOjb, xml);     
            m_GUILayouts[layoutName] = tmp;
        }

        private void AddGUILayout(XmlNode xml)
        {
            AddGUILayout(xml.SelectSingleNode("GUILayouts"), xml.Name);
        }

        public void RenameGuiLayout(string oldLayoutName, string newLayoutName)
        {
            if (String.IsNullOrEmpty(oldLayoutName)) 
            {
                throw new System.ArgumentNullException("Trying to rename a named layout but the original name passed is null");    
            }
            if (String.IsNullOrEmpty(newLayoutName))
            {
                throw new System.ArgumentNullException("Trying to rename a named layout but the new name passed for the rename of " + oldLayoutName + " is null");
            }
            GUILayoutManager existing;
            // Add runs before Remove, so a taken new name makes Add throw ArgumentException and
            // the old entry stays. Renaming to the same name also throws, since that key exists,
            // and an unknown old name throws DSEException.
            if (m_GUILayouts.TryGetValue(oldLayoutName, out existing))
            {
                m_GUILayouts.Add(newLayoutName, existing);
                m_GUILayouts.Remove(oldLayoutName);
            }
            else { throw new DSEException("Attempting to rename the Gui layout: " + oldLayoutName + " but there is no Gui layout with that name"); }
        }

        public void DeleteGuiLayout(string layoutName)
        {
            if (String.IsNullOrEmpty(layoutName)) 
            {
                throw new System.ArgumentNullException("Trying to delete a named layout but the original name passed is null");    
            }
            
            GUILayoutManager existing;
            // An unknown name is ignored. A found manager is disposed before removal, so deleting
            // "Default" leaves DefaultGUILayout returning null.
            if (m_GUILayouts.TryGetValue(layoutName, out existing))
            {
                existing.Dispose();
                m_GUILayouts.Remove(layoutName);
            }            
        }

        /// <summary>
        /// An unknown name is ignored. The entry is added under the new name before removal, so if
        /// the new name is taken Add throws and the old entry stays.
        /// </summary>
        public void RenameConfigLayout(string oldLayoutName, string newLayoutName)
        {
            // Unlike RenameGuiLayout, empty names throw ArgumentException here, and a rename to
            // the same name does nothing.
            if (String.IsNullOrEmpty(oldLayoutName))
            {
                throw new System.ArgumentException("Trying to rename a named layout but the original name passed is null");
            }
            if (String.IsNullOrEmpty(newLayoutName))
            {
                throw new System.ArgumentException("Trying to rename a named layout but the new name passed for the rename of " + oldLayoutName + " is null");
            }
            ConfigLayoutMgr existing;
            if (m_ConfigLayouts.TryGetValue(oldLayoutName, out existing))
            {
                if (oldLayoutName != newLayoutName)
                {
                    m_ConfigLayouts.Add(newLayoutName, existing);
                    m_ConfigLayouts.Remove(oldLayoutName);
                }
            }
        }

        public void DeleteConfigLayout(string layoutName)
        {
            if (String.IsNullOrEmpty(layoutName)) 
            {
                throw new System.ArgumentNullException("Trying to delete a named layout but the original name passed is null");    
            }            
            ConfigLayoutMgr existing;
            // Same rules as DeleteGuiLayout: an unknown name is ignored, and a found manager is
            // disposed and then removed.
            if (m_ConfigLayouts.TryGetValue(layoutName, out existing))
            {
                existing.Dispose();                
                m_ConfigLayouts.Remove(layoutName);
            }
        }

        private void AddConfigLayout(XmlNode xml, string layoutName)
        {
            // Same duplicate rule as AddGUILayout: an existing name throws rather than replacing
            // its manager.
            if (m_ConfigLayouts.ContainsKey(layoutName))
            {
                throw new DSEException("You've added a layout to a GUILayoutManager multiple times, which isnt allowed. can you call clear first?");
            }
            ConfigLayoutMgr tmp = new ConfigLayoutMgr(this, m_networkOjb, xml);
            m_ConfigLayouts[layoutName] = tmp;
        }

        private void AddConfigLayout(XmlNode xml)
        {
            AddConfigLayout(xml.SelectSingleNode("ConfigurationLayouts"), xml.Name);
        }


        /// <summary>
        /// Key under which the top-level layout elements are stored; DefaultGUILayout and
        /// DefaultConfigLayout use the same literal.
        /// </summary>
        public static string DefaultLayoutName
        {
            get
            {
                return "Default";
            }
        }

        /// <summary>
        /// The name of the file this networkconfiguration was loaded from.
        /// </summary>
        public string LoadedFrom { get { return m_LoadedFrom; } }

        public string LoadedFromPath { get { return Path.GetDirectoryName(m_LoadedFrom); } }
        /// <summary>
        /// The network object.
        /// </summary>
        public DesignEngine.NodeNetwork.Core.Network Network { get { return m_networkOjb; } }



        /// <summary>
        /// Obtains the default GUI Layout for the network.
        /// </summary>
        public GUILayoutManager DefaultGUILayout { get { return GUILayout("Default"); } }
        /// <summary>
        /// Gets a GUI Layout with a given name. If there are none with this name null will be returned.
        /// </summary>
        /// <param name="layoutName"></param>
        /// <returns></returns>
        public GUILayoutManager GUILayout(string layoutName)
        {
            GUILayoutManager tmp = null;
            // A null or empty name skips the lookup and returns null; an unknown name also returns
            // null, because TryGetValue leaves tmp null.
            if (!String.IsNullOrEmpty(layoutName) && !m_GUILayouts.TryGetValue(layoutName, out tmp))
            {
                tmp = null;
            }
            return tmp;
        }
        public IEnumerable<GUILayoutManager> GUILayouts
        {
            get
            {
                // Returns the dictionary's live view, so it reflects later adds, renames and
                // deletes, and enumerating it while one happens throws InvalidOperationException.
                return m_GUILayouts.Values;
            }
        }

        public IEnumerable<string> GUILayoutNames { get { return m_GUILayouts.Keys; } }

        public ConfigLayoutMgr ConfigLayout(string layoutName)
        {
            ConfigLayoutMgr tmp = null;
            if (!String.IsNullOrEmpty(layoutName) && !m_ConfigLayouts.TryGetValue(layoutName, out tmp))
            {
                tmp = null;
            }
            return tmp;
        }
        public ConfigLayoutMgr DefaultConfigLayout
        {
            get { return ConfigLayout("Default"); }
        }
        public IEnumerable<ConfigLayoutMgr> ConfigLayouts
        {
            get
            {
                return m_ConfigLayouts.Values;
            }
        }

        public IEnumerable<string> ConfigLayoutNames { get { return m_ConfigLayouts.Keys; } }

        public void NewConfigLayout(string layoutName)
        {
            // An existing name throws DSEException; the new manager is built with no XML.
            AddConfigLayout((XmlNode)null, layoutName);
        }
        public void NewGUILayout(string layoutName)
        { 
             AddGUILayout((XmlNode)null, layoutName);     
        }

   
        /// <summary>
        /// Replaces the whole document with a Layouts root. That root holds the Network element
        /// written by the network and a NodeLayoutRegions element with GUILayouts and
        /// ConfigurationLayouts children, and each layout's key becomes its element name there.
        /// </summary>
        public void SaveToXML(XmlDocument document, bool getCurrentState = false)
        {
            // Clearing first means the output holds only this manager's current state.
            document.RemoveAll();
            XmlElement rootLayouts = document.CreateElement("Layouts");
            document.AppendChild(rootLayouts);
            XmlElement networkElement = document.CreateElement("Network");
            rootLayouts.AppendChild(networkElement);
            m_networkOjb.SaveNetworkTo(networkElement);
            XmlElement nodeLayoutRegsion = document.CreateElement("NodeLayoutRegions");
            rootLayouts.AppendChild(nodeLayoutRegsion);
            XmlElement GUILayoutRegion = document.CreateElement("GUILayouts");
            nodeLayoutRegsion.AppendChild(GUILayoutRegion);
            foreach (KeyValuePair<string, GUILayoutManager> j in m_GUILayouts)
            {
                XmlElement GUILayoutElement = document.CreateElement(j.Key);
                GUILayoutRegion.AppendChild(GUILayoutElement);
                j.Value.SaveLayoutTo(GUILayoutElement);
            }
            {
                XmlElement ConfigurationLayoutsRegion = document.CreateElement("ConfigurationLayouts");
                nodeLayoutRegsion.AppendChild(ConfigurationLayoutsRegion);
                foreach (KeyValuePair<string, ConfigLayoutMgr> j in m_ConfigLayouts)
                {
                    XmlElement ConfigurationLayoutElement = document.CreateElement(j.Key);
                    ConfigurationLayoutsRegion.AppendChild(ConfigurationLayoutElement);
                    j.Value.SaveLayoutTo(ConfigurationLayoutElement);
                }
            }
        }

        /// <summary>
        /// Builds an empty-network skeleton with the same NodeLayoutRegions shape SaveToXML writes.
        /// It has one Default GUI layout holding a NetworkViewportLayout and one Default
        /// configuration layout holding ConfiguredNodes.
        /// </summary>
        public static XmlDocument CreateEmptyXML()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement rootLayouts = doc.CreateElement("Layouts");
            doc.AppendChild(rootLayouts);
            XmlElement networkElement = doc.CreateElement("Network");
            rootLayouts.AppendChild(networkElement);

            XmlElement nodeLayoutRegsion = doc.CreateElement("NodeLayoutRegions");
            rootLayouts.AppendChild(nodeLayoutRegsion);
            XmlElement GUILayoutRegion = doc.CreateElement("GUILayouts");
            nodeLayoutRegsion.AppendChild(GUILayoutRegion);
            XmlElement defaultGui = doc.CreateElement("Default");
            GUILayoutRegion.AppendChild(defaultGui);
            XmlElement viewport = doc.CreateElement("NetworkViewportLayout");
            defaultGui.AppendChild(viewport);

            XmlElement NetworkConfiguration = doc.CreateElement("ConfigurationLayouts");
            nodeLayoutRegsion.AppendChild(NetworkConfiguration);
            XmlElement defaultNetConf = doc.CreateElement("Default");
            NetworkConfiguration.AppendChild(defaultNetConf);
            XmlElement cNodes = doc.CreateElement("ConfiguredNodes");
            defaultNetConf.AppendChild(cNodes);
           
            return doc;
        }

        public void Save(string filename)
        {
            XmlDocument doc = new XmlDocument();
          
            // The filename is set before serialising, so SaveNetworkTo runs with the new name; the
            // document is then written directly to that path.
            m_networkOjb.NetworkFilename = filename;
            SaveToXML(doc);
            doc.Save(filename);
        }

        
    }

}
