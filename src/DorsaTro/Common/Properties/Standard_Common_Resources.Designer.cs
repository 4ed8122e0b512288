namespace DorsaTro.Common.Properties
{
    using System;
    
    
    /// <summary>
    ///    A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
#pragma warning disable 1591

    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Standard_Common_Resources
    {
        
        private static global::System.Resources.ResourceManager _resourceManager;

        private static object _internalSyncObject;

        private static global::System.Globalization.CultureInfo _resourceCulture;

        /// <summary>
        ///    Initializes a new instance of <see cref="Standard_Common_Resources" /> class.
        /// </summary>
        public Standard_Common_Resources()
        {
        }

        /// <summary>
        ///    Gets an object that can be used to synchronize access to the resources.
        /// </summary>
        public static object InternalSyncObject
        {
            get
            {
                if (object.ReferenceEquals(null, _internalSyncObject))
                {
                    System.Threading.Interlocked.CompareExchange(ref _internalSyncObject, new object(), null);
                }

                return _internalSyncObject;
            }
        }

        /// <summary>
        ///     Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(null, _resourceManager))
                {
                    lock (InternalSyncObject)
                    {
                        if (object.ReferenceEquals(null, _resourceManager))
                        {
                            _resourceManager = DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(DorsaTro.Common.Properties.Standard_Common_Resources), "DorsaTro.Common.Properties.Standard_Common_Resources").Manager;
                        }
                    }
                }

                return _resourceManager;
            }
        }
        
        /// <summary>
        ///     Overrides the current thread's CurrentUICulture property for all
        ///     resource lookups using this strongly typed resource class.
        /// </summary>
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

        /// <summary>
        ///    Looks up a localized string similar to Admin.
        /// </summary>
        public static string AdminUserName
        {
            get
            {
                return ResourceManager.GetString("AdminUserName", _resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to New User.
        /// </summary>
        public static string NewUserName
        {
            get
            {
                return ResourceManager.GetString("NewUserName", _resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to New User {0}.
        /// </summary>
        public static string NewUserN
        {
            get
            {
                return ResourceManager.GetString("NewUserN", _resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to No user names created.
        /// </summary>
        public static string NoUserNamesCreated
        {
            get
            {
                return ResourceManager.GetString("NoUserNamesCreated", _resourceCulture);
            }
        }

        /// <summary>
        ///    Looks up a localized string similar to Unknown CAN engine fault code {0}.
        /// </summary>
        public static string UnknownCANEngineFaultCode
        {
            get
            {
                return ResourceManager.GetString("UnknownCANEngineFaultCode", _resourceCulture);
            }
        }
    }
}
#pragma warning restore 1591
