namespace DorsaTro.Attributes
{
    using System;

    /// <summary>
    /// Firmware Update Device factory attribute
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false, AllowMultiple = false)]
    public sealed class FirmwareUpdateDeviceFactoryAttribute : FactoryAttribute
    {
        private string name = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdateDeviceFactoryAttribute"/> class.
        /// </summary>
        /// <param name="friendlyName">The friendly name.</param>
        public FirmwareUpdateDeviceFactoryAttribute(string friendlyName)
            : base(friendlyName)
        {
            // This copy is unused, and the name is exposed through FactoryFriendlyName.
            name = friendlyName;
        }
    }
}
