namespace DorsaTro.EngineAssemblies
{
    /// <summary>
    /// Engine controller whose trouble codes carry the fault number above the lowest 8 bits. Fault
    /// numbers here reach 386, so they do not fit in one byte.
    /// </summary>
    public class MTU : CANEngineWithSimpleDecodeBase
    {
        /// <summary>
        /// The constructor is protected, so instances come only from derived types. The comments
        /// below say the base constructor fills the dictionaries.
        /// </summary>
        protected MTU(byte[] b)
            : base(b)
        {
        }

        // ----------------------------------------------------------------------------
        /// <summary>
        /// Decodes the trouble code.
        /// </summary>
        /// <param name="b">The value to be decoded.</param>
        /// <returns>The string of the decoded trouble code.</returns>
        // ----------------------------------------------------------------------------
        override public string DecodeTroubleCode(uint b)
        {
            // The lowest 8 bits are dropped and the rest is the fault number. For example, b =
            // 0x00000500 gives 5, the first charge air entry, and b = 0x000182FF gives 386. The
            // result is at most 0xFFFFFF, so the cast to int is never negative. Any bits below the
            // top 24 never change which text is chosen.
            string str = GetStringOrEmptyValue (canErrorDictionary, (int) (b >> 8));
            // The code-only text is built on every call, even when a description is found, so that
            // both outcomes show the same number.
            string decodeTrouble = string.Format(CommonEngine.Base_CommonEngine_Resources.Engine_DTCDTCOnly, (int)(b >> 8));
            // An empty result means no description is known for this fault number. A fault number
            // with no entry, or with an empty text, falls back to showing the code alone.
            if (string.Empty == str)
                str = decodeTrouble;
            else
                str = string.Format(CommonEngine.Base_CommonEngine_Resources.Engine_DTCWithErrorDescription, str, (int)(b >> 8));

            // The result is always a formatted resource string, never null, as long as both format
            // resources are present.
            return str;
        }

        // ----------------------------------------------------------------------------
        // Method:      PopulateStrings()
        // Purpose:     Called from the constructor to populate internal resources.
        // Arguments:   none
        // Return:      void
        // ----------------------------------------------------------------------------
        override protected void PopulateStrings()
        {
            // Every id from 83000 to 83061 is added exactly once. Dictionary.Add throws on a
            // repeated key, so a new entry needs an unused id, and the mapping in
            // PopulateErrorCodes must refer to it.
            stringDictionary.Add(83000, CommonEngine.Base_CommonEngine_Resources.MTU_L1TCHARGEAIR);				// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83001, CommonEngine.Base_CommonEngine_Resources.MTU_L2TCHARGEAIR);				// L2=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83002, CommonEngine.Base_CommonEngine_Resources.MTU_L1TINTERCOOLER);				// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83003, CommonEngine.Base_CommonEngine_Resources.MTU_L1PLUBEOIL);					// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83004, CommonEngine.Base_CommonEngine_Resources.MTU_L2PLUBEOIL);					// L2=Engine Control, B1 Sensor 1 High

            stringDictionary.Add(83005, CommonEngine.Base_CommonEngine_Resources.MTU_L1COOLANTLEVEL);				// L1=Engine Control, B1 Coolant level low
            stringDictionary.Add(83006, CommonEngine.Base_CommonEngine_Resources.MTU_L2COOLANTLEVEL);				// L2=Engine Control, B1 Coolant level low, High,

            // This resource text is also used for 83054. Both fault numbers 29 and 30 therefore
            // show the same description, while their codes still differ in the output.
            stringDictionary.Add(83007, CommonEngine.Base_CommonEngine_Resources.MTU_ENGINEOVERSPEED);				// Engine over speed
            stringDictionary.Add(83008, CommonEngine.Base_CommonEngine_Resources.MTU_L1PFUELFILTERDIFF);			// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83009, CommonEngine.Base_CommonEngine_Resources.MTU_L1LEVELINTERCOOLER);			// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83010, CommonEngine.Base_CommonEngine_Resources.MTU_L2LEVELINTERCOOLER);			// L2=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83011, CommonEngine.Base_CommonEngine_Resources.MTU_L1TLUBEOIL);					// L1=Engine Control, B1 Sensor 1 High				Lubrication Oil temperature in front of oil coolers must be less than Lower limit value or greater than upper limit value
            stringDictionary.Add(83012, CommonEngine.Base_CommonEngine_Resources.MTU_L2TLUBEOIL);					// L2=Engine Control, B1 Sensor 1 High

            stringDictionary.Add(83013, CommonEngine.Base_CommonEngine_Resources.MTU_L1PFUEL);						// L1=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83014, CommonEngine.Base_CommonEngine_Resources.MTU_L2PFUEL);						// L2=Engine Control, B1 Sensor 1 out of Range
            stringDictionary.Add(83015, CommonEngine.Base_CommonEngine_Resources.MTU_L1TCOOLANT);					// L1=Engine Control, B1 Sensor 1 Low
            stringDictionary.Add(83016, CommonEngine.Base_CommonEngine_Resources.MTU_L2TCOOLANT);					// L2=Engine Control, B1 Sensor 1 High
            stringDictionary.Add(83017, CommonEngine.Base_CommonEngine_Resources.MTU_RAILLEAKAGE);					// Engine Control, B1 Rail Leakage
            stringDictionary.Add(83018, CommonEngine.Base_CommonEngine_Resources.MTU_RAILPRESSUREHIGH);				// Engine Control, B1 Rail Pressure High
            stringDictionary.Add(83019, CommonEngine.Base_CommonEngine_Resources.MTU_RAILPRESSURELOW);				// Engine Control, B1 Rail Pressure Low
            stringDictionary.Add(83020, CommonEngine.Base_CommonEngine_Resources.MTU_ENGINESPEEDLOW);				// Engine speed too low at the Start of finish of time diaphragm 1
            stringDictionary.Add(83021, CommonEngine.Base_CommonEngine_Resources.MTU_IDLESPEEDLOW);					// Idling speed too low
            stringDictionary.Add(83022, CommonEngine.Base_CommonEngine_Resources.MTU_RUNUPSPEEDLOW);				// Run-up speed too low at the beginning of finish of time diaphragm 1
            stringDictionary.Add(83023, CommonEngine.Base_CommonEngine_Resources.MTU_STARTSPEEDLOW);				// Starting speed too low
            stringDictionary.Add(83024, CommonEngine.Base_CommonEngine_Resources.MTU_PREHEATTEMPLIMIT2);			// End of pre-heating temperature limit 2 exceeded
            stringDictionary.Add(83025, CommonEngine.Base_CommonEngine_Resources.MTU_PREHEATTEMPLIMIT1);			// Selection method 1: End temperature limit for pre-heating, air intake exceeded

            // Maps to fault number 100, the only entry in the 100s.
            stringDictionary.Add(83026, CommonEngine.Base_CommonEngine_Resources.MTU_CHECKENGINE);					// SPN 624 (check engine light) for active trouble codes

            stringDictionary.Add(83027, CommonEngine.Base_CommonEngine_Resources.MTU_L1SUPPLYVOLTLOW);				// L1=Terminal 30, B1 Voltage Below Normal 
            stringDictionary.Add(83028, CommonEngine.Base_CommonEngine_Resources.MTU_L2SUPPLYVOLTLOW);				// L2=Terminal 30 MR, B1 Voltage Below Normal 
            stringDictionary.Add(83029, CommonEngine.Base_CommonEngine_Resources.MTU_L1SUPPLYVOLTHIGH);				// L1=Terminal 30, B1 Voltage Above Normal 
            stringDictionary.Add(83030, CommonEngine.Base_CommonEngine_Resources.MTU_L2SUPPLYVOLTHIGH);				// L2=Terminal 30 MR, B1 Voltage Above Normal 
            stringDictionary.Add(83031, CommonEngine.Base_CommonEngine_Resources.MTU_L1TELECTRONIC);				// L1=Engine Control, B1 Sensor 1 High Power Electronic System temperature too high 

            // The ids 83032 to 83049 map to fault numbers 201 to 266. That range has gaps, so the
            // ids stay consecutive while the fault numbers do not.
            stringDictionary.Add(83032, CommonEngine.Base_CommonEngine_Resources.MTU_SDTCOOLANT);					// SD Expected Message Not Received – J1939 – Engine #1 Coolant Temperature (SDT_COOLANT)
            stringDictionary.Add(83033, CommonEngine.Base_CommonEngine_Resources.MTU_SDTFUEL);						// SD Expected Message Not Received – J1939 – Engine #1 Fuel Temperature (SDT_FUEL)
            stringDictionary.Add(83034, CommonEngine.Base_CommonEngine_Resources.MTU_SDTCHARGEAIR);					// SD Expected Message Not Received – J1939 – Engine #1 Intercooler Temperature (SDT_CHARGEAIR)
            stringDictionary.Add(83035, CommonEngine.Base_CommonEngine_Resources.MTU_SDTCOOLANTINTERC);				// SD Expected Message Not Received – J1939 – Engine #1 Coolant Intercooler Temperature (SDT_COOLANTINTERC)
            stringDictionary.Add(83036, CommonEngine.Base_CommonEngine_Resources.MTU_SDPCHARGEAIR);					// SD Expected Message Not Received – J1939 – Engine #1 Intercooler Pressure Intercooler (SDP_CHARGEAIR)
            stringDictionary.Add(83037, CommonEngine.Base_CommonEngine_Resources.MTU_SDPLUBEOIL);					// SD Expected Message Not Received – J1939 – Engine #1 Oil Pressure (SDP_LUBEOIL)
            stringDictionary.Add(83038, CommonEngine.Base_CommonEngine_Resources.MTU_SDPRAILFUEL);					// SD Expected Message Not Received – J1939 – Engine #1 Fuel Pressure (SDP_FUEL)
            stringDictionary.Add(83039, CommonEngine.Base_CommonEngine_Resources.MTU_SDTLUBEOIL);					// SD Expected Message Not Received – J1939 – Engine #1 Oil Temperature (SDT_LUBOIL)
            stringDictionary.Add(83040, CommonEngine.Base_CommonEngine_Resources.MTU_SDCOOLANTLEVEL);				// SD Expected Message Not Received – J1939 – Engine #1 Engine Coolant Level (SD_COOLANTLEVEL)
            stringDictionary.Add(83041, CommonEngine.Base_CommonEngine_Resources.MTU_SDLEVELINTERCOOLER);			// SD Expected Message Not Received – J1939 – Engine #1 Coolant Level Intercooler (SD_LEVELINTERCOOLER)
            stringDictionary.Add(83042, CommonEngine.Base_CommonEngine_Resources.MTU_SDENGSPEEDSENSORS);			// SD Expected Message Not Received – J1939 – Engine #1 Rotation Direction of Crankshaft (SD_ENGSPEEDSENSORS)
            stringDictionary.Add(83043, CommonEngine.Base_CommonEngine_Resources.MTU_SDCRANKSHAFTSPEED);			// SD Expected Message Not Received – J1939 – Engine #1 Crankshaft Speed (SD_CRANKSHAFTSPEED)
            stringDictionary.Add(83044, CommonEngine.Base_CommonEngine_Resources.MTU_SDCAMSHAFTSPEED);				// SD Expected Message Not Received – J1939 – Engine #1 Speed Camshaft (SD_CAMSHAFTSPEED)
            stringDictionary.Add(83045, CommonEngine.Base_CommonEngine_Resources.MTU_SDPFUEL);						// SD Expected Message Not Received – J1939 – Engine #1 Fuel Delivery Pressure (SD_P_FUEL)
            stringDictionary.Add(83046, CommonEngine.Base_CommonEngine_Resources.MTU_SDPOWERSUPPLY);				// SD Expected Message Not Received – J1939 – Engine #1 Supply Voltage (SD_POWERSUPPLY)
            stringDictionary.Add(83047, CommonEngine.Base_CommonEngine_Resources.MTU_SDTELECTRONIC);				// SD Expected Message Not Received – J1939 – Engine #1 Temperature of Electronic of ECU (SD_T_ELECTRONIC)
            stringDictionary.Add(83048, CommonEngine.Base_CommonEngine_Resources.MTU_SDCANSPEEDDEMAND);			// SD Expected Message Not Received – J1939 – Engine #1 Out of Limits – Lowest Torque Rpm's (SD_CANSPEEDDEMAND)
            stringDictionary.Add(83049, CommonEngine.Base_CommonEngine_Resources.MTU_SDSPEEDDEMANDAN);				// SD Expected Message Not Received – J1939 – Engine #1 Out of Limits – Highest Torque Rpm's (SD_SPEEDDEMANDAN)

            stringDictionary.Add(83050, CommonEngine.Base_CommonEngine_Resources.MTU_MIMODULEFAIL);					// MINI – Remote MODULE Fail
            stringDictionary.Add(83051, CommonEngine.Base_CommonEngine_Resources.MTU_MINOTACTIVE);					// MINI – Remote Module Timeout

            stringDictionary.Add(83052, CommonEngine.Base_CommonEngine_Resources.MTU_CAN1NODELOST);				// CAN1 – 001 – CAN Bus Node Lost 
            stringDictionary.Add(83053, CommonEngine.Base_CommonEngine_Resources.MTU_CAN1ERRORPASSIVE);			// CAN1 – 001 – CAN Error Passive
            // The same resource as 83007, kept under its own id so that fault 30 has its own
            // string entry.
            stringDictionary.Add(83054, CommonEngine.Base_CommonEngine_Resources.MTU_ENGINEOVERSPEED);				// Engine overspeed – – SPN 189: Engine rated speed Specific engine speed variance exceeded 
            stringDictionary.Add(83055, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT1PLANTDEF);			// Output transmission 1 on Plant Input Device were altered
            stringDictionary.Add(83056, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT2PLANTDEF);			// Output transmission 2 on Plant Input Device were altered
            stringDictionary.Add(83057, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT3PLANTDEF);			// Output transmission 3 on Plant Input Device were altered
            stringDictionary.Add(83058, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT4PLANTDEF);			// Output transmission 4 on Plant Input Device were altered
            stringDictionary.Add(83059, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT5PLANTDEF);			// Output transmission 5 on Plant Input Device were altered
            stringDictionary.Add(83060, CommonEngine.Base_CommonEngine_Resources.MTU_TRANOUT6PLANTDEF);			// Output transmission 6 on Plant Input Device were altered
            stringDictionary.Add(83061, CommonEngine.Base_CommonEngine_Resources.MTU_CAN1BUSOFF);					// CAN1 – 001 – CAN Bus Node Bus Off
        }

        // ----------------------------------------------------------------------------
        // Method:      PopulateErrorCodes()
        // Purpose:     Called from the constructor to populate internal resources.
        // Arguments:   none
        // Return:      void
        // ----------------------------------------------------------------------------
        override protected void PopulateErrorCodes()
        {
            // These entries read from stringDictionary, so PopulateStrings must run before this
            // method. Otherwise each lookup finds no text for its id.
            canErrorDictionary.Add(5, GetStringFromID(stringDictionary, 83000));
            canErrorDictionary.Add(6, GetStringFromID(stringDictionary, 83001));
            canErrorDictionary.Add(9, GetStringFromID(stringDictionary, 83002));
            canErrorDictionary.Add(15, GetStringFromID(stringDictionary, 83003));
            canErrorDictionary.Add(16, GetStringFromID(stringDictionary, 83004));

            canErrorDictionary.Add(23, GetStringFromID(stringDictionary, 83005));
            canErrorDictionary.Add(24, GetStringFromID(stringDictionary, 83006));

            canErrorDictionary.Add(29, GetStringFromID(stringDictionary, 83007));
            canErrorDictionary.Add(33, GetStringFromID(stringDictionary, 83008));
            canErrorDictionary.Add(44, GetStringFromID(stringDictionary, 83009));
            canErrorDictionary.Add(45, GetStringFromID(stringDictionary, 83010));
            canErrorDictionary.Add(51, GetStringFromID(stringDictionary, 83011));
            canErrorDictionary.Add(52, GetStringFromID(stringDictionary, 83012));

            canErrorDictionary.Add(65, GetStringFromID(stringDictionary, 83013));
            canErrorDictionary.Add(66, GetStringFromID(stringDictionary, 83014));
            canErrorDictionary.Add(67, GetStringFromID(stringDictionary, 83015));
            canErrorDictionary.Add(68, GetStringFromID(stringDictionary, 83016));
            canErrorDictionary.Add(81, GetStringFromID(stringDictionary, 83017));
            canErrorDictionary.Add(82, GetStringFromID(stringDictionary, 83018));
            canErrorDictionary.Add(83, GetStringFromID(stringDictionary, 83019));
            canErrorDictionary.Add(89, GetStringFromID(stringDictionary, 83020));
            canErrorDictionary.Add(90, GetStringFromID(stringDictionary, 83021));
            canErrorDictionary.Add(91, GetStringFromID(stringDictionary, 83022));
            canErrorDictionary.Add(92, GetStringFromID(stringDictionary, 83023));
            canErrorDictionary.Add(93, GetStringFromID(stringDictionary, 83024));
            canErrorDictionary.Add(94, GetStringFromID(stringDictionary, 83025));

            canErrorDictionary.Add(100, GetStringFromID(stringDictionary, 83026));

            canErrorDictionary.Add(118, GetStringFromID(stringDictionary, 83027));
            canErrorDictionary.Add(119, GetStringFromID(stringDictionary, 83028));
            canErrorDictionary.Add(120, GetStringFromID(stringDictionary, 83029));
            canErrorDictionary.Add(121, GetStringFromID(stringDictionary, 83030));
            canErrorDictionary.Add(122, GetStringFromID(stringDictionary, 83031));

            canErrorDictionary.Add(201, GetStringFromID(stringDictionary, 83032));
            canErrorDictionary.Add(202, GetStringFromID(stringDictionary, 83033));
            canErrorDictionary.Add(203, GetStringFromID(stringDictionary, 83034));
            canErrorDictionary.Add(205, GetStringFromID(stringDictionary, 83035));
            canErrorDictionary.Add(208, GetStringFromID(stringDictionary, 83036));
            canErrorDictionary.Add(211, GetStringFromID(stringDictionary, 83037));
            canErrorDictionary.Add(215, GetStringFromID(stringDictionary, 83038));
            canErrorDictionary.Add(216, GetStringFromID(stringDictionary, 83039));
            canErrorDictionary.Add(220, GetStringFromID(stringDictionary, 83040));
            canErrorDictionary.Add(223, GetStringFromID(stringDictionary, 83041));
            canErrorDictionary.Add(229, GetStringFromID(stringDictionary, 83042));
            canErrorDictionary.Add(230, GetStringFromID(stringDictionary, 83043));
            canErrorDictionary.Add(231, GetStringFromID(stringDictionary, 83044));
            canErrorDictionary.Add(240, GetStringFromID(stringDictionary, 83045));
            canErrorDictionary.Add(245, GetStringFromID(stringDictionary, 83046));
            canErrorDictionary.Add(246, GetStringFromID(stringDictionary, 83047));
            canErrorDictionary.Add(250, GetStringFromID(stringDictionary, 83048));
            // Fault 266 is above 255, so more than the second byte of the raw value is needed to
            // reach it.
            canErrorDictionary.Add(266, GetStringFromID(stringDictionary, 83049));

            // The keys are not in ascending order from here on: 170, 30 and 186 come after higher
            // numbers. Lookup does not depend on insertion order. A duplicate key would throw,
            // though, so check the whole list before adding a number.
            canErrorDictionary.Add(170, GetStringFromID(stringDictionary, 83050));
            canErrorDictionary.Add(171, GetStringFromID(stringDictionary, 83051));
            canErrorDictionary.Add(180, GetStringFromID(stringDictionary, 83052));
            canErrorDictionary.Add(187, GetStringFromID(stringDictionary, 83053));
            // Fault 30 sits next to 29, but it is added late and linked to the second overspeed
            // id.
            canErrorDictionary.Add(30, GetStringFromID(stringDictionary, 83054));
            // Faults 381 to 386 map in order to output transmissions 1 to 6, ids 83055 to 83060.
            // Keep both runs aligned if one is extended.
            canErrorDictionary.Add(381, GetStringFromID(stringDictionary, 83055));
            canErrorDictionary.Add(382, GetStringFromID(stringDictionary, 83056));
            canErrorDictionary.Add(383, GetStringFromID(stringDictionary, 83057));
            canErrorDictionary.Add(384, GetStringFromID(stringDictionary, 83058));
            canErrorDictionary.Add(385, GetStringFromID(stringDictionary, 83059));
            canErrorDictionary.Add(386, GetStringFromID(stringDictionary, 83060));
            // CAN bus off is fault 186. It is added after 381 to 386, but it belongs numerically
            // between 180 and 187.
            canErrorDictionary.Add(186, GetStringFromID(stringDictionary, 83061));
        }
    }
}
