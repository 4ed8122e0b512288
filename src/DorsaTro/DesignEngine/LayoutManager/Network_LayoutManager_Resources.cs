namespace DorsaTro.DesignEngine.LayoutManager
	{
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;
	using System.Threading;
	using System.CodeDom.Compiler;
	using DorsaTro.Internationalization.Resources;

	/// <summary>
	///   Localization Resources, (en-ca)
	/// </summary>
	[GeneratedCode ("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.6.0.0")]
	[DebuggerNonUserCode]
	public class Network_LayoutManager_Resources
		{
		#region Resource Manager

		private static ResourceManager _resourceManager;

		private static object _internalSyncObject;

		private static CultureInfo _resourceCulture;

		public Network_LayoutManager_Resources ()
			{
			}

		public static object InternalSyncObject
			{
			get
				{
				if (_internalSyncObject == null)							
				   Interlocked.CompareExchange (ref _internalSyncObject, new object (), null);
				return _internalSyncObject;
				}
			}

		/// <summary>
		///   Returns the cached Resource Manager instance used by this class.
		///   Advanced
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public static ResourceManager ResourceManager
			{
			get {
				if (_resourceManager == null)
					{
					Monitor.Enter (InternalSyncObject);
					try {
						if (_resourceManager == null)
#pragma warning disable 436
							_resourceManager = PELRETOResources.Resources(typeof(Network_LayoutManager_Resources), "DorsaTro.DesignEngine.LayoutManager.Network_LayoutManager_Resources").Manager;
#pragma warning restore 436
						}
					finally {
						Monitor.Exit (InternalSyncObject);
						}
					}
				return _resourceManager;
				}
			}

		/// <summary>
		///   Override the current thread's CurrentUICulture property for all resource lookups 
		///   using this strongly typed resource class. Advanced
		/// </summary>
		[EditorBrowsable (EditorBrowsableState.Advanced)]
		public static CultureInfo Culture
			{
			get { return _resourceCulture; }
			set { _resourceCulture = value; }
			}
		#endregion
		#region Entries
		public static string ExpansionConfigurationTransferError {
			get { return ResourceManager.GetString ("ExpansionConfigurationTransferError", _resourceCulture); }
			}

		public static string InvalidConfiguration
			{
			get { return ResourceManager.GetString ("InvalidConfiguration", _resourceCulture); }
			}
		public static string TheExpansionConfigurationIsInvalid
			{
			get { return ResourceManager.GetString ("TheExpansionConfigurationIsInvalid", _resourceCulture); }
			}
		public static string TheExpansionConfigurationIsTheWrongVersion
			{
			get { return ResourceManager.GetString ("TheExpansionConfigurationIsTheWrongVersion", _resourceCulture); }
			}
		public static string TransferringExpansionModuleConfiguration {
			get { return ResourceManager.GetString ("TransferringExpansionModuleConfiguration", _resourceCulture); }
			}
		#endregion

		#region ResourceNames
		public class ResourceNames
			{
			public const string ExpansionConfigurationTransferError = "ExpansionConfigurationTransferError";
			public const string InvalidConfiguration = "InvalidConfiguration";
			public const string TheExpansionConfigurationIsInvalid = "TheExpansionConfigurationIsInvalid";
			public const string TheExpansionConfigurationIsTheWrongVersion = "TheExpansionConfigurationIsTheWrongVersion";
			public const string TransferringExpansionModuleConfiguration = "TransferringExpansionModuleConfiguration";
			}
		#endregion
		}
	}
