using System;
using System.Windows.Forms;


namespace DorsaTro.CommonGui
{
    /// <summary>
    /// Version of the open-new-and-save handler that uses events (delegates) instead of
    /// callbacks/Shadowed members
    /// </summary>
    public class OpenSaveNewHandlerUsingEvents : OpenSaveNewHandler
    {
        /// <summary>
        /// Event that must return true if the file has changed (and needs saving)
        /// </summary>
        public event EventHandler<FlagEventArgs> FileChanged;

        /// <summary>
        /// Event that is fired when a new file is requested
        /// </summary>
        public event EventHandler<NewEventArgs> NewFile;

        /// <summary>
        /// Event that is fired when a file is opened
        /// </summary>
        public event EventHandler<OpenEventArgs> OpenFile;

        /// <summary>
        /// Event that is fired to save a file
        /// </summary>
        public event EventHandler<SaveEventArgs> SaveFile;

        /// <summary>
        /// Event that is fired to close a file
        /// </summary>
        public event EventHandler<System.EventArgs> CloseFile;

        /// <summary>
        /// Event that is fired to present the user a custom save message
        /// </summary>
        public event EventHandler<SaveMessageEventArgs> SaveMessage;

        /// <summary>
        /// Event that is fired before the actual save (and verify that its ok to save)
        /// </summary>
        public event EventHandler<FlagEventArgs> PreSaveValidate;

        /// <summary>
        /// Constructor ...
        /// </summary>
        /// <param name="open_save_dialog">The save/open file dialog to use</param>
        /// <param name="new_dialog">The dialog to show when a new file is made</param>
        public OpenSaveNewHandlerUsingEvents(DialogInfo open_save_dialog, DialogInfo new_dialog) : base(open_save_dialog, new_dialog) { }

        protected override void DoClose()
        {
            DorsaTro.PELRETOThreading.EventSource.TriggerSync(CloseFile, this, System.EventArgs.Empty);
        }

        protected override bool DoNew(object parent)
        {
            NewEventArgs new_args = new NewEventArgs(parent);
            DorsaTro.PELRETOThreading.EventSource.TriggerSync(NewFile, this, new_args);
            return new_args.Flag;
        }

        protected override bool DoOpen(string filename, object parent)
        {
            OpenEventArgs open_args = new OpenEventArgs(filename, parent);
            DorsaTro.PELRETOThreading.EventSource.TriggerSync(OpenFile, this, open_args);
            // Whatever handlers left in OpenOK is what is returned.
            return open_args.OpenOK;
        }

        protected override void DoSave(string filename, object parent)
        {
            SaveEventArgs save_args = new SaveEventArgs(filename, parent);
            // Nothing is read back from the args, so a failed save is not reported through this
            // call.
            DorsaTro.PELRETOThreading.EventSource.TriggerSync(SaveFile, this, save_args);
        }

        protected override bool HasChanged()            
        {
            FlagEventArgs flag_args = new FlagEventArgs();
            // The flag starts as true, so with no subscriber the file always counts as changed and
            // the user is asked about saving. A handler must set it to false to skip that prompt.
            flag_args.Flag = true;

            // The flag is read only after TriggerSync returns, so handlers must set it before they
            // return.
            DorsaTro.PELRETOThreading.EventSource.TriggerSync(FileChanged, this, flag_args);
            return flag_args.Flag;
        }

        protected override bool DoSaveValidate()        
        {
            FlagEventArgs flag_args = new FlagEventArgs();
            // The flag starts as true, so with no subscriber the save always goes ahead. Any
            // handler can set it to false to stop the save.
            flag_args.Flag = true;

            DorsaTro.PELRETOThreading.EventSource.TriggerSync(PreSaveValidate, this, flag_args);
            return flag_args.Flag;
        }

        protected override string WishToSaveMessage
        {
            get
            {
                // The base message is passed in as the default, so handlers that leave it alone
                // keep the standard wording.
                SaveMessageEventArgs msg_args = new SaveMessageEventArgs(base.WishToSaveMessage);
                DorsaTro.PELRETOThreading.EventSource.TriggerSync(SaveMessage, this, msg_args);
                return msg_args.SaveMessage;
            }
        }
    }
}
