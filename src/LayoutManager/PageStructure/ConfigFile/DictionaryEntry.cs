namespace LayoutManager.PageStructure.ConfigFile
	{
	using System;
	using System.IO;

	/// <summary>
	/// A single entry in a <see cref="ConfigDictionary"/>.
	/// May hold a message explaining why the configuration
	/// file could not be read or a <see cref="MemoryStream"/>
	/// containing the results of successfully reading a cofiguration
	/// file.
	/// </summary>
	public class DictionaryEntry : IDisposable
		{
		#region Fields
		/// <summary>
		/// The MemoryStream containing the configuration file
		/// or null if the configuration file transfer failed.
		/// </summary>
		private MemoryStream m_ms;
		/// <summary>
		/// The error message if reading the configuration file failed, otherwise empty
		/// </summary>
		private string m_errorMessage;
		#endregion

		#region Constructors
		/// <summary>
		/// Construct a dictionary entry
		/// </summary>
		public DictionaryEntry(MemoryStream ms, string errorMessage)
			{
			// Either the stream or the error message is expected to be set; both may be empty for
			// a root-style entry.
			m_ms = ms;
			m_errorMessage = errorMessage;
			}
		public DictionaryEntry(MemoryStream ms) : this(ms, string.Empty)
			{
			}
		public DictionaryEntry(string errorMessage) : this(null, errorMessage)
			{
			}
		#endregion
		#region Properties
		public MemoryStream Stream
			{
			get { return m_ms; }
			// Settable so ConfigDictionary can drop the stream to save space; the replaced stream
			// is not disposed here.
			set { m_ms = value; }
			}
		public string ErrorMessage
			{
			get { return m_errorMessage; }
			}
		#endregion
		/// <summary>
		/// Only the stream is released; the entry can still report its error message afterwards.
		/// </summary>
		public void Dispose()
			{
			if (m_ms != null)
				m_ms.Dispose();
			}
		}
	}
