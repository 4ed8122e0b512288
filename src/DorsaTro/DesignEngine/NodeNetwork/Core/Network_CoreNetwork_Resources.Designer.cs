namespace DorsaTro.DesignEngine.NodeNetwork.Core 
{
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.6.0.0"), global::System.Diagnostics.DebuggerNonUserCodeAttribute(), global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Network_CoreNetwork_Resources
    {

        private static global::System.Resources.ResourceManager _resourceManager;

        private static object _internalSyncObject;

        public static object InternalSyncObject
        {
            get
            {
                if ((_internalSyncObject == null))
                {
                    global::System.Threading.Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                }
                return _internalSyncObject;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if ((_resourceManager == null))
                {
					global::System.Threading.Monitor.Enter(global::DorsaTro.DesignEngine.NodeNetwork.Core.Network_CoreNetwork_Resources.InternalSyncObject);
					try
					{
						if ((_resourceManager == null))
						{
							_resourceManager = global::DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(Network_CoreNetwork_Resources), global::DorsaTro.DesignEngine.NodeNetwork.Core.StringDecoder.Decode("FSQ6MAJNOCckKyFFEw==", 1935482488)).Manager;
						}
					}
					finally
					{
						global::System.Threading.Monitor.Exit(global::DorsaTro.DesignEngine.NodeNetwork.Core.Network_CoreNetwork_Resources.InternalSyncObject);
					}
                }
                return _resourceManager;
            }
        }

        private static global::System.Globalization.CultureInfo _resourceCulture;

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture
        {
            get
            {
                return _resourceCulture;
            }
            set
            {
                _resourceCulture = value;
            }
        }

        public static string Error
        {
            get
            {
                return ResourceManager.GetString(global::DorsaTro.DesignEngine.NodeNetwork.Core.StringDecoder.Decode("CkspFRA0GA==", -1926784762), _resourceCulture);
            }
        }

        public static string ErrorThereAreOtherUnrecoverableErrors
        {
            get
            {
                return ResourceManager.GetString(global::DorsaTro.DesignEngine.NodeNetwork.Core.StringDecoder.Decode("CkspFRA0GDtfCQogMRFqJUlXKggtViJfCw==", -61685164), _resourceCulture);
            }
        }

        public static string Warning
        {
            get
            {
                return ResourceManager.GetString(global::DorsaTro.DesignEngine.NodeNetwork.Core.StringDecoder.Decode("FkEqKwNpPB8MAS0=", -1663486963), _resourceCulture);
            }
        }

        public class ResourceNames
        {

            public const string Error = "Error";

            public const string ErrorThereAreOtherUnrecoverableErrors = "ErrorThereAreOtherUnrecoverableErrors";

            public const string Warning = "Warning";
        }
    }
}
