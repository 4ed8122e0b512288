using System;
using System.Text;

using DorsaTro.CommonEngine;

namespace DorsaTro.EngineAssemblies
{
    /// <summary>
    /// Scania engine DM1 codes
    /// </summary>
    public class Scania : CANEngineWithSimpleDecodeBase
    {
        #region Constructor
        /// <summary>
        /// Initialise the engine with the binary image which may have .BIN suffix stripped.
        /// </summary>
        /// <param name="b">Binary image of the base section of the file</param>
        protected Scania(byte[] b) : base(b) { }
        #endregion
        #region DecodeTroubleCode
        /// <summary>
        /// Convert an SPN+FMI pair to a human readable representation.
        /// </summary>
        /// <param name="b">engine code</param>
        /// <returns>human readable representation</returns>
        public override string DecodeTroubleCode(uint b)
        {
            StringBuilder desc = new StringBuilder();

            // The low byte of the code is the state field, and the rest is the SPN. Only 0 and 1
            // are recognised; any other value from 2 to 255 is shown as unknown but still decoded.
            // For example, b = 0x100001 gives state 1 (current) and SPN 0x1000 (4096), which is
            // overspeed.
            int FMI = ((int)b & 0x00FF);
            switch (FMI)
            {
                case 0: desc.Append(Base_CommonEngine_Resources.Previous); break;
                case 1: desc.Append(Base_CommonEngine_Resources.Current); break;
                default: desc.Append(Base_CommonEngine_Resources.Unknown); break;
            }

            // Get SPN
            int SPN = (int)(b >> 8);
            string spnString = string.Format("SPN:{0}", SPN).ToUpper();
            // An empty result means the SPN has no entry in canErrorDictionary. A mapped SPN whose
            // resource text is empty takes the same raw-code path.
            string errorDescription = GetStringOrEmptyValue(canErrorDictionary, SPN);
            // Unknown SPNs still show the code as "SPN:" followed by the decimal value, so a fault
            // with no description is never dropped from the output.
            if (errorDescription == string.Empty) errorDescription = string.Format(Base_CommonEngine_Resources.Engine_DTCDTCOnly, spnString);
            else errorDescription = string.Format(Base_CommonEngine_Resources.Engine_DTCWithErrorDescription, errorDescription, spnString);
            // The state text is appended directly before the description with no separator. Any
            // spacing between them must come from the resource strings.
            desc.Append(errorDescription);
            return desc.ToString();
        }
        #endregion

        #region PopulateStrings
        /// <summary>
        /// This is called once to create all common strings
        /// </summary>
        protected override void PopulateStrings()
        {
            // The IDs run from 82000 to 82036, one for each message. PopulateErrorCodes looks them
            // up by these numbers, so changing an ID here means changing every matching
            // GetStringFromID call.
            stringDictionary.Add(82000, Base_CommonEngine_Resources.Scania_Overspeed);
            stringDictionary.Add(82001, Base_CommonEngine_Resources.Scania_SpeedSensorFault);
            stringDictionary.Add(82002, Base_CommonEngine_Resources.Scania_WaterTempSensorFlt);
            stringDictionary.Add(82003, Base_CommonEngine_Resources.Scania_ChargeAirSensorFault);
            stringDictionary.Add(82004, Base_CommonEngine_Resources.Scania_OilPressSensorFault);
            stringDictionary.Add(82005, Base_CommonEngine_Resources.Scania_SensorVoltsFault);
            stringDictionary.Add(82006, Base_CommonEngine_Resources.Scania_HighBatteryVolts);
            stringDictionary.Add(82007, Base_CommonEngine_Resources.Scania_LowBatteryVolts);
            stringDictionary.Add(82008, Base_CommonEngine_Resources.Scania_BatteryVoltsFault);
            stringDictionary.Add(82009, Base_CommonEngine_Resources.Scania_EngineShutdown);
            stringDictionary.Add(82010, Base_CommonEngine_Resources.Scania_MemoryWriteFault);
            stringDictionary.Add(82011, Base_CommonEngine_Resources.Scania_MemoryFault);
            stringDictionary.Add(82012, Base_CommonEngine_Resources.Scania_RamFault);
            stringDictionary.Add(82013, Base_CommonEngine_Resources.Scania_EngineFault);
            stringDictionary.Add(82014, Base_CommonEngine_Resources.Scania_StarterMotorFault);
            stringDictionary.Add(82015, Base_CommonEngine_Resources.Scania_FanFault);
            stringDictionary.Add(82016, Base_CommonEngine_Resources.Scania_WasteGateFault);
            stringDictionary.Add(82017, Base_CommonEngine_Resources.Scania_StarterActuatorFault);
            stringDictionary.Add(82018, Base_CommonEngine_Resources.Scania_StarterFault);
            stringDictionary.Add(82019, Base_CommonEngine_Resources.Scania_ChargeAltFault);
            stringDictionary.Add(82020, Base_CommonEngine_Resources.Scania_ExhaustBrakeFault);
            stringDictionary.Add(82021, Base_CommonEngine_Resources.Scania_LowOilPressure);
            stringDictionary.Add(82022, Base_CommonEngine_Resources.Scania_LowCoolantLevel);
            stringDictionary.Add(82023, Base_CommonEngine_Resources.Scania_HighCoolantTemp);
            stringDictionary.Add(82024, Base_CommonEngine_Resources.Scania_EmergencyStop);
            stringDictionary.Add(82025, Base_CommonEngine_Resources.Scania_Injector1Fault);
            stringDictionary.Add(82026, Base_CommonEngine_Resources.Scania_Injector2Fault);
            stringDictionary.Add(82027, Base_CommonEngine_Resources.Scania_Injector3Fault);
            stringDictionary.Add(82028, Base_CommonEngine_Resources.Scania_Injector4Fault);
            stringDictionary.Add(82029, Base_CommonEngine_Resources.Scania_Injector5Fault);
            stringDictionary.Add(82030, Base_CommonEngine_Resources.Scania_Injector6Fault);
            stringDictionary.Add(82031, Base_CommonEngine_Resources.Scania_Injector7Fault);
            stringDictionary.Add(82032, Base_CommonEngine_Resources.Scania_Injector8Fault);
            stringDictionary.Add(82033, Base_CommonEngine_Resources.Scania_MissingCANMsgDLN1);
            stringDictionary.Add(82034, Base_CommonEngine_Resources.Scania_MissingCANMsgCCVS);
            stringDictionary.Add(82035, Base_CommonEngine_Resources.Scania_BrakePedalSignalFault);
            stringDictionary.Add(82036, Base_CommonEngine_Resources.Scania_FaultInCoOrdinator);
        }
        #endregion
        #region PopulateErrorCodes
        /// <summary>
        /// This is called once to create the SPN to Error code dictionary
        /// </summary>
        protected override void PopulateErrorCodes()
        {
            // Keys are the SPN value that DecodeTroubleCode gets from b >> 8, written in decimal,
            // and the trailing comment gives the same value in hex. For example, 4096 = 0x1000 and
            // 4113 = 0x1011. When adding an entry, make sure the decimal key and the hex comment
            // agree, because only the decimal key is used. Each SPN can appear only once, but many
            // SPNs may share one message.
            canErrorDictionary.Add( 4096, GetStringFromID(stringDictionary, 82000) ); // SPN 0x1000   - Overspeed
            canErrorDictionary.Add( 4097, GetStringFromID(stringDictionary, 82000) ); // SPN 0x1001   - Overspeed
            canErrorDictionary.Add( 4112, GetStringFromID(stringDictionary, 82000) ); // SPN 0x1010   - Overspeed
            canErrorDictionary.Add( 4113, GetStringFromID(stringDictionary, 82000) ); // SPN 0x1011   - Overspeed
            // The speed sensor group begins at 0x10FF (4351), just below the 0x1100 block. This is
            // separate from the overspeed codes 0x1000, 0x1001, 0x1010 and 0x1011.
            canErrorDictionary.Add( 4351, GetStringFromID(stringDictionary, 82001) ); // SPN 0x10FF   - SpeedSensorFault
            canErrorDictionary.Add( 4352, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1100   - SpeedSensorFault
            canErrorDictionary.Add( 4353, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1101   - SpeedSensorFault
            canErrorDictionary.Add( 4354, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1102   - SpeedSensorFault
            canErrorDictionary.Add( 4355, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1103   - SpeedSensorFault
            canErrorDictionary.Add( 4356, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1104   - SpeedSensorFault
            canErrorDictionary.Add( 4357, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1105   - SpeedSensorFault
            canErrorDictionary.Add( 4358, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1106   - SpeedSensorFault
            canErrorDictionary.Add( 4359, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1107   - SpeedSensorFault
            canErrorDictionary.Add( 4608, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1200   - SpeedSensorFault
            canErrorDictionary.Add( 4609, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1201   - SpeedSensorFault
            canErrorDictionary.Add( 4610, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1202   - SpeedSensorFault
            canErrorDictionary.Add( 4611, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1203   - SpeedSensorFault
            canErrorDictionary.Add( 4612, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1204   - SpeedSensorFault
            canErrorDictionary.Add( 4613, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1205   - SpeedSensorFault
            canErrorDictionary.Add( 4614, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1206   - SpeedSensorFault
            canErrorDictionary.Add( 4615, GetStringFromID(stringDictionary, 82001) ); // SPN 0x1207   - SpeedSensorFault
            canErrorDictionary.Add( 8192, GetStringFromID(stringDictionary, 82002) ); // SPN 0x2000   - WaterTempSensorFault
            canErrorDictionary.Add( 8193, GetStringFromID(stringDictionary, 82002) ); // SPN 0x2001   - WaterTempSensorFault
            canErrorDictionary.Add( 8194, GetStringFromID(stringDictionary, 82002) ); // SPN 0x2002   - WaterTempSensorFault
            canErrorDictionary.Add( 8448, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2100   - ChargeAirSensorFault
            canErrorDictionary.Add( 8449, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2101   - ChargeAirSensorFault
            canErrorDictionary.Add( 8450, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2102   - ChargeAirSensorFault
            canErrorDictionary.Add( 8704, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2200   - ChargeAirSensorFault
            canErrorDictionary.Add( 8705, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2201   - ChargeAirSensorFault
            canErrorDictionary.Add( 8706, GetStringFromID(stringDictionary, 82003) ); // SPN 0x2202   - ChargeAirSensorFault
            canErrorDictionary.Add( 9216, GetStringFromID(stringDictionary, 82004) ); // SPN 0x2400   - OilPressSensorFault
            canErrorDictionary.Add( 9217, GetStringFromID(stringDictionary, 82004) ); // SPN 0x2401   - OilPressSensorFault
            canErrorDictionary.Add( 9218, GetStringFromID(stringDictionary, 82004) ); // SPN 0x2402   - OilPressSensorFault
            canErrorDictionary.Add( 9219, GetStringFromID(stringDictionary, 82004) ); // SPN 0x2403   - OilPressSensorFault
            canErrorDictionary.Add( 9728, GetStringFromID(stringDictionary, 82005) ); // SPN 0x2600   - SensorVoltsFault
            canErrorDictionary.Add( 9729, GetStringFromID(stringDictionary, 82005) ); // SPN 0x2601   - SensorVoltsFault
            canErrorDictionary.Add( 9984, GetStringFromID(stringDictionary, 82005) ); // SPN 0x2700   - SensorVoltsFault
            canErrorDictionary.Add( 9985, GetStringFromID(stringDictionary, 82005) ); // SPN 0x2701   - SensorVoltsFault
            // The battery codes are listed by message rather than in numeric order. 0x3200 and
            // 0x3204 mean high, 0x3201 and 0x3205 mean low, and 0x3202 is a general fault. 0x3203
            // has no entry and shows as a raw SPN.
            canErrorDictionary.Add(12800, GetStringFromID(stringDictionary, 82006) ); // SPN 0x3200   - HighBatteryVolts
            canErrorDictionary.Add(12804, GetStringFromID(stringDictionary, 82006) ); // SPN 0x3204   - HighBatteryVolts
            canErrorDictionary.Add(12801, GetStringFromID(stringDictionary, 82007) ); // SPN 0x3201   - LowBatteryVolts
            canErrorDictionary.Add(12805, GetStringFromID(stringDictionary, 82007) ); // SPN 0x3205   - LowBatteryVolts
            canErrorDictionary.Add(12802, GetStringFromID(stringDictionary, 82008) ); // SPN 0x3202   - BatteryVoltsFault
            // The 0x41xx codes map to three different messages, 0x4100 to shutdown, 0x4101 to a
            // memory write fault and 0x4102 to a memory fault. They are not one group.
            canErrorDictionary.Add(16640, GetStringFromID(stringDictionary, 82009) ); // SPN 0x4100   - EngineShutdown
            canErrorDictionary.Add(16641, GetStringFromID(stringDictionary, 82010) ); // SPN 0x4101   - MemoryWriteFault
            canErrorDictionary.Add(16642, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4102   - MemoryFault
            // The memory fault range skips from 0x4407 to 0x4410 (17424). The values 0x4408 to
            // 0x440F have no entry.
            canErrorDictionary.Add(17408, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4400   - MemoryFault
            canErrorDictionary.Add(17409, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4401   - MemoryFault
            canErrorDictionary.Add(17410, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4402   - MemoryFault
            canErrorDictionary.Add(17411, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4403   - MemoryFault
            canErrorDictionary.Add(17412, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4404   - MemoryFault
            canErrorDictionary.Add(17413, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4405   - MemoryFault
            canErrorDictionary.Add(17414, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4406   - MemoryFault
            canErrorDictionary.Add(17415, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4407   - MemoryFault
            canErrorDictionary.Add(17424, GetStringFromID(stringDictionary, 82011) ); // SPN 0x4410   - MemoryFault
            canErrorDictionary.Add(16896, GetStringFromID(stringDictionary, 82012) ); // SPN 0x4200   - RamFault
            canErrorDictionary.Add(16897, GetStringFromID(stringDictionary, 82012) ); // SPN 0x4201   - RamFault
            canErrorDictionary.Add(17152, GetStringFromID(stringDictionary, 82013) ); // SPN 0x4300   - EngineFault
            canErrorDictionary.Add(17153, GetStringFromID(stringDictionary, 82013) ); // SPN 0x4301   - EngineFault
            canErrorDictionary.Add(17154, GetStringFromID(stringDictionary, 82013) ); // SPN 0x4302   - EngineFault
            canErrorDictionary.Add(17155, GetStringFromID(stringDictionary, 82013) ); // SPN 0x4303   - EngineFault
            // The engine fault message also covers codes in the 0xE000 range (57346 to 57350, and
            // 58112 = 0xE300), not only 0x4300 to 0x4303.
            canErrorDictionary.Add(57346, GetStringFromID(stringDictionary, 82013) ); // SPN 0xE002   - EngineFault
            canErrorDictionary.Add(57347, GetStringFromID(stringDictionary, 82013) ); // SPN 0xE003   - EngineFault
            canErrorDictionary.Add(57348, GetStringFromID(stringDictionary, 82013) ); // SPN 0xE004   - EngineFault
            canErrorDictionary.Add(57349, GetStringFromID(stringDictionary, 82013) ); // SPN 0xe005   - EngineFault
            canErrorDictionary.Add(57350, GetStringFromID(stringDictionary, 82013) ); // SPN 0xE006   - EngineFault
            canErrorDictionary.Add(58112, GetStringFromID(stringDictionary, 82013) ); // SPN 0xe300   - EngineFault
            // SPNs near 0xFFFF, which are 0xFF94, 0xFF99, 0xFFEB and 0xFFFE, are single codes and
            // are not part of any range.
            canErrorDictionary.Add(65428, GetStringFromID(stringDictionary, 82014) ); // SPN 0xff94   - StarterMotorFault
            canErrorDictionary.Add(25088, GetStringFromID(stringDictionary, 82015) ); // SPN 0x6200   - FanFault
            canErrorDictionary.Add(25089, GetStringFromID(stringDictionary, 82015) ); // SPN 0x6201   - FanFault
            canErrorDictionary.Add(25600, GetStringFromID(stringDictionary, 82016) ); // SPN 0x6400   - WasteGateFault
            canErrorDictionary.Add(25601, GetStringFromID(stringDictionary, 82016) ); // SPN 0x6401   - WasteGateFault
            canErrorDictionary.Add(26112, GetStringFromID(stringDictionary, 82017) ); // SPN 0x6600   - StarterActuatorFault
            canErrorDictionary.Add(26113, GetStringFromID(stringDictionary, 82017) ); // SPN 0x6601   - StarterActuatorFault
            canErrorDictionary.Add(26117, GetStringFromID(stringDictionary, 82018) ); // SPN 0x6605   - StarterFault
            canErrorDictionary.Add(26118, GetStringFromID(stringDictionary, 82018) ); // SPN 0x6606   - StarterFault
            canErrorDictionary.Add(26370, GetStringFromID(stringDictionary, 82019) ); // SPN 0x6702   - ChargeAltFault
            canErrorDictionary.Add(26371, GetStringFromID(stringDictionary, 82019) ); // SPN 0x6703   - ChargeAltFault
            canErrorDictionary.Add(26626, GetStringFromID(stringDictionary, 82019) ); // SPN 0x6802   - ChargeAltFault
            canErrorDictionary.Add(26627, GetStringFromID(stringDictionary, 82019) ); // SPN 0x6803   - ChargeAltFault
            canErrorDictionary.Add(27136, GetStringFromID(stringDictionary, 82020) ); // SPN 0x6A00   - ExhaustBrakeFault
            canErrorDictionary.Add(27137, GetStringFromID(stringDictionary, 82020) ); // SPN 0x6A01   - ExhaustBrakeFault
            // Low oil pressure, low coolant level, high coolant temperature and emergency stop
            // each have codes in the 0xB0xx to 0xB3xx range. Some also have a second code at
            // 0xE2xx, 0xE5xx, 0xE6xx or 0xFFxx that gives the same message.
            canErrorDictionary.Add(45056, GetStringFromID(stringDictionary, 82021) ); // SPN 0xb000   - Low Oil Pressure
            canErrorDictionary.Add(45057, GetStringFromID(stringDictionary, 82021) ); // SPN 0xb001   - Low Oil Pressure
            canErrorDictionary.Add(58624, GetStringFromID(stringDictionary, 82021) ); // SPN 0xe500   - Low Oil Pressure
            canErrorDictionary.Add(45312, GetStringFromID(stringDictionary, 82022) ); // SPN 0xB100   - Low coolant level
            canErrorDictionary.Add(45313, GetStringFromID(stringDictionary, 82022) ); // SPN 0xb101   - Low coolant level
            canErrorDictionary.Add(65515, GetStringFromID(stringDictionary, 82022) ); // SPN 0xffeb   - Low coolant level
            canErrorDictionary.Add(45568, GetStringFromID(stringDictionary, 82023) ); // SPN 0xB200   - High coolant temperature
            canErrorDictionary.Add(57856, GetStringFromID(stringDictionary, 82023) ); // SPN 0xE200   - High coolant temperature
            canErrorDictionary.Add(45824, GetStringFromID(stringDictionary, 82024) ); // SPN 0xb300   - EMERGENCY STOP
            canErrorDictionary.Add(58880, GetStringFromID(stringDictionary, 82024) ); // SPN 0xe600   - EMERGENCY STOP
            // Each injector n uses SPNs 0xC(n-1)00 to 0xC(n-1)06, seven entries per injector.
            // Injector 1 is 0xC000 to 0xC006 (49152 to 49158), and injector 8 is 0xC700 to 0xC706
            // (50944 to 50950). SPNs from 0xCn07 upward are not mapped and fall back to the raw
            // code.
            canErrorDictionary.Add(49152, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC000   - Injector 1 fault
            canErrorDictionary.Add(49153, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC001   - Injector 1 fault
            canErrorDictionary.Add(49154, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC002   - Injector 1 fault
            canErrorDictionary.Add(49155, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC003   - Injector 1 fault
            canErrorDictionary.Add(49156, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC004   - Injector 1 fault
            canErrorDictionary.Add(49157, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC005   - Injector 1 fault
            canErrorDictionary.Add(49158, GetStringFromID(stringDictionary, 82025) ); // SPN 0xC006   - Injector 1 fault
            canErrorDictionary.Add(49408, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC100   - Injector 2 fault
            canErrorDictionary.Add(49409, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC101   - Injector 2 fault
            canErrorDictionary.Add(49410, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC102   - Injector 2 fault
            canErrorDictionary.Add(49411, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC103   - Injector 2 fault
            canErrorDictionary.Add(49412, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC104   - Injector 2 fault
            canErrorDictionary.Add(49413, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC105   - Injector 2 fault
            canErrorDictionary.Add(49414, GetStringFromID(stringDictionary, 82026) ); // SPN 0xC106   - Injector 2 fault
            canErrorDictionary.Add(49664, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC200   - Injector 3 fault
            canErrorDictionary.Add(49665, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC201   - Injector 3 fault
            canErrorDictionary.Add(49666, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC202   - Injector 3 fault
            canErrorDictionary.Add(49667, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC203   - Injector 3 fault
            canErrorDictionary.Add(49668, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC204   - Injector 3 fault
            canErrorDictionary.Add(49669, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC205   - Injector 3 fault
            canErrorDictionary.Add(49670, GetStringFromID(stringDictionary, 82027) ); // SPN 0xC206   - Injector 3 fault
            canErrorDictionary.Add(49920, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC300   - Injector 4 fault
            canErrorDictionary.Add(49921, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC301   - Injector 4 fault
            canErrorDictionary.Add(49922, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC302   - Injector 4 fault
            canErrorDictionary.Add(49923, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC303   - Injector 4 fault
            canErrorDictionary.Add(49924, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC304   - Injector 4 fault
            canErrorDictionary.Add(49925, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC305   - Injector 4 fault
            canErrorDictionary.Add(49926, GetStringFromID(stringDictionary, 82028) ); // SPN 0xC306   - Injector 4 fault
            canErrorDictionary.Add(50176, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC400   - Injector 5 fault
            canErrorDictionary.Add(50177, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC401   - Injector 5 fault
            canErrorDictionary.Add(50178, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC402   - Injector 5 fault
            canErrorDictionary.Add(50179, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC403   - Injector 5 fault
            canErrorDictionary.Add(50180, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC404   - Injector 5 fault
            canErrorDictionary.Add(50181, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC405   - Injector 5 fault
            canErrorDictionary.Add(50182, GetStringFromID(stringDictionary, 82029) ); // SPN 0xC406   - Injector 5 fault
            canErrorDictionary.Add(50432, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC500   - Injector 6 fault
            canErrorDictionary.Add(50433, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC501   - Injector 6 fault
            canErrorDictionary.Add(50434, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC502   - Injector 6 fault
            canErrorDictionary.Add(50435, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC503   - Injector 6 fault
            canErrorDictionary.Add(50436, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC504   - Injector 6 fault
            canErrorDictionary.Add(50437, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC505   - Injector 6 fault
            canErrorDictionary.Add(50438, GetStringFromID(stringDictionary, 82030) ); // SPN 0xC506   - Injector 6 fault
            canErrorDictionary.Add(50688, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc600   - Injector 7 fault
            canErrorDictionary.Add(50689, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc601   - Injector 7 fault
            canErrorDictionary.Add(50690, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc602   - Injector 7 fault
            canErrorDictionary.Add(50691, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc603   - Injector 7 fault
            canErrorDictionary.Add(50692, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc604   - Injector 7 fault
            canErrorDictionary.Add(50693, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc605   - Injector 7 fault
            canErrorDictionary.Add(50694, GetStringFromID(stringDictionary, 82031) ); // SPN 0xc606   - Injector 7 fault
            canErrorDictionary.Add(50944, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc700   - Injector 8 fault
            canErrorDictionary.Add(50945, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc701   - Injector 8 fault
            canErrorDictionary.Add(50946, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc702   - Injector 8 fault
            canErrorDictionary.Add(50947, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc703   - Injector 8 fault
            canErrorDictionary.Add(50948, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc704   - Injector 8 fault
            canErrorDictionary.Add(50949, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc705   - Injector 8 fault
            canErrorDictionary.Add(50950, GetStringFromID(stringDictionary, 82032) ); // SPN 0xc706   - Injector 8 fault
            // Only 0x3300 and 0x3303 are mapped in this block. 0x3301 and 0x3302 fall back to the
            // raw code.
            canErrorDictionary.Add(13056, GetStringFromID(stringDictionary, 82033) ); // SPN 0x3300   - Missing CAN message DLN1
            canErrorDictionary.Add(13059, GetStringFromID(stringDictionary, 82034) ); // SPN 0x3303   - Missing CAN message CCVS
            canErrorDictionary.Add(65433, GetStringFromID(stringDictionary, 82035) ); // SPN 0xff99   - Brake pedal signal fault
            canErrorDictionary.Add(65534, GetStringFromID(stringDictionary, 82036) ); // SPN 0xfffe   - Fault in co-ordinator
        }
        #endregion
    }
}
