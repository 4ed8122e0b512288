namespace DorsaTro.CommonGui.Properties;


/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("DMKSoftware.CodeGenerators.Tools.StronglyTypedResourceBuilderEx", "2.6.0.0")][global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
public class Network_CommonGUI_Resources
{
	//
	// Private data
	//
	private static global::System.Resources.ResourceManager resourceManager;
	
	private static object syncRoot;
	
	private static global::System.Globalization.CultureInfo resourceCulture;
	
	
	//
	// Constructors
	//
	public Network_CommonGUI_Resources()
	{
	}

	/// <summary>
	///   Returns the object used to synchronize creation of the ResourceManager instance.
	/// </summary>
	public static object InternalSyncObject {
		get {
			if ((syncRoot == null))
			{
				global::System.Threading.Interlocked.CompareExchange(ref syncRoot, new object(), null);
			}
			return syncRoot;
		}
	}
	
	/// <summary>
	///   Returns the cached ResourceManager instance used by this class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	public static global::System.Resources.ResourceManager ResourceManager {
		get {
			if ((resourceManager == null))
			{
				lock (InternalSyncObject)
				{
					if ((resourceManager == null))
					{
						resourceManager = global::DorsaTro.Internationalization.Resources.PELRETOResources.Resources(typeof(Properties.Network_CommonGUI_Resources), "DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources").Manager;
					}
				}
			}
			return resourceManager;
		}
	}
	
	/// <summary>
	///   Overrides the current thread's CurrentUICulture property for all
	///   resource lookups using this strongly typed resource class.
	/// </summary>
	[global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
	public static global::System.Globalization.CultureInfo Culture {
		get {
			return resourceCulture;
		}
		set {
			resourceCulture = value;
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to XSL files (*.xsl)|*.xsl.
	/// </summary>
	public static string FileFilter_Xsl {
		get {
			return ResourceManager.GetString("FileFilter_Xsl", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Please send the file to your supplier..
	/// </summary>
	public static string PleaseSendFile {
		get {
			return ResourceManager.GetString("PleaseSendFile", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Abort.
	/// </summary>
	public static string Abort {
		get {
			return ResourceManager.GetString("Abort", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Electrical Trip.
	/// </summary>
	public static string AlarmState_ElectricalTrip {
		get {
			return ResourceManager.GetString("AlarmState_ElectricalTrip", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Shutdown.
	/// </summary>
	public static string AlarmState_Shutdown {
		get {
			return ResourceManager.GetString("AlarmState_Shutdown", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Warning.
	/// </summary>
	public static string AlarmState_Warning {
		get {
			return ResourceManager.GetString("AlarmState_Warning", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Cancel.
	/// </summary>
	public static string Cancel {
		get {
			return ResourceManager.GetString("Cancel", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to All (*.*)|*.*.
	/// </summary>
	public static string FileFilter_All {
		get {
			return ResourceManager.GetString("FileFilter_All", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Pdf (*.pdf)|*.pdf.
	/// </summary>
	public static string FileFilter_Pdf {
		get {
			return ResourceManager.GetString("FileFilter_Pdf", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Wav (*.wav)|*.wav.
	/// </summary>
	public static string FileFilter_Wav {
		get {
			return ResourceManager.GetString("FileFilter_Wav", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Cells (*.xls)|*.xls.
	/// </summary>
	public static string FileFilter_Xls {
		get {
			return ResourceManager.GetString("FileFilter_Xls", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Xml (*.xml)|*.xml.
	/// </summary>
	public static string FileFilter_Xml {
		get {
			return ResourceManager.GetString("FileFilter_Xml", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap Filter2HS {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("Filter2HS", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Ignore.
	/// </summary>
	public static string Ignore {
		get {
			return ResourceManager.GetString("Ignore", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap NewDocumentHS {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("NewDocumentHS", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to No.
	/// </summary>
	public static string No {
		get {
			return ResourceManager.GetString("No", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to None.
	/// </summary>
	public static string None {
		get {
			return ResourceManager.GetString("None", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to OK.
	/// </summary>
	public static string OK {
		get {
			return ResourceManager.GetString("OK", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap page_white_acrobat {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("page_white_acrobat", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap page_white_excel {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("page_white_excel", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap PrintHS {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PrintHS", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap PrintPreviewHS {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("PrintPreviewHS", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized resource of type System.Drawing.Bitmap.
	/// </summary>
	public static global::System.Drawing.Bitmap RelationshipsHS {
		get {
			return ((global::System.Drawing.Bitmap)(ResourceManager.GetObject("RelationshipsHS", resourceCulture)));
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Retry.
	/// </summary>
	public static string Retry {
		get {
			return ResourceManager.GetString("Retry", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Row Count.
	/// </summary>
	public static string RowCount {
		get {
			return ResourceManager.GetString("RowCount", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Save Changes.
	/// </summary>
	public static string SaveChanges {
		get {
			return ResourceManager.GetString("SaveChanges", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to The file &apos;{0}&apos; has changed.
	///Do you wish to save the changes?.
	/// </summary>
	public static string TheFileHasChangedDoYouWishToSave {
		get {
			return ResourceManager.GetString("TheFileHasChangedDoYouWishToSave", resourceCulture);
		}
	}
	
	/// <summary>
	///   Looks up a localized string similar to Yes.
	/// </summary>
	public static string Yes {
		get {
			return ResourceManager.GetString("Yes", resourceCulture);
		}
	}

	/// <summary>
	/// This class contains the resource names as constants.
	/// </summary>
	public class ResourceNames
	{
		public const string Abort = "Abort";
		public const string AlarmState_ElectricalTrip = "AlarmState_ElectricalTrip";
		public const string AlarmState_Shutdown = "AlarmState_Shutdown";
		public const string AlarmState_Warning = "AlarmState_Warning";
		public const string Cancel = "Cancel";
		public const string FileFilter_All = "FileFilter_All";
		public const string FileFilter_Pdf = "FileFilter_Pdf";
		public const string FileFilter_Wav = "FileFilter_Wav";
		public const string FileFilter_Xls = "FileFilter_Xls";
		public const string FileFilter_Xml = "FileFilter_Xml";
		public const string Filter2HS = "Filter2HS";
		public const string Ignore = "Ignore";
		public const string NewDocumentHS = "NewDocumentHS";
		public const string No = "No";
		public const string None = "None";
		public const string OK = "OK";
		public const string page_white_acrobat = "page_white_acrobat";
		public const string page_white_excel = "page_white_excel";
		public const string PrintHS = "PrintHS";
		public const string PrintPreviewHS = "PrintPreviewHS";
		public const string RelationshipsHS = "RelationshipsHS";
		public const string Retry = "Retry";
		public const string RowCount = "RowCount";
		public const string SaveChanges = "SaveChanges";
		public const string TheFileHasChangedDoYouWishToSave = "TheFileHasChangedDoYouWishToSave";
		public const string Yes = "Yes";
	}
}
