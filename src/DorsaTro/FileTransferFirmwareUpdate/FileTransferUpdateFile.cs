using System;
using System.Collections.Generic;
using DorsaTro.Attributes;
using DorsaTro.Common.FileHandling;
using DorsaTro.Common.Utils;

namespace DorsaTro.FileTransferFirmwareUpdate
{
    /// <summary>
    /// An update file kept, like every firmware file, as a wrap assembly: the firmware update
    /// attribute describes it and each resource holds one part. The attribute's OriginalProject
    /// names the product, and its model code and allowed models name the modules it is for.
    /// </summary>
    public abstract class FileTransferUpdateFile : IFileTransferUpdateFile
    {
        private PELRETOFirmwareUpdateInformationAttribute information = new PELRETOFirmwareUpdateInformationAttribute();
        private List<FirmwareFileInfo> parts = new List<FirmwareFileInfo>();
        private UpdateFileProduct product;

        /// <summary>
        /// Loads the file; false when it is not a wrap assembly, holds no part or names no product.
        /// </summary>
        protected bool Load(string fileName)
        {
            bool loaded = false;
            try
            {
                new WrapAssemblyBuilder().LoadFrom(fileName, ref information, ref parts);
                loaded = (parts.Count > 0)
                    && !string.IsNullOrEmpty(information.OriginalProject)
                    && Enum.IsDefined(typeof(UpdateFileProduct), information.OriginalProject);
                if (loaded)
                {
                    product = (UpdateFileProduct)Enum.Parse(typeof(UpdateFileProduct), information.OriginalProject);
                }
            }
            catch (Exception)
            {
                loaded = false;
            }
            return loaded;
        }

        public UpdateFileProduct ProductToUpdate
        {
            get { return product; }
        }

        public bool SupportsMultipleDevices
        {
            get { return parts.Count > 1; }
        }

        public abstract AllowedUpdateTypes AllowedUpdateType { get; }

        public IList<FirmwareFileInfo> Parts
        {
            get { return parts.AsReadOnly(); }
        }

        /// <summary>
        /// Allowed when the model code is the file's own or is listed in its allowed models; an
        /// entry "model.hardware.variant" is matched on its model code only.
        /// </summary>
        public bool CheckModuleAllowed(ModuleVersion moduleVersion)
        {
            List<string> models = new List<string>();
            if (!string.IsNullOrEmpty(information.AllowedModels))
            {
                models.AddRange(information.AllowedModels.Split(','));
            }
            models.Add(information.ModelCode.ToString());

            string wanted = moduleVersion.ModuleTypeCode.ToString();
            return models.Exists(delegate(string model) { return model.Trim().Split('.')[0] == wanted; });
        }
    }
}
