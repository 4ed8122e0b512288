namespace DorsaTro.EngineAssemblies
{
    using System.Text;
    using DorsaTro.CommonEngine;

    /// <summary>
    /// A general Cummins modbus decoding engine.
    /// <remarks>
    /// There is a subtle difference in modbus DM1 implementations.
    /// Generally Cummins PELRETO12xx (but not at PELRETO6620) the decoding is very simple so we can just inherit
    /// The PELRETO12XX just needs the common.CUM engine file and this same file.
    /// the PELRETO66XX requires CET FLash 2300, Scania EMS3, Scania EMS3 Series 3, BCU Diesel 1985 and this file.
    /// </remarks>
    /// </summary>
    public class CumminsModbus : CANEngineWithSimpleDecodeBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CumminsModbus"/> class.
        /// </summary>
        /// <param name="bytes">Engine code bytes.</param>
        protected CumminsModbus(byte[] bytes)
            : base(bytes)
        {
        }

        /// <summary>
        /// Decodes the trouble code.
        /// </summary>
        /// <param name="troubleCodeParam">The trouble code.</param>
        /// <returns>Returns the decoded engine error message.</returns>
        public override string DecodeTroubleCode(uint troubleCodeParam)
        {
            // The low byte carries the FMI and the bits above it carry the SPN. For example,
            // 0x0002A702 gives FMI 2 and SPN 0x2A7 = 679.
            byte fmi = (byte)(troubleCodeParam & 0xFF);
            var instructionToFixSb = new StringBuilder();
            string alarmTypeString = string.Empty;
            // Only FMI 1 and 2 are named. Any other FMI leaves the alarm text empty, so just "FMI"
            // is appended.
            if (fmi == 1)
            {
                alarmTypeString = DorsaTro.CommonEngine.Base_CommonEngine_Resources.Warning;
            }
            else if (fmi == 2)
            {
                alarmTypeString = DorsaTro.CommonEngine.Base_CommonEngine_Resources.Shutdown;
            }

            // The upper 24 bits are used as the SPN key. An unknown SPN returns an empty string
            // and falls back to the generic message.
            string spnDescription = this.GetStringOrEmptyValue(this.canErrorDictionary, (int)(troubleCodeParam >> 8));

            string generalOnlyString = string.Format(DorsaTro.CommonEngine.Base_CommonEngine_Resources.Engine_DTCDTCOnly, (int)(troubleCodeParam >> 8));
            if (spnDescription == string.Empty)
            {
                instructionToFixSb.Append(generalOnlyString);
            }
            else
            {
                instructionToFixSb.Append(string.Format(DorsaTro.CommonEngine.Base_CommonEngine_Resources.Engine_DTCWithErrorDescription, spnDescription, (int)(troubleCodeParam >> 8)));
            }

            // The alarm text is appended directly after "FMI" with no separator.
            instructionToFixSb.Append("FMI" + alarmTypeString);
            return instructionToFixSb.ToString();
        }

        /// <summary>
        /// Populates the strings.
        /// </summary>
        protected override void PopulateStrings()
        {
            // The keys 84000 to 84020 are internal message IDs, referenced by PopulateErrorCodes.
            // Two IDs, 84006 and 84012, both map to J1939_CoolantLevel.
            this.stringDictionary.Add(84000, Base_CommonEngine_Resources.J1939_CheckEngine);
            this.stringDictionary.Add(84001, Base_CommonEngine_Resources.J1939_FuelPressure);
            this.stringDictionary.Add(84002, Base_CommonEngine_Resources.J1939_EngineTiming);
            this.stringDictionary.Add(84003, Base_CommonEngine_Resources.J1939_OilPressure);
            this.stringDictionary.Add(84004, Base_CommonEngine_Resources.J1939_CoolantTemperature);
            this.stringDictionary.Add(84005, Base_CommonEngine_Resources.J1939_IntakeManifoldTemp);
            this.stringDictionary.Add(84006, Base_CommonEngine_Resources.J1939_CoolantLevel);
            this.stringDictionary.Add(84007, Base_CommonEngine_Resources.J1939_EngineOilTemp);
            this.stringDictionary.Add(84008, Base_CommonEngine_Resources.J1939_EngineOilLevel);
            this.stringDictionary.Add(84009, Base_CommonEngine_Resources.J1939_BarometricPressure);
            this.stringDictionary.Add(84010, Base_CommonEngine_Resources.CoolantPressure);
            this.stringDictionary.Add(84011, Base_CommonEngine_Resources.J1939_EngineSpeed);
            this.stringDictionary.Add(84012, Base_CommonEngine_Resources.J1939_CoolantLevel);
            this.stringDictionary.Add(84013, Base_CommonEngine_Resources.Scania_LowBatteryVolts);
            this.stringDictionary.Add(84014, Base_CommonEngine_Resources.Scania_HighBatteryVolts);
            this.stringDictionary.Add(84015, Base_CommonEngine_Resources.J1939_FuelRailPressure);
            this.stringDictionary.Add(84016, Base_CommonEngine_Resources.Scania_EmergencyStop);
            this.stringDictionary.Add(84017, Base_CommonEngine_Resources.Scania_StarterFault);
            this.stringDictionary.Add(84018, Base_CommonEngine_Resources.Cummins_InletPressure);
            this.stringDictionary.Add(84019, Base_CommonEngine_Resources.Cummins_FuelTemperature);
            this.stringDictionary.Add(84020, Base_CommonEngine_Resources.Scania_LowOilPressure);
        }

        /// <summary>
        /// Populates the error codes.
        /// </summary>
        protected override void PopulateErrorCodes()
        {
            // SPN 0 maps to the check-engine message.
            this.canErrorDictionary.Add(000000, this.GetStringFromID(this.stringDictionary, 84000)); // J1939_CheckEngine
            this.AddSpnMessagesToDictionary(84001, 116, 117, 118, 119); // J1939_FuelPressure
            this.canErrorDictionary.Add(121, this.GetStringFromID(this.stringDictionary, 84002)); // J1939_EngineTiming
            this.AddSpnMessagesToDictionary(84018, 122, 123); // Cummins_InletPressure
            this.AddSpnMessagesToDictionary(84003, 135, 141, 143); // J1939_OilPressure
            this.AddSpnMessagesToDictionary(84004, 144, 145, 146, 151, 152, 2111, 2112, 2113, 2114); // J1939_CoolantTemperature
            this.AddSpnMessagesToDictionary(84005, 153, 154, 155, 488); // J1939_IntakeManifoldTemp
            this.AddSpnMessagesToDictionary(84006, 197, 422); // J1939_CoolantLevel
            this.AddSpnMessagesToDictionary(84007, 212, 213, 214, 421); // J1939_EngineOilTemp
            this.AddSpnMessagesToDictionary(84008, 219, 252, 253, 326, 471, 498, 499, 688); // J1939_EngineOilLevel
            this.AddSpnMessagesToDictionary(84009, 221, 222); // J1939_BarometricPressure
            this.AddSpnMessagesToDictionary(84010, 228, 231, 232, 233); // CoolantPressure
            this.AddSpnMessagesToDictionary(84011, 234); // J1939_EngineSpeed
            this.AddSpnMessagesToDictionary(84012, 235); // J1939_CoolantLevel
            this.AddSpnMessagesToDictionary(84019, 261, 263, 265, 266); // Cummins_FuelTemperature

            // EMS3 Stuff
            this.AddSpnMessagesToDictionary(84020, 415); // Scania_LowOilPressure
            this.AddSpnMessagesToDictionary(84013, 441); // Scania_LowBatteryVolts
            this.AddSpnMessagesToDictionary(84014, 442); // Scania_HighBatteryVolts
            this.AddSpnMessagesToDictionary(84015, 554); // J1939_FuelRailPressure
            this.AddSpnMessagesToDictionary(84016, 1433, 1434); // Scania_EmergencyStop
            this.AddSpnMessagesToDictionary(84017, 1438, 1479); // Scania_StarterFault
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate SPN, so each SPN may appear only
        /// once across all the calls above.
        /// </summary>
        private void AddSpnMessagesToDictionary(int messageID, params int[] errors)
        {
            foreach (var error in errors)
            {
                this.canErrorDictionary.Add(error, this.GetStringFromID(this.stringDictionary, messageID));
            }
        }
    }
}
