using DorsaTro.Comms;

namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// Contract the form uses to drive an update: choose the file, track state, run hooks, start or
    /// cancel.
    /// </summary>
    public interface IFirmwareUpdateWizardManager
    {
        FirmwareUpdateWizardPanel ActivePanel { get;}

        /// <summary>
        /// The form/wizard uses this function to select the update file.
        /// </summary>
        void SelectUpdateFile(string filename);

        
        /// <summary>
        /// The form/wizard uses these properties to decide if invalid updates are being requested.
        /// </summary>
        FirmwareUpdateState UpdateState { get; set; }

        /// <summary>
        /// The form/wizard uses this property to find the device we are updating.
        /// </summary>
        IFirmwareUpdateDevice UpdateDevice { get;}

        /// <summary>
        /// The form/wizard uses this function when the pre-update hooks must be run 
        /// synchronously, usually because we are updating something that is
        /// required for the normal pre-update hooks to function.
        /// </summary>
        bool RunPreUpdateHooks();

        /// <summary>
        /// The form/wizard uses this function to cancel the firmware update wizard.
        /// </summary>
        void Cancel();

        /// <summary>
        /// The form/wizard uses this function to request the wizard to start updating.
        /// </summary>
        void StartUpdating(IFirmwareUpdateDevice dev, ModuleDescriptor mod);

        /// <summary>
        /// The form/wizard sets this when its update may be abandoned while it runs.
        /// </summary>
        bool AllowAbort { get; set; }

        /// <summary>
        /// The form/wizard uses this function to have the next page passed over when Next is
        /// clicked on the current one.
        /// </summary>
        void SkipNextPage();
    }
}
