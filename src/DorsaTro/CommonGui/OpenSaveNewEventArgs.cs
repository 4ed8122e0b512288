//
// OpenSaveNewEventArgs.cs - Various event arguments.
//

using System;

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// The event arguments used on an open document request - within a OpenSaveNewHandler.
	/// </summary>
	public class OpenEventArgs : EventArgs
	{
		/// <summary>
		/// The name of the new file.
		/// </summary>
		public readonly string FileName;

		/// <summary>
		/// An object tag may be defined to the user.
		/// </summary>
		public readonly object Tag;

		/// <summary>
		/// On return, if the open has failed, set this flag to false.
		/// Otherwise keep it as is to indicate a successful open.
		/// The default if not set is true - and thus verbose.
		/// </summary>
		public bool OpenOK = true;

		/// <summary>
		/// Initialise a open document event argument object.
		/// </summary>
		/// <param name="fileName">The name of the file to open.</param>
		/// <param name="tag">Additional object that can be passed by requester.</param>
		public OpenEventArgs(string fileName, object tag)
		{
			// Both fields are readonly and set only here.
			FileName = fileName;
			Tag = tag;
		}
	}

	/// <summary>
	/// The event arguments provided during a save document event request - within a OpenSaveNewHandler.
	/// </summary>
	public class SaveEventArgs : EventArgs
	{
		/// <summary>
		/// The name of the document to save to.
		/// </summary>
		public readonly string FileName;

		/// <summary>
		/// An object tag may be defined to the user.
		/// </summary>
		public readonly object Tag;

		/// <summary>
		/// Initialise a save document event argument object.
		/// </summary>
		/// <param name="fileName">The name of the file to save to.</param>
		/// <param name="tag">Additional object that can be passed by requester.</param>
		public SaveEventArgs(string fileName, object tag)
		{
			FileName = fileName;
			Tag = tag;
		}
	}

	/// <summary>
	/// The event arguments provided during a new document event request - within a OpenSaveNewHandler.
	/// </summary>
	public class NewEventArgs : EventArgs
	{
		/// <summary>
		/// An object tag may be defined to the user.
		/// </summary>
		public readonly object Tag;

		/// <summary>
		/// On return, set this flag to true to indicate a successful new document.
		/// The default if not set is false.
		/// </summary>
		public bool Flag;

		/// <summary>
		/// Initialise a new document event argument object.
		/// </summary>
		/// <param name="tag">Additional object that can be passed by requester.</param>
		public NewEventArgs(object tag)
		{
			// Flag is left false, so a handler must set it explicitly to report success.
			Tag = tag;
		}
	}

	/// <summary>
	/// Used to determine whether or not the document can be save by a title.
	/// </summary>
	public class FlagEventArgs : EventArgs
	{
		/// <summary>
		/// When being asked whether the document can be saved, set the return flag
		/// to true unless having null FileName. Set to false by default.
		/// </summary>
		public bool Flag;

		/// <summary>
		/// Create a new FlagEventArgs object.
		/// </summary>
		public FlagEventArgs()
			: base()
		{
		}
	}

	/// <summary>
	/// The event arguments relating to an event with a save message string.
	/// </summary>
	public class SaveMessageEventArgs : EventArgs
	{
		/// <summary>
		/// A message string to use - could be null or empty if not set.
		/// </summary>
		public string SaveMessage;

		/// <summary>
		/// Create a new object.
		/// </summary>
		/// <param name="saveMessage">The message that can be shown to the user if required and can be modified
		/// by the calling program.</param>
		public SaveMessageEventArgs(string saveMessage)
		{
			// The field is public and writable so a handler can replace the message before it is
			// shown.
			SaveMessage = saveMessage;
		}
	}
}
