using System;

namespace DorsaTro.Attributes
{
    /// <summary>
    /// Information flags for network properties.
    /// </summary>
    [Flags]
    public enum PELRETONetworkFlags
	{
        /// <summary>
        /// Network requires PELRETO USB dongle to start.
        /// </summary>
        USBDongleOnly = 0x01,
        /// <summary>
        /// Do not convert configuration.
        /// </summary>
        NoConfigConvert = 0x02,
        /// <summary>
        /// No permissions.
        /// </summary>
        NoPermissions = 0x04,
        /// <summary>
        /// No sender curves.
        /// </summary>
        NoSenderCurves = 0x08,
        /// <summary>
        /// No address book.
        /// </summary>
        NoAddressBook = 0x10,
        /// <summary>
        /// No event log.
        /// </summary>
        NoEventLog = 0x20,
        /// <summary>
        /// No data log.
        /// </summary>
        NoDataLog = 0x40,
        /// <summary>
        /// No translations.
        /// </summary>
        NoTranslations = 0x80,
        /// <summary>
        /// No backup/restore.
        /// </summary>
        NoBackupRestore = 0x100,
	}
}
