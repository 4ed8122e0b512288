/*
 * Assembly-level attribute, allowed once per assembly, that carries a model code, the allowed
 * models, hardware and model variants, a DLL version triple, an application version triple and an
 * originating project name. The values are plain fields behind get/set properties with no
 * validation, so whatever a constructor or setter receives is stored as is. The properties share
 * the "DLL Properties" category so a property grid groups them together, and the inherited TypeId
 * is hidden from such grids.
 */
using System;
using System.ComponentModel;

namespace DorsaTro.Attributes
{
    /// <summary>
    /// Describes the firmware update information held by an assembly.
    /// </summary>
    [Serializable]
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false)]
    public sealed class PELRETOFirmwareUpdateInformationAttribute : Attribute
    {
        #region Constructors

        /// <summary>
        /// Leaves every numeric field at zero and the variant and model strings null, but sets the
        /// project name to an empty string so OriginalProject does not read null after this
        /// constructor.
        /// </summary>
        public PELRETOFirmwareUpdateInformationAttribute()
        {
            originalProject = string.Empty;
        }

        /// <summary>
        /// Stores the ten values exactly as given; the project name is not assigned here, so an
        /// attribute built with this overload reports OriginalProject as null, unlike the
        /// parameterless one.
        /// </summary>
        public PELRETOFirmwareUpdateInformationAttribute(ushort modelCode, string allowedModels, string hardwareVarient,
            byte modelVarient, ushort dllMajorVersion, ushort dllMinorVersion, ushort dllBuildNumber,
            ushort applicationMajorVersion, ushort applicationMinorVersion, ushort applicationBuildVersion)
        {
            this.modelCode = modelCode;
            this.allowedModels = allowedModels;
            this.hardwareVarient = hardwareVarient;
            this.modelVarient = modelVarient;
            this.dllMajorVersion = dllMajorVersion;
            this.dllMinorVersion = dllMinorVersion;
            this.dllBuildNumber = dllBuildNumber;
            this.applicationMajorVersion = applicationMajorVersion;
            this.applicationMinorVersion = applicationMinorVersion;
            this.applicationBuildVersion = applicationBuildVersion;
        }

        /// <summary>
        /// Chains to the ten-value overload so those fields are set in one place, then stores the
        /// project name on top.
        /// </summary>
        public PELRETOFirmwareUpdateInformationAttribute(ushort modelCode, string allowedModels, string hardwareVarient,
            byte modelVarient, ushort dllMajorVersion, ushort dllMinorVersion, ushort dllBuildNumber,
            ushort applicationMajorVersion, ushort applicationMinorVersion, ushort applicationBuildVersion,
            string originalProject)
            : this(modelCode, allowedModels, hardwareVarient, modelVarient, dllMajorVersion, dllMinorVersion,
                dllBuildNumber, applicationMajorVersion, applicationMinorVersion, applicationBuildVersion)
        {
            this.originalProject = originalProject;
        }

        #endregion

        #region Public Properties

        [Category("DLL Properties")]
        public ushort ModelCode
        {
            get { return modelCode; }
            set { modelCode = value; }
        }

        [Category("DLL Properties")]
        public string AllowedModels
        {
            get { return allowedModels; }
            set { allowedModels = value; }
        }

        [Category("DLL Properties")]
        public string HardwareVarient
        {
            get { return hardwareVarient; }
            set { hardwareVarient = value; }
        }

        [Category("DLL Properties")]
        public string OriginalProject
        {
            get { return originalProject; }
            set { originalProject = value; }
        }

        /// <summary>
        /// Model variant is held in a single byte, so it ranges 0 to 255, while the model code and
        /// all six version parts are 16-bit unsigned values from 0 to 65535.
        /// </summary>
        [Category("DLL Properties")]
        public byte ModelVarient
        {
            get { return modelVarient; }
            set { modelVarient = value; }
        }

        [Category("DLL Properties")]
        public ushort DLLMajorVersionNumber
        {
            get { return dllMajorVersion; }
            set { dllMajorVersion = value; }
        }

        [Category("DLL Properties")]
        public ushort DLLMinorVersionNumber
        {
            get { return dllMinorVersion; }
            set { dllMinorVersion = value; }
        }

        [Category("DLL Properties")]
        public ushort DLLBuildNumber
        {
            get { return dllBuildNumber; }
            set { dllBuildNumber = value; }
        }

        [Category("DLL Properties")]
        public ushort ApplicationMajorVersion
        {
            get { return applicationMajorVersion; }
            set { applicationMajorVersion = value; }
        }

        [Category("DLL Properties")]
        public ushort ApplicationMinorVersion
        {
            get { return applicationMinorVersion; }
            set { applicationMinorVersion = value; }
        }

        [Category("DLL Properties")]
        public ushort ApplicationBuildVersion
        {
            get { return applicationBuildVersion; }
            set { applicationBuildVersion = value; }
        }

        /// <summary>
        /// Returns the base identity unchanged, so attribute equality is unaffected;
        /// Browsable(false) keeps property grids from listing it beside the DLL properties.
        /// </summary>
        [Browsable(false)]
        public override object TypeId
        {
            get { return base.TypeId; }
        }

        #endregion

        #region Private Members

        private ushort modelCode;
        private string hardwareVarient;
        private string allowedModels;
        private string originalProject;
        private byte modelVarient;
        private ushort dllMajorVersion;
        private ushort dllMinorVersion;
        private ushort dllBuildNumber;
        private ushort applicationMajorVersion;
        private ushort applicationMinorVersion;
        private ushort applicationBuildVersion;

        #endregion
    }
}
