namespace DorsaTro.DesignEngine.ScadaComms
{
    using System;
    using System.Collections.Generic;

    using DorsaTro.Common.Utils;
    using DorsaTro.Exceptions;
    using DorsaTro.Internationalization;

    /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="ModuleVersionInfo"]/*' />
    public class ModuleVersionInfo
    {
        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="NotValid"]/*' />
        public static readonly ushort NotValid;

        static ModuleVersionInfo()
        {
            NotValid = (ushort)ScadaSentinals.SentinalBase(ScadaUnitType.Unsigned16Bit);
        }

        bool processed;

        bool valuesValid;

        Dictionary<VersionType, ushort> versions;

        ulong deviceId;

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="Version(Int32)"]/*' />
        public ushort Version(VersionType type)
        {
            this._VerifyValid();
            // Once the set is valid, every VersionType kind is present, so this lookup cannot
            // miss.
            return this.versions[type];
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="ValueIsValid(MxxxHardwareInterface.VersionType)"]/*' />
        public bool ValueIsValid(VersionType type)
        {
            this._VerifyValid();
            // A stored NotValid means the module reported the kind without a usable value. It
            // differs from a kind that is absent.
            return this.versions[type] != NotValid;
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="Item(MxxxHardwareInterface.VersionType)"]/*' />
        public ushort this[VersionType type]
        {
            get { return this.Version(type); }
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="DeviceID"]/*' />
        public ulong DeviceID
        {
            get
            {
                this._VerifyValid();
                return this.deviceId;
            }
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="IsValid"]/*' />
        public bool IsValid
        {
            get { return this.processed && this.valuesValid; }
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="AsVersion()"]/*' />
        public ModuleVersion AsVersion()
        {
            // This needs a valid set, because Version throws otherwise.
            return new ModuleVersion(this.Version(VersionType.modelNumber), this.Version(VersionType.requiredConfiguration));
        }

        internal void AddVersion(VersionType type, ushort value)
        {

            // A repeated kind keeps its first value and makes the whole set invalid rather than
            // overwriting it.
            if (this.versions.ContainsKey(type))
            {
                this.valuesValid = false;
                return;
            }

            this.StoreVersion(type, value);
        }

        /// <summary>
        /// Unlike AddVersion, this overwrites an existing kind without marking the set invalid.
        /// </summary>
        internal void StoreVersion(VersionType type, ushort value)
        {
            this._VerifyNotProcessed();

            this.versions[type] = value;
        }

        internal void Seal(bool success)
        {

            this._VerifyNotProcessed();

            // Validity can only be cleared here, never restored. A failed read, or a device ID
            // still zero (which counts as not received), invalidates the set, as does any earlier
            // duplicate.
            this.valuesValid &= success && this._HasGottenDeviceID();

            if (this.valuesValid)
            {
                // Every kind in VersionType must have arrived. If one is missing, the whole set is
                // invalid even if the rest are fine.
                foreach (VersionType type in Enum.GetValues(typeof(VersionType)))
                {
                    if (!this.versions.ContainsKey(type))
                    {
                        this.valuesValid = false;
                        break;
                    }
                }
            }

            // This is set even when the set is invalid, so any later add, store or device ID call
            // throws instead of repairing it.
            this.processed = true;
        }

        internal void SetDeviceId(UInt64 deviceID)
        {
            this._VerifyNotProcessed();

            // A second non-zero ID invalidates the set, but the later ID is still stored.
            if (this._HasGottenDeviceID())
            {
                this.valuesValid = false;
            }
            this.deviceId = deviceID;
        }

        internal ushort GetManufacturerCode()
        {
            ushort manuCode;

            // A missing kind gives 0, but a NotValid value is returned unchanged. Validity is not
            // checked.
            if (!versions.TryGetValue(VersionType.manufacturerCode, out manuCode))
            {
                manuCode = 0;
            }

            return manuCode;
        }

        internal ushort GetVersionValue(VersionType type)
        {
            // There is no validity check here. The dictionary indexer throws if the kind never
            // arrived.
            return this.versions[type];
        }

        internal ushort GetAlternativeLanguageSlotCount()
        {

            ushort count = 0;

            // Both a missing kind and a NotValid value give 0, so callers can use the result as a
            // count directly.
            if (this.versions.TryGetValue(VersionType.alternativeLanguageSlotCount, out count))
            {
                if (count == NotValid)
                {
                    count = 0;
                }
            }

            return count;


        }

        /// <summary>
        /// Determines whether the specified ModuleVersionInfo instances are considered equal.
        /// </summary>
        /// <param name="x">The first ModuleVersionInfo to compare.</param>
        /// <param name="y">The second ModuleVersionInfo to compare.</param>
        /// <returns>
        /// true if x and y are considered equal; otherwise, false.
        /// </returns>
        public static bool operator ==(ModuleVersionInfo x, ModuleVersionInfo y)
        {
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
            {
                return true;
            }
            // Two invalid instances compare equal whenever their device IDs match, whatever
            // versions they hold.
            bool isEqual = !Object.ReferenceEquals(x, null)
                    && !Object.ReferenceEquals(y, null)
                    && x.IsValid == y.IsValid
                    && x.deviceId == y.deviceId;
            if (isEqual && x.IsValid)
            {
                foreach (VersionType type in Enum.GetValues(typeof(VersionType)))
                {
                    // This is reached only when both are valid, so the indexer's validity check
                    // cannot throw here.
                    if (x[type] != y[type])
                    {
                        isEqual = false;
                        break;
                    }
                }
            }
            return isEqual;
        }

        /// <summary>
        /// Determines whether the specified ModuleVersionInfo instances are not considered equal.
        /// </summary>
        /// <param name="x">The first ModuleVersionInfo to compare.</param>
        /// <param name="y">The second ModuleVersionInfo to compare.</param>
        /// <returns>
        /// true if x and y are not considered equal; otherwise, false.
        /// </returns>
        public static bool operator !=(ModuleVersionInfo x, ModuleVersionInfo y)
        {
            return !(x == y);
        }

        /// <summary>
        /// Determines whether the specified object is a ModuleVersionInfo considered equal to this instance.
        /// </summary>
        /// <param name="obj">The object to compare.</param>
        /// <returns>
        /// true if obj is considered equal to this instance; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            // If parameter is null return false.
            if (Object.ReferenceEquals(obj, null))
            {
                return false;
            }

            // Optimization for a common success case.
            if (Object.ReferenceEquals(this, obj))
            {
                return true;
            }

            // If obj cannot be cast to ModuleVersionInfo return false.
            if (!(obj is ModuleVersionInfo))
            {
                return false;
            }

            // Return true if the fields match:
            return this == (ModuleVersionInfo)obj;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>
        /// A 32-bit signed integer that is the hash code for this instance.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        private bool _HasGottenDeviceID()
        {
            return this.deviceId != 0;
        }

        private void _VerifyValid()
        {

            if (!this.processed || !this.valuesValid)
            {
                throw new DSEException(StringDecoder.Decode("ᒶᓘᓍᓞᓕᓎᒉᓟᓎᓛᓜᓒᓘᓗᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒉᓒᓜᒉᓗᓘᓝᒉᓌᓞᓛᓛᓎᓗᓝᓕᓢᒉᓟᓊᓕᓒᓍ"));
            }
        }

        private void _VerifyNotProcessed()
        {

            if (this.processed)
            {
                throw new DSEException(StringDecoder.Decode("ᒶᓘᓍᓞᓕᓎᒉᓟᓎᓛᓜᓒᓘᓗᒉᓒᓗᓏᓘᓛᓖᓊᓝᓒᓘᓗᒉᓑᓊᓜᒉᓊᓕᓛᓎᓊᓍᓢᒉᓋᓎᓎᓗᒉᓕᓘᓌᓔᓎᓍ"));
            }
        }

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="ModuleVersionInfo()"]/*' />
        public ModuleVersionInfo()
        {
            // This starts true and is only ever cleared, so a single bad input leaves the instance
            // unusable.
            this.valuesValid = true;

            this.versions = new Dictionary<VersionType, ushort>();

            this.languageFileDescriptions = new Dictionary<int, string>();
        }

        Dictionary<int, string> languageFileDescriptions;

        /// <include file='ModuleVersionInfo.xml' path='class/members/member[@s="LanguageFileDescriptions"]/*' />
        public Dictionary<int, string> LanguageFileDescriptions
        {
            get { return languageFileDescriptions; }
            set { languageFileDescriptions = value; }
        }

    }

}
