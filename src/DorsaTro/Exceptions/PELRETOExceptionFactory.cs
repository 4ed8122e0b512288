using System;
using System.Globalization;
using System.Threading;

namespace DorsaTro.Exceptions
{
	/// <summary>
	/// Create different types of PELRETO exceptions.
	/// </summary>
	public static class PELRETOExceptionFactory
	{
		/// <summary>
		/// English language exception creation option.
		/// </summary>
		public enum Language
		{
			/// <summary>
			/// Create an English language exception.
			/// </summary>
			English = 0,
			/// <summary>
			/// Create a system default (localized) language exception.
			/// </summary>
			Localized = 1,
		}
		/// <summary>
		/// Defaults to the invariant culture, so English requests switch the UI culture to
		/// invariant while the exception is built.
		/// </summary>
		private static CultureInfo m_exceptionCulture = CultureInfo.InvariantCulture;
		/// <summary>
		/// Holds the UI culture to put back; null means the thread was not switched and nothing is
		/// restored.
		/// </summary>
		[ThreadStatic]
		private static CultureInfo m_originalCulture;

		/// <summary>
		/// Switch the exception culture.  Unusual to do this.  For testing only.
		/// </summary>
		public static CultureInfo ExceptionCulture
		{
			get
			{
				return m_exceptionCulture;
			}
			set
			{
				m_exceptionCulture = value;
			}
		}
		/// <summary>
		/// Create a DSEException with the specified message text.
		/// </summary>
		/// <param name="message">Message text for exception.</param>
		/// <returns>The new exception.</returns>
		public static DSEException CreateException(string message)
		{
			return new DSEException(message);
		}
		/// <summary>
		/// Create a DSEException.  The substitute values are processed using localized
		/// ToString methods or the InvariantCulture property value.
		/// </summary>
		/// <param name="message">The message text file resource identifier. For example,
		/// "M146001" for local, or "E146001" for English text.</param>
		/// <param name="substitutes">Substitute values for the format variables.</param>
		/// <returns>The resulting exception.</returns>
		public static DSEException CreateException(string message, params object[] substitutes)
		{
			return new DSEException(message, substitutes);
		}
		/// <summary>
		/// Create a DSEException with the specified message text and an exception.
		/// </summary>
		/// <param name="message">The message text file resource identifier. For example,
		/// "M146001" for local, or "E146001" for English text.</param>
		/// <param name="lang">Selection between Local or English messages.</param>
		/// <param name="innerException">The exception to link to the new exception.</param>
		/// <returns>The new exception.</returns>
		public static DSEException CreateException(string message, Language lang, Exception innerException)
		{
			// The thread's UI culture is switched only while the exception is constructed, so its
			// message is resolved in the exception culture.
			if (lang == Language.English)
			{
				SetExceptionCulture();
			}
			DSEException ex = new DSEException(message, innerException);
			// Restore runs only on the English path; if the constructor throws, the switched
			// culture stays on the thread.
			if (lang == Language.English)
			{
				RestoreCulture();
			}
			return ex;
		}
		/// <summary>
		/// Create a custom exception of any type, provided it is derived from Exception.
		/// </summary>
		/// <param name="lang">Whether the message is English or Locale specific.</param>
		/// <param name="type">Type of the exception to create.</param>
		/// <returns>The new exception.</returns>
		public static System.Exception CreateException(Language lang, Type type)
		{
#pragma warning disable 219, 168
			Object obj;
#pragma warning restore 219, 168

			if (lang == Language.English)
			{
				SetExceptionCulture();
			}
			// The finally block restores the caller's UI culture even when CreateInstance throws
			// or the type check fails.
			try
			{
				obj = Activator.CreateInstance(type);
				// The instance is created before this check, so a non-exception type still runs
				// its constructor.
				if (!(obj is System.Exception))
				{
					throw new ArgumentException("Type must be derived from System.Exception class");
				}
			}
			finally
			{
				if (lang == Language.English)
				{
					RestoreCulture();
				}
			}
			return (System.Exception)obj;
		}
		/// <summary>
		/// Create a custom exception of any type, provided it is derived from Exception.
		/// </summary>
		/// <param name="lang">Whether the message is English or Locale specific.</param>
		/// <param name="type">Type of the exception to create.</param>
		/// <param name="parms">The custom set of exception constructor parameters.</param>
		/// <returns>The new exception.</returns>
		public static System.Exception CreateException(Language lang, Type type, params object[] parms)
		{
#pragma warning disable 219, 168
			Object obj;
#pragma warning restore 219, 168

			if (lang == Language.English)
			{
				SetExceptionCulture();
			}
			try
			{
				// The constructor is chosen by the runtime types of parms; no match throws
				// MissingMethodException, and the culture is still restored.
				obj = Activator.CreateInstance(type, parms);
				if (!(obj is System.Exception))
				{
					throw new ArgumentException("Type must be derived from System.Exception class");
				}
			}
			finally
			{
				if (lang == Language.English)
				{
					RestoreCulture();
				}
			}
			return (System.Exception)obj;
		}

		/// <summary>
		/// Skips the switch when the names already match, leaving m_originalCulture null so
		/// RestoreCulture does nothing.
		/// </summary>
		private static void SetExceptionCulture()
		{
			// Per-thread state: nested set calls on the same thread lose the first saved value.
			m_originalCulture = null;
			if (Thread.CurrentThread.CurrentUICulture.Name != m_exceptionCulture.Name)
			{
				m_originalCulture = Thread.CurrentThread.CurrentUICulture;
				Thread.CurrentThread.CurrentUICulture = m_exceptionCulture;
			}
		}

		private static void RestoreCulture()
		{
			if (m_originalCulture != null)
			{
				Thread.CurrentThread.CurrentUICulture = m_originalCulture;
				// Cleared so a second restore cannot reapply a stale culture.
				m_originalCulture = null;
			}
		}
	}
}
