/*
 * Builds the table that maps internal integer indices to localised text from
 * Base_CommonEngine_Resources. The class's private SPN helper reads this table while the SPN and
 * FMI trouble-code tables are filled, and DecodeTroubleCode then reads those tables. Keys form two
 * consecutive blocks: 80000 to 80116 for parameter names, and 81000 to 81025 mostly for
 * failure-mode texts. All three dictionary fields start null. InitialiseSPNResource has to run
 * before InitialiseSPNCodeLookup, because SPN reads _spnResources without a null check; the
 * constructor calls them in that order. Each resource string is read once, at construction, and
 * kept in the dictionary.
 */
using System;
using System.Collections.Generic;
using DorsaTro.CommonEngine;

namespace DorsaTro.EngineAssemblies
{
    public partial class J1939 : EngineBase
    {
        #region *** Variables ***

        /// <summary>
        ///  J1939 SPN TroubleCode Output 
        /// </summary>
        Dictionary<uint, string> _spnCodes = null;

        /// <summary>
        ///  J1939 FMI TroubleCode Output 
        /// </summary>
        Dictionary<uint, string> _fmiCodes = null;

        /// <summary>
        ///  J1939 SPN Resources
        /// </summary>
        Dictionary<int, string> _spnResources = null;

        #endregion

        /// <summary>
        ///  Initialises the SPN resource look up table 
        /// </summary>
        private void InitialiseSPNResource()
        {
            /*
            * Constructs a SPN Resource that returns Internationalization resources based on SPN Index
            * SPN resources 80000 - 80116
            */

            _spnResources = new Dictionary<int, string>();

            // These keys are not J1939 SPN numbers but internal indices that
            // InitialiseSPNCodeLookup passes to SPN(). Renumbering or removing one means changing
            // its callers too; otherwise SPN() falls back to the index itself, so SPN(80200) would
            // store the text "80200" as a parameter name. Dictionary.Add throws ArgumentException
            // on a repeated key, which would abort the constructor, so any new entry needs an
            // index not already used here.
            _spnResources.Add(80000, Base_CommonEngine_Resources.J1939_AcceleratorPos);
            _spnResources.Add(80001, Base_CommonEngine_Resources.J1939_ActionAlertLamp);
            // Entries are ordered alphabetically by resource name, with consecutive keys. Slotting
            // a new name into the middle and renumbering those after it would move every later key
            // away from the index its callers pass. Appending after 80116 leaves existing lookups
            // untouched.
            _spnResources.Add(80002, Base_CommonEngine_Resources.J1939_AirFilterDiffPressure);
            _spnResources.Add(80003, Base_CommonEngine_Resources.J1939_AirInletPressure);
            _spnResources.Add(80004, Base_CommonEngine_Resources.J1939_AirInletTemperature);
            _spnResources.Add(80005, Base_CommonEngine_Resources.J1939_AirStartPressure);
            _spnResources.Add(80006, Base_CommonEngine_Resources.J1939_AirToFuelDiffPress);
            _spnResources.Add(80007, Base_CommonEngine_Resources.J1939_AltBearingTemp);
            _spnResources.Add(80008, Base_CommonEngine_Resources.J1939_AltWindingTemp);
            _spnResources.Add(80009, Base_CommonEngine_Resources.J1939_AlternatorCurrent);
            _spnResources.Add(80010, Base_CommonEngine_Resources.J1939_AlternatorSpeed);
            _spnResources.Add(80011, Base_CommonEngine_Resources.J1939_AlternatorVoltage);
            _spnResources.Add(80012, Base_CommonEngine_Resources.J1939_AmbientAirTemp);
            _spnResources.Add(80013, Base_CommonEngine_Resources.J1939_AuxCoolantTemp);
            // 80014 is shared by eighteen SPNs: the run 701 to 716 plus 1083 and 1084. Editing
            // this resource renames all of them at once.
            _spnResources.Add(80014, Base_CommonEngine_Resources.J1939_AuxiliaryIO);
            _spnResources.Add(80015, Base_CommonEngine_Resources.J1939_AuxiliaryPress);
            _spnResources.Add(80016, Base_CommonEngine_Resources.J1939_AuxiliaryTemp);
            _spnResources.Add(80017, Base_CommonEngine_Resources.J1939_BarometricPressure);
            _spnResources.Add(80018, Base_CommonEngine_Resources.J1939_BatteryCurrent);
            _spnResources.Add(80019, Base_CommonEngine_Resources.J1939_BatteryMainSwitch);
            _spnResources.Add(80020, Base_CommonEngine_Resources.J1939_BatteryVoltage);
            _spnResources.Add(80021, Base_CommonEngine_Resources.J1939_BoostPressure);
            _spnResources.Add(80022, Base_CommonEngine_Resources.J1939_ChargeAlternator);
            // SPN 0 maps here, so any trouble code below 256 decodes to this name, because
            // DecodeTroubleCode takes the SPN from bit 8 upward; for example, 0x05 gives SPN 0 and
            // FMI 5.
            _spnResources.Add(80023, Base_CommonEngine_Resources.J1939_CheckEngine);
            // 80024 covers the whole run of SPNs 1444 to 1465, twenty-two consecutive codes that
            // decode to one name.
            _spnResources.Add(80024, Base_CommonEngine_Resources.J1939_CombustionTime);
            _spnResources.Add(80025, Base_CommonEngine_Resources.J1939_CoolantFilterDiffPres);
            _spnResources.Add(80026, Base_CommonEngine_Resources.J1939_CoolantLevel);
            _spnResources.Add(80027, Base_CommonEngine_Resources.J1939_CoolantLoadIncrease);
            _spnResources.Add(80028, Base_CommonEngine_Resources.J1939_CoolantPressure);
            // Worked example: trouble code 0x6E03 gives SPN 0x6E = 110 and FMI 3. The lookup table
            // stores SPN 110 with the text of this key, so the decoded message pairs this name
            // with the 81007 text chosen for FMI 3.
            _spnResources.Add(80029, Base_CommonEngine_Resources.J1939_CoolantTemperature);
            _spnResources.Add(80030, Base_CommonEngine_Resources.J1939_CrankTerminateRelay);
            // 80031 is reached from four SPNs: 22, 101, 153 and 1264.
            _spnResources.Add(80031, Base_CommonEngine_Resources.J1939_CrankcasePressure);
            _spnResources.Add(80032, Base_CommonEngine_Resources.J1939_DiagnosticLamp);
            _spnResources.Add(80033, Base_CommonEngine_Resources.J1939_ECUConfig);
            _spnResources.Add(80034, Base_CommonEngine_Resources.J1939_ECUMemory);
            // 80035 backs both SPN 620 and SPN 678.
            _spnResources.Add(80035, Base_CommonEngine_Resources.J1939_ECUPowerFault);
            _spnResources.Add(80036, Base_CommonEngine_Resources.J1939_ECUSoftware);
            _spnResources.Add(80037, Base_CommonEngine_Resources.J1939_ECUTemperature);
            _spnResources.Add(80038, Base_CommonEngine_Resources.J1939_ElectricalLoad);
            _spnResources.Add(80039, Base_CommonEngine_Resources.J1939_ElectricalVoltage);
            _spnResources.Add(80040, Base_CommonEngine_Resources.J1939_EngineOilLevel);
            _spnResources.Add(80041, Base_CommonEngine_Resources.J1939_EngineOilTemp);
            _spnResources.Add(80042, Base_CommonEngine_Resources.J1939_EnginePower);
            _spnResources.Add(80043, Base_CommonEngine_Resources.J1939_EngineProtectSystem);
            // 80044 is shared by SPNs 190, 273, 515, 1772 and 1773.
            _spnResources.Add(80044, Base_CommonEngine_Resources.J1939_EngineSpeed);
            _spnResources.Add(80045, Base_CommonEngine_Resources.J1939_EngineTiming);
            _spnResources.Add(80046, Base_CommonEngine_Resources.J1939_EngineTimingError);
            // 80047 is shared by SPNs 512, 513, 1248, 1249, 1774 and 1775.
            _spnResources.Add(80047, Base_CommonEngine_Resources.J1939_EngineTorque);
            _spnResources.Add(80048, Base_CommonEngine_Resources.J1939_ExhaustGasPressure);
            // 80049 names SPN 173 and the twenty consecutive SPNs 1137 to 1156.
            _spnResources.Add(80049, Base_CommonEngine_Resources.J1939_ExhaustGasTemp);
            _spnResources.Add(80050, Base_CommonEngine_Resources.J1939_FuelFilterDiffPress);
            _spnResources.Add(80051, Base_CommonEngine_Resources.J1939_FuelFlowRate);
            _spnResources.Add(80052, Base_CommonEngine_Resources.J1939_FuelLeakage);
            _spnResources.Add(80053, Base_CommonEngine_Resources.J1939_FuelLevel);
            _spnResources.Add(80054, Base_CommonEngine_Resources.J1939_FuelPressure);
            _spnResources.Add(80055, Base_CommonEngine_Resources.J1939_FuelPumpInletPress);
            _spnResources.Add(80056, Base_CommonEngine_Resources.J1939_FuelRailPressure);
            _spnResources.Add(80057, Base_CommonEngine_Resources.J1939_FuelRate);
            _spnResources.Add(80058, Base_CommonEngine_Resources.J1939_FuelSpecificGravity);
            _spnResources.Add(80059, Base_CommonEngine_Resources.J1939_FuelTemperature);
            _spnResources.Add(80060, Base_CommonEngine_Resources.J1939_FuelValvePosition);
            _spnResources.Add(80061, Base_CommonEngine_Resources.J1939_FuelValvePressure);
            _spnResources.Add(80062, Base_CommonEngine_Resources.J1939_GasSupplyPressure);
            _spnResources.Add(80063, Base_CommonEngine_Resources.J1939_HighCoolantTempLamp);
            _spnResources.Add(80064, Base_CommonEngine_Resources.J1939_IdleShutdown);
            // 80065 and 80066 each name a long consecutive run in the lookup table: SPNs 1413 to
            // 1436 and 1393 to 1412 respectively.
            _spnResources.Add(80065, Base_CommonEngine_Resources.J1939_IgnitionTiming);
            _spnResources.Add(80066, Base_CommonEngine_Resources.J1939_IgnitionTransformer);
            // 80067 names the six SPNs 651 to 656, and 80064 two entries above names SPNs 590 to
            // 594.
            _spnResources.Add(80067, Base_CommonEngine_Resources.J1939_Injector);
            _spnResources.Add(80068, Base_CommonEngine_Resources.J1939_InjectorControlPress);
            _spnResources.Add(80069, Base_CommonEngine_Resources.J1939_InjectorMeterRailPress);
            _spnResources.Add(80070, Base_CommonEngine_Resources.J1939_InjectorTimingRailPress);
            _spnResources.Add(80071, Base_CommonEngine_Resources.J1939_IntakeManifoldPress);
            _spnResources.Add(80072, Base_CommonEngine_Resources.J1939_IntakeManifoldTemp);
            _spnResources.Add(80073, Base_CommonEngine_Resources.J1939_IntercoolerTemp);
            _spnResources.Add(80074, Base_CommonEngine_Resources.J1939_IntercoolerThermostat);
            _spnResources.Add(80075, Base_CommonEngine_Resources.J1939_LowOilPressure);
            _spnResources.Add(80076, Base_CommonEngine_Resources.J1939_MainBearingTemp);
            _spnResources.Add(80077, Base_CommonEngine_Resources.J1939_Make);
            _spnResources.Add(80078, Base_CommonEngine_Resources.J1939_MassFlow);
            _spnResources.Add(80079, Base_CommonEngine_Resources.J1939_Model);
            _spnResources.Add(80080, Base_CommonEngine_Resources.J1939_OilFilterDiffPressure);
            _spnResources.Add(80081, Base_CommonEngine_Resources.J1939_OilPressure);
            // 80082, 80083 and 80084 all hold J1939_OilQuality. SPNs 1476, 1477 and 1478 point at
            // them one to one, so the three decode to the same name unless these keys are given
            // different resources.
            _spnResources.Add(80082, Base_CommonEngine_Resources.J1939_OilQuality);
            _spnResources.Add(80083, Base_CommonEngine_Resources.J1939_OilQuality);
            _spnResources.Add(80084, Base_CommonEngine_Resources.J1939_OilQuality);
            _spnResources.Add(80085, Base_CommonEngine_Resources.J1939_OilRemoteReservoir);
            _spnResources.Add(80086, Base_CommonEngine_Resources.J1939_OutputShaftSpeed);
            _spnResources.Add(80087, Base_CommonEngine_Resources.J1939_Overspeed);
            _spnResources.Add(80088, Base_CommonEngine_Resources.J1939_OxygenSensor);
            _spnResources.Add(80089, Base_CommonEngine_Resources.J1939_ParticulateTrapPress);
            _spnResources.Add(80090, Base_CommonEngine_Resources.J1939_RackPosition);
            _spnResources.Add(80091, Base_CommonEngine_Resources.J1939_SerialNumber);
            _spnResources.Add(80092, Base_CommonEngine_Resources.J1939_ShutdownLamp);
            _spnResources.Add(80093, Base_CommonEngine_Resources.J1939_ShutdownOverride);
            _spnResources.Add(80094, Base_CommonEngine_Resources.J1939_StarterMode);
            _spnResources.Add(80095, Base_CommonEngine_Resources.J1939_TestEngineLamp);
            _spnResources.Add(80096, Base_CommonEngine_Resources.J1939_TimeSinceRebuild);
            _spnResources.Add(80097, Base_CommonEngine_Resources.J1939_TimeSinceService);
            _spnResources.Add(80098, Base_CommonEngine_Resources.J1939_TotalEngineHours);
            _spnResources.Add(80099, Base_CommonEngine_Resources.J1939_TotalEngineRevs);
            _spnResources.Add(80100, Base_CommonEngine_Resources.J1939_TotalFuelUsed);
            _spnResources.Add(80101, Base_CommonEngine_Resources.J1939_TotalIdleFuelUsed);
            _spnResources.Add(80102, Base_CommonEngine_Resources.J1939_TotalIdleHours);
            _spnResources.Add(80103, Base_CommonEngine_Resources.J1939_TurboBoostPressure);
            _spnResources.Add(80104, Base_CommonEngine_Resources.J1939_TurboInletPress);
            // 80105 and 80106 both hold J1939_TurboInletTemp, so SPNs 1172 to 1175 and 1180 to
            // 1183, which use these two keys, all decode to the same name.
            _spnResources.Add(80105, Base_CommonEngine_Resources.J1939_TurboInletTemp);
            _spnResources.Add(80106, Base_CommonEngine_Resources.J1939_TurboInletTemp);
            _spnResources.Add(80107, Base_CommonEngine_Resources.J1939_TurboOilLevel);
            _spnResources.Add(80108, Base_CommonEngine_Resources.J1939_TurboOilPressure);
            _spnResources.Add(80109, Base_CommonEngine_Resources.J1939_TurboOilTemperature);
            _spnResources.Add(80110, Base_CommonEngine_Resources.J1939_TurboOutletTemp);
            _spnResources.Add(80111, Base_CommonEngine_Resources.J1939_TurboSpeed);
            _spnResources.Add(80112, Base_CommonEngine_Resources.J1939_WaitToStartLamp);
            _spnResources.Add(80113, Base_CommonEngine_Resources.J1939_WarningLamp);
            _spnResources.Add(80114, Base_CommonEngine_Resources.J1939_WastegateDrive);
            _spnResources.Add(80115, Base_CommonEngine_Resources.J1939_WastegatePosition);
            // 80116 ends the parameter block. Any index not listed in either block makes SPN()
            // return its digits instead of text.
            _spnResources.Add(80116, Base_CommonEngine_Resources.J1939_WaterInFuel);

            //SPN Fault resources 81000 - 81025
            _spnResources.Add(81000, Base_CommonEngine_Resources.J1939_High);
            // The 81000 block holds texts for how a parameter failed. The FMI table maps FMI 0 to
            // 19 in order onto 81004 to 81023, FMI 20 to 30 onto the generic 81002, and FMI 31
            // onto 81024, so reordering these keys changes which text each FMI shows.
            _spnResources.Add(81001, Base_CommonEngine_Resources.J1939_Low);
            _spnResources.Add(81002, Base_CommonEngine_Resources.J1939_Fault);
            _spnResources.Add(81003, Base_CommonEngine_Resources.J1939_CalFault);
            _spnResources.Add(81004, Base_CommonEngine_Resources.J1939_HighMostSevere);
            _spnResources.Add(81005, Base_CommonEngine_Resources.J1939_LowMostSevere);
            _spnResources.Add(81006, Base_CommonEngine_Resources.J1939_ErraticIncorrectData);
            _spnResources.Add(81007, Base_CommonEngine_Resources.J1939_HighVoltageOrShort);
            _spnResources.Add(81008, Base_CommonEngine_Resources.J1939_LowVoltageOrShort);
            _spnResources.Add(81009, Base_CommonEngine_Resources.J1939_LowCurrentOrOpen);
            _spnResources.Add(81010, Base_CommonEngine_Resources.J1939_HighCurrentOrGnd);
            _spnResources.Add(81011, Base_CommonEngine_Resources.J1939_NotResponding);
            _spnResources.Add(81012, Base_CommonEngine_Resources.J1939_AbnormalFrequency);
            _spnResources.Add(81013, Base_CommonEngine_Resources.J1939_AbnormalUpdateRate);
            _spnResources.Add(81014, Base_CommonEngine_Resources.J1939_AbnormalRateChange);
            _spnResources.Add(81015, Base_CommonEngine_Resources.J1939_FaultCauseUnknown);
            _spnResources.Add(81016, Base_CommonEngine_Resources.J1939_BadDeviceOrComponent);
            _spnResources.Add(81017, Base_CommonEngine_Resources.J1939_CalibrationFault);
            _spnResources.Add(81018, Base_CommonEngine_Resources.J1939_SpecialInstructions);
            _spnResources.Add(81019, Base_CommonEngine_Resources.J1939_HighLeastSevere);
            _spnResources.Add(81020, Base_CommonEngine_Resources.J1939_HighModerate);
            _spnResources.Add(81021, Base_CommonEngine_Resources.J1939_LowLeastSevere);
            _spnResources.Add(81022, Base_CommonEngine_Resources.J1939_LowModerate);
            _spnResources.Add(81023, Base_CommonEngine_Resources.J1939_NetworkError);
            _spnResources.Add(81024, Base_CommonEngine_Resources.J1939_FaultExists);
            // 81025 sits in the failure block but is read as a parameter name, for SPN 3719. SPN()
            // only matches the key, so the block a key sits in carries no meaning to the lookup.
            _spnResources.Add(81025, Base_CommonEngine_Resources.J1939_CalculatedSootLevel);

        }
    }
}
