using System;
using System.Collections.Generic;

namespace DorsaTro.ConfigSuite
{
    /// <summary>
    /// Contract a device-specific wizard implements so the generic update form can host its pages
    /// and drive page changes, transfer and completion.
    /// </summary>
    public interface IFirmwareUpdateWizard
    {
        /// <summary>
        /// Return a list of the pages available to the wizard and the titles
        /// for those pages.
        /// </summary>
        List<Tuple<string, FirmwareUpdateWizardPanel>> GetPanels();

        /// <summary>
        /// The update wizard uses this string to report the type of device we are updating. E.g. Module, Unit, PELRETO8280.
        /// </summary>
        String DeviceTypeName { get;}

        /// <summary>
        /// The update wizard uses this function to tell the wizard that the operation has completed
        /// </summary>
        void EndUpdating();

        /// <summary>
        /// Raised when the enabled state of the wizard buttons changes.
        /// </summary>
        event EventHandler<ButtonEnableEvents> EnablingChanged;

        /// <summary>
        /// The wizard uses this function to tell the panel that the selected page has changed
        /// </summary>
        void NewPageSelected(FirmwareUpdateWizardPanel panel);

        /// <summary>
        /// The wizard uses this function to indicate that the transfer page has been selected
        /// </summary>
        void TransferPageSelected();

        /// <summary>
        /// The wizard uses this function to indicate that the update has completed.
        /// </summary>
        void UpdateCompleted();
    }
}
