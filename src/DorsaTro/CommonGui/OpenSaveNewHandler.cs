using System.IO;
using System.Windows.Forms;

using DorsaTro.PELRETOThreading;
using DorsaTro.Extensions;

namespace DorsaTro.CommonGui
{
	/// <summary>
	/// Handles the open, save, new and close routines of a document.
	/// </summary>
	/// <remarks>
	/// <para>This OpenSaveNewHandler handles common functionality required by many user
	///  controls and forms that need to open a file to edit, or save a newly created file
	/// . The class contains functionality to:</para>
	/// <list type="number">
	/// <item><description>Open a file either directly or via a file open dialog.</description></item>
	/// <item><description>Initialise the object so that a new file can be created.</description></item>
	/// <item><description>Save a previously opened or newly created file either directly or via a save as dialog.</description></item>
	/// <item><description>Close an open file.</description></item>
	/// <item><description>Check to see if a file has been modified and then optionally close open it (e.g. to
	/// inform the user prior to an exit of the parent application).</description></item>
	/// </list>
	/// <para>
	/// More detail on the operation and expected sequence of calls to the class are provided in the
	/// methods within this class. Note that this class is not thread-safe. If it is to be called from
	/// different threads, then calls must be 'marshalled' into a single thread.
	/// </para>
	/// </remarks>
	public abstract class OpenSaveNewHandler : System.IDisposable
	{
		#region YesNoCancel

		/// <summary>
		/// Modified choices on whether or not to save when closing or
		/// opening an existing file when existing filenmae is not empty and 'dirty'.
		/// </summary>
		public enum YesNoCancel
		{
			/// <summary>
			/// Save the Current file.
			/// </summary>
			Yes,

			/// <summary>
			/// Do not save the current file and carry on as
			/// requested.
			/// </summary>
			No,

			/// <summary>
			/// Do not carry out the open, new or close request
			/// and keep the current document open.
			/// </summary>
			Cancel
		}

		#endregion YesNoCancel

		#region Fields

		/// <summary>
		/// The file name for the current opened or newly selected file.
		/// </summary>
		private string currentFileName;

		/// <summary>
		/// The dialog information for open file dialogs.
		/// </summary>
		private DialogInfo openDialogInfo;

		/// <summary>
		/// The dialog information for save file dialogs.
		/// </summary>
		private DialogInfo saveDialogInfo;

		/// <summary>
		/// Called whenever the filename changes.
		/// </summary>
		private System.EventHandler<OpenSaveEventArgs> filenameChanged;

		#endregion Fields

		#region Event Handlers

		/// <summary>
		/// Copies the shared settings onto either dialog type, so open and save dialogs stay
		/// consistent. CheckPathExists makes the dialog reject a folder that does not exist before
		/// it returns OK.
		/// </summary>
		private static void ApplyDialogInfo(FileDialog dialog, DialogInfo info)
		{
			dialog.DefaultExt = info.DefaultExt;
			dialog.Title = info.DialogTitle;
			dialog.Filter = info.FileFilter;
			dialog.InitialDirectory = info.InitialDir;
			dialog.CheckPathExists = true;
		}

		#endregion Event Handlers

		#region Public Events

		/// <summary>
		/// Event that is raised whenever the <see cref="CurrentFilename"/> changes.
		/// </summary>
		public event System.EventHandler<OpenSaveEventArgs> FilenameChanged
		{
			// Lock-free add: the combined delegate is only stored if the field still holds the
			// value it was built from; otherwise the loop retries with the newer value, so a
			// handler added concurrently is not lost.
			add
			{
				// Add the event handler.
				System.EventHandler<OpenSaveEventArgs> tempRef_filenameChanged = filenameChanged;
				System.EventHandler<OpenSaveEventArgs> original_filenameChanged;
				do
				{
					original_filenameChanged = tempRef_filenameChanged;
					System.EventHandler<OpenSaveEventArgs> combined = (System.EventHandler<OpenSaveEventArgs>) System.Delegate.Combine(original_filenameChanged, value);
					tempRef_filenameChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler<OpenSaveEventArgs>>(ref filenameChanged, combined, original_filenameChanged);
				} while (tempRef_filenameChanged != original_filenameChanged);
			}
			// Same compare-and-retry pattern as add, so a concurrent add or remove cannot be
			// overwritten by this removal.
			remove
			{
				// Remove the event handler.
				System.EventHandler<OpenSaveEventArgs> tempRef_filenameChanged = filenameChanged;
				System.EventHandler<OpenSaveEventArgs> original_filenameChanged;
				do
				{
					original_filenameChanged = tempRef_filenameChanged;
					System.EventHandler<OpenSaveEventArgs> removed = (System.EventHandler<OpenSaveEventArgs>) System.Delegate.Remove(original_filenameChanged, value);
					tempRef_filenameChanged = System.Threading.Interlocked.CompareExchange<System.EventHandler<OpenSaveEventArgs>>(ref filenameChanged, removed, original_filenameChanged);
				} while (tempRef_filenameChanged != original_filenameChanged);
			}
		}

		#endregion Public Events

		#region Constructor and Dispose

		/// <summary>
		/// Constructs a OpenSaveNewHandler object with the specified file open dialog
		/// information and file save dialog information.
		/// </summary>
		/// <param name="openFileDialog">A DialogInfo object that defines the settings for
		/// the open file dialog.</param>
		/// <param name="saveFileDialog">A DialogInfo object that defines the settings for
		/// the save as file dialog.</param>
		protected OpenSaveNewHandler(DialogInfo openFileDialog, DialogInfo saveFileDialog)
			: base()
		{
			// Membership data.
			this.openDialogInfo = openFileDialog;
			this.saveDialogInfo = saveFileDialog;

			// Clear the file name.
			SetFile(null);
		}

		/// <summary>
		/// Dispose the object.
		/// </summary>
		public void Dispose()
		{
		}

		#endregion Constructor and Dispose

		#region Abstract Methods To Persist the Activity

		/// <summary>
		/// This is called to determine whether the current file resource has changed and requires saving.
		/// An example implementation will be something along the lines of 
		/// <code>
		/// return document.Dirty;
		/// 
		/// </code>
		/// </summary>
		/// <returns>True if the current resource has changed and requires saving. Otherwise return false.</returns>
		protected abstract bool HasChanged();

		/// <summary>
		/// This is called when the user requests that a new resouce is created.
		/// An example implementation would be something along the lines of 
		/// <code>
		/// Document.Unit = unit;
		/// return true;
		/// 
		/// </code>
		/// </summary>
		/// <param name="tag">An object may be passed by the consumer that can be used in creating the
		/// file resource.</param>
		/// <returns><b>true</b> on successful file creation, <b>false</b> if not.</returns>
		protected abstract bool DoNew(object tag);

		/// <summary>
		/// Carry out a save to the specified file name.
		/// </summary>
		/// <param name="fileName">The file to save. No validation of the file name should occur at this point.</param>
		/// <param name="tag">An object may be passed by the consumer that can be used in saving to the
		/// specified file.</param>
		protected abstract void DoSave(string fileName, object tag);

		/// <summary>
		/// Carry out the close.
		/// </summary>
		protected abstract void DoClose();

		/// <summary>
		/// Carry out the open.
		/// </summary>
		/// <param name="fileName">The name of the file to open.</param>
		/// <param name="tag">An object may be passed by the consumer that can be used in
		/// opening the specified file.</param>
		/// <returns>True if the file was successfully opened. False if the open operation was
		/// not successful.</returns>
		protected abstract bool DoOpen(string fileName, object tag);

		/// <summary>
		/// Carry out any validation of the resource prior to saving. This must NOT change the resource.
		/// NOTE: If there are errors in the resource, then these should just be collected up and
		/// a DSException bundle of all the errors thrown.
		/// </summary>
		/// <returns>True if validation is ok. False if validation failed but the details
		/// of the failure are in a thrown DSException.</returns>
		protected abstract bool DoSaveValidate();

		#endregion Abstract Methods To Persist the Activity

		#region Methods

		/// <summary>
		/// Open a file, optionally confirming changes made to
		/// the current file and
		/// getting a filename.
		/// </summary>
		/// <param name="fileName">The input filename.</param>
		/// <param name="tag">Optional tag for outer object control.</param>
		/// <param name="getFilename">If true, then the file name in the fileName parameter is ignored
		/// and the user is prompted to retrieve a filename.</param>
		/// <returns>True if ok or false if cancelled.</returns>
		private bool OpenWork(string fileName, object tag, bool getFilename)
		{
			// Create new return value.
			bool ret = false;

			// Determine whether to continue.
			if (this.DoCloseWork())
			{
				// Get the filename.
				string fName = fileName;
				// Short-circuit order matters: the dialog is shown only when getFilename is true
				// and no name was passed. If the dialog is cancelled, nothing is closed or opened.
				if (!getFilename || fileName != null || RequestOpenFile(out fName))
				{
					// Close the open resource if necessary.
					this.CloseWork();

					// Open the new file.
					if (DoOpen(fName, tag))
					{
						// Assign which file to track for changes.
						SetFile(fName);

						// SetFile runs only after DoOpen succeeds. If the open fails, the earlier
						// CloseWork has already left the handler with a null file name, so no
						// document is current.
						ret = true;
					}
				}
			}

			// Return the value.
			return ret;
		}

		/// <summary>
		/// Close the open file if there is one.
		/// </summary>
		private void CloseWork()
		{
			// Close the current resource.
			if (currentFileName != null)
			{
				// Close the resource.
				DoClose();
				// Null marks "no document". This differs from the empty string that New uses for
				// an unsaved new document.
				SetFile(null);
			}
		}

		/// <summary>
		/// Check the current file that is open, determine whether it has changed and, if so, ask whether to save it.
		/// </summary>
		/// <returns>True if it is okay to move on or false to cancel.</returns>
		private bool DoCloseWork()
		{
			// Assume the best..
			bool ret = true;

			// If we have a resource that has changed, deal with it.
			if (currentFileName != null && HasChanged())
			{
				// Determine the user's wishes.
				switch (WishToSave())
				{
					// Save(null) may show a Save As dialog for a new document. Cancelling that
					// dialog returns false, which cancels the whole close, open or new request.
					case OpenSaveNewHandler.YesNoCancel.Yes:
						ret = Save(null);

						break;

					case OpenSaveNewHandler.YesNoCancel.No:
						ret = true;

						break;

					case OpenSaveNewHandler.YesNoCancel.Cancel:
						ret = false;

						break;
				}
			}

			// True when there is no document, no change, or the user answered Yes (and the save
			// succeeded) or No.
			return ret;
		}

		/// <summary>
		/// Reset the default folder for search.
		/// </summary>
		/// <param name="newFolder">The new default folder.</param>
		public void ResetFolder(string newFolder)
		{
			// Set the new initial directory.
			openDialogInfo.InitialDir = newFolder;
			// Both dialogs share one folder, so a folder picked in either dialog becomes the start
			// folder for the next open or save.
			this.saveDialogInfo.InitialDir = newFolder;
		}

		/// <summary>
		/// Set the current file name. This is done without carrying out any consistency checks between
		/// the file name and the current resource.
		/// </summary>
		/// <param name="fileName">The file name to use.</param>
		public void SetFile(string fileName)
		{
			// Assign the field.
			this.currentFileName = fileName;

			// Create the event arguments.
			OpenSaveEventArgs eventArgs = new OpenSaveEventArgs(fileName);

			// Raise the filename changed event.
			filenameChanged.TriggerSync(this, eventArgs);
		}

		/// <summary>
		/// Raise the file dialog to obtain a filename to open.
		/// </summary>
		/// <param name="fileName">The selected file name.</param>
		/// <returns>True if ok else false to cancel the whole thing.</returns>
		public bool RequestOpenFile(out string fileName)
		{
			// Assume the best.
			bool ret = false;

			// Show the open file dialog.
			OpenFileDialog ofd = new OpenFileDialog();
			// Null and empty both skip preselecting a name. An empty name means a new document
			// that has never been saved.
			if (!string.IsNullOrEmpty(currentFileName))
			{
				ofd.FileName = System.IO.Path.GetFullPath(currentFileName);
			}
			fileName = string.Empty;
			OpenSaveNewHandler.ApplyDialogInfo(ofd, openDialogInfo);
			// Set after ApplyDialogInfo so that open dialogs always require an existing file,
			// whatever the shared settings hold.
			ofd.CheckFileExists = true;
			if (ofd.ShowDialog() == DialogResult.OK)
			{
				// This is our selected file.
				fileName = ofd.FileName;

				// Store the resulting directory.
				ResetFolder(Path.GetDirectoryName(fileName));

				// return true.
				ret = true;
			}

			// Close the file dialog.
			ofd.Dispose();

			return ret;
		}

		/// <summary>
		/// Get the filename to save as and make sure it isn't read only.
		/// </summary>
		/// <param name="fileName">The return file name presented by the save file dialog.</param>
		/// <returns>True if a valid filename was presented or false for a cancel.</returns>
		public bool RequestSaveFile(ref string fileName)
		{
			// Assume it will be ok.
			bool ret = false;

			// Unlike the open dialog, CheckFileExists is not set, so a name for a file that does
			// not yet exist can be chosen.
			SaveFileDialog sfd = new SaveFileDialog();

			// Set the information on the save as file dialog.
			OpenSaveNewHandler.ApplyDialogInfo(sfd, this.saveDialogInfo);

			// Set the file name on the dialog.
			if (!string.IsNullOrEmpty(fileName))
			{
				sfd.FileName = fileName;
			}

			// Show the dialogue.
			if (sfd.ShowDialog() == DialogResult.OK)
			{
				// Retrieve the selected filename.
				fileName = sfd.FileName;

				// Store the resulting directory.
				ResetFolder(Path.GetDirectoryName(fileName));

				// Assign the return is ok.
				ret = true;
			}

			// Close the dialogue.
			sfd.Dispose();

			return ret;
		}

		/// <summary>
		/// Create a new file by the user requesting to do so. All constrols that can hold a record set of information
		/// are cleared to enable the user to complete a new action.
		/// </summary>
		/// <param name="tag">An object may be passed by the consumer that can be used in creating the
		/// file resource.</param>
		/// <returns>True if new created or false if cancelled or not created.</returns>
		public bool New(object tag)
		{
			// Assume it is ok.
			bool ret = false;

			// If first go close the current document and deal with changes.
			if (Close() && DoNew(tag))
			{
				// Blank the filename initially. Once the Save action has been performed, the file is assigned 
				// the open-file name.
				SetFile(string.Empty);

				// Close() returns true when nothing is open, so New also works from the empty
				// state. If DoNew fails after a successful close, the file name stays null.
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Open a previously saved file.
		/// </summary>
		/// <param name="fileName">The name of the file to open.</param>
		/// <param name="tag">An object may be passed by the consumer that can be used in opening
		/// the specified file.</param>
		/// <returns>True if the file has been opened, else false to cancel.</returns>
		public bool Open(string fileName, object tag)
		{
			// Perform the open operation.
			return OpenWork(fileName, tag, false);
		}

		/// <summary>
		/// Open a previously saved file.
		/// </summary>
		/// <param name="tag">An object may be passed by the consumer that can be used in retrieving the
		/// filename of the file to open, via a file open dialog.</param>
		/// <returns>True if the file has been opened, else false to cancel.</returns>
		public bool Open(object tag)
		{
			// Perform the open operation.
			return OpenWork(null, tag, true);
		}

		/// <summary>
		/// Checks the work if it has changed. Does not then close it. This can be useful prior to
		/// an application exit.
		/// </summary>
		/// <returns>False if the document was changed and user is cancelling, else true.</returns>
		public bool SaveIfChanged()
		{
			return this.DoCloseWork();
		}

		/// <summary>
		/// Execute the file saves.
		/// </summary>
		/// <returns>True if saved, else false.</returns>
		public bool Save()
		{
			return Save(null);
		}

		/// <summary>
		/// Carry out a save of the resource to the defined filename.
		/// </summary>
		/// <param name="tag">An object may be passed by the consumer that can be used in performing
		/// the specified save.</param>
		/// <returns>True if saved, else false.</returns>
		public bool Save(object tag)
		{
			// Assume the best.
			bool ret = false;

			// Open a new document, create an empty one or cancelled open process.
			if (currentFileName == null)
			{
				// With no document there is nothing to save, and this is reported as success so
				// callers carry on.
				ret = true;
			}

				// if the filename is empty, then this is a newly created document.
			else if (string.IsNullOrEmpty(currentFileName))
			{
				// An empty name marks a new document that has never been saved, so the user is
				// asked for a target file.
				ret = SaveAs(tag);
			}

				// Validate and then save.
			else if (DoSaveValidate())
			{
				// DoSave is only reached when validation returns true. A validation failure either
				// returns false or throws, and neither path saves.
				DoSave(currentFileName, tag);
				ret = true;
			}

			return ret;
		}

		/// <summary>
		/// Save the document to the specified file and assign it as the new file name - carried out even if
		/// no actual changes were made.
		/// </summary>
		/// <param name="fileName">The file name to save to.</param>
		/// <returns>True if saved or false if cancelled or not saved.</returns>
		public bool SaveTo(string fileName)
		{
			return SaveTo(fileName, null);
		}

		/// <summary>
		/// Save the document to the specified file and assign it as the new file name - carried out even if
		/// no actual changes were made.
		/// </summary>
		/// <param name="fileName">The file name to save to.</param>
		/// <param name="tag">An object may be passed by the consumer that can be used in saving to the
		/// specified file.</param>
		/// <returns>True if saved or false if cancelled or not saved.</returns>
		public bool SaveTo(string fileName, object tag)
		{
            // Assign the file name for an automatic save.
            SetFile(fileName);

			// Carry out the save.
			return Save(tag);
		}

		/// <summary>
		/// Executes a save as.
		/// </summary>
		/// <returns>True if saved as, else false.</returns>
		public bool SaveAs()
		{
			return SaveAs(null);
		}

		/// <summary>
		/// Execute a save as and save the current document to a new file - carried out even if
		/// no actual changes were made.
		/// </summary>
		/// <param name="tag">An object may be passed by the consumer that can be used in retrieving the
		/// filename to save to, via a file save dialog.</param>
		/// <returns>True if saved as a new document, else false.</returns>
		public bool SaveAs(object tag)
		{
			// Assume the best..
			bool ret = false;

			// Open a new document, create an empty one or cancelled open process.
			if (currentFileName == null)
			{
				ret = true;
			}
			else
			{
				// Create another file name holder.
				string anotherFileName = currentFileName;

				// Validation runs before the dialog, so the user is never asked for a name for a
				// document that cannot be saved. The current name is offered as the default.
				if (DoSaveValidate() && RequestSaveFile(ref anotherFileName))
				{
					DoSave(anotherFileName, tag);
					// The file name is switched only after DoSave returns; if DoSave throws, the
					// old name stays current.
					SetFile(anotherFileName);

					ret = true;
				}
			}

			return ret;
		}

		/// <summary>
		/// Close a the currently open document - resets the filename to null (which enables the enabling any prior
		/// recent file list to contain this file for subsequent re-opens).
		/// </summary>
		/// <returns>True if closed else false if cancelled.</returns>
		public bool Close()
		{
			// Assume the best
			bool ret = false;

			// If already closed - exit.
			if (currentFileName == null)
			{
				ret = true;
			}

				// Process the close and then tidy up.
			else if (this.DoCloseWork())
			{
				// Reached only after DoCloseWork has approved; a Cancel answer leaves the document
				// open.
				this.CloseWork();
				ret = true;
			}

			return ret;
		}

		#endregion Methods

		#region Properties

		/// <summary>
		/// Gets the current filename. null if no file has been opened or created.
		/// </summary>
		/// <value>Null if no file has been opened or created.</value>
		public string CurrentFilename
		{
			get
			{
				return currentFileName;
			}
		}

		/// <summary>
		/// Gets the message text to use when asking if the file should be saved prior to
		/// closing. Default is:
		/// <b>Resources.TheFileHasChangedDoYouWishToSave</b>
		/// </summary>
		protected virtual string WishToSaveMessage
		{
			get
			{
				return DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.TheFileHasChangedDoYouWishToSave;
			}
		}

		#endregion Properties

		#region Methods Making the Save Decision

		/// <summary>
		/// Ask the user if they wish to save to a file.
		/// </summary>
		/// <returns>Response from the user.</returns>
		protected virtual OpenSaveNewHandler.YesNoCancel WishToSave()
		{
			// Default return to cancel.
			OpenSaveNewHandler.YesNoCancel ret = OpenSaveNewHandler.YesNoCancel.Cancel;

			// Pop up the dialogue box.
			DialogResult result = DorsaTro.CommonGui.Dialogs.ConfirmDialogue.Show(
				WishToSaveMessage,
				DorsaTro.CommonGui.Properties.Network_CommonGUI_Resources.SaveChanges,
				MessageBoxButtons.YesNoCancel,
				MessageBoxIcon.Question);

			// Any other result, such as the dialog closing without a choice, stays Cancel, so the
			// document is kept.
			switch (result)
			{
				case DialogResult.Yes:
					ret = OpenSaveNewHandler.YesNoCancel.Yes;

					break;

				case DialogResult.No:
					ret = OpenSaveNewHandler.YesNoCancel.No;

					break;
			}

			return ret;
		}

		#endregion Methods Making the Save Decision
	}
}
