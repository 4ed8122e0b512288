using DorsaTro.Common;
using DorsaTro.NetworkUtils.Properties;

namespace DorsaTro.NetworkUtils
{
  /// <summary>
  /// This class interprets the TroubleCode in the SPN and PGN as an alarm within the AVR.
  /// </summary>
  public static class AVRCanAlarmLookup
  {
    #region Private Delclarations

    // TroubleCode values for alarms
    const uint TC_UnitNotConfigured = 133169183;
    /// <summary>
    /// The Elbebex codes are compared only after the low 8 bits are cleared, so each of these
    /// constants must keep its low byte at zero or its case can never match.
    /// </summary>
    const uint TC_StartupFailedTrip = 133169439;
    const uint TC_OverExciteTrip = 865280;
    const uint TC_LossOfSensing = 624642;
    const uint TC_PotentiometerFault = 133169666;

    // The engine type code for AVR alarms
    const ushort ET_CodeForAVRAlarms = 4096;

    // PELRETO Elbebex
    const uint TC_OverTemp = 133177344;
    const uint TC_TempSense_Fault = 133177600;
    const uint TC_HallEffect_Sensor = 133177856;
    const uint TC_Missing_Firing_Pulses = 133178112;
    const uint TC_Missing_Zero_Crossings = 133178368;
    const uint TC_OverExcitation_Current = 133178624;
    const uint TC_OverExcitation_Voltage = 133178880;
    const uint TC_Calibration_Error = 133179136;
    const uint TC_Stuck_Button = 133179392;
    const uint TC_PWM_Missing = 133179648;
    const uint TC_SCR_Shorted = 133179904;
    const uint TC_SCR_Open = 133180160;
    const uint TC_Field_Short = 133180416;
    const uint TC_Field_Open = 133180672;
    const uint TC_HW_ID_Fault = 133180928;
    const uint TC_Miss_Vital_Comm = 133181184;
    const uint TC_No_PWM = 133181440;
    const uint TC_Pot_Supply_Out_Of_TOL = 133181696;
    const uint TC_DPE_OverVoltage = 133181952;
    const uint TC_Not_Calibrated = 133182208;
    const uint TC_No_Feedback = 133182464;
    const uint TC_Over_300_Perc_Current = 133182720;
    const uint TC_Requesting_Variables = 133184000;

    #endregion Private Delclarations

    #region Public Methods

    /// <summary>
    /// Looks for the specific AVR alarms (may benefit from lookup table)
    /// </summary>
    /// <param name="troubleCode">trouble code to look up</param>
    /// <param name="checkElbebexAVRSPNs">
    /// if true, check AVR alarms unique to the Elbebex
    /// </param>
    /// <returns>
    /// The PELRETO text indicating an alarm. If that's not found on the AVRs, then the
    /// Elbebex lookup is executed.
    /// </returns>
    public static string DecodeError(uint troubleCode, bool checkElbebexAVRSPNs)
    {
      // The engine type code is set to the AVR value so a bare trouble code always passes the
      // engine type check in the overload below.
      var alarm = new CanError(troubleCode, ET_CodeForAVRAlarms, 0);
      return DecodeError(alarm, checkElbebexAVRSPNs);
    }

    /// <summary>
    /// Looks for the specific AVR alarms (may benefit from lookup table)
    /// </summary>
    /// <param name="alarm">alarm to decode</param>
    /// <param name="checkElbebexAVRSPNs">
    /// if true, check AVR alarms unique to the Elbebex
    /// </param>
    /// <returns>
    /// The PELRETO text indicating an alarm. If that's not found on the AVRs, then the
    /// Elbebex lookup is executed.
    /// </returns>
    public static string DecodeError(CanError alarm, bool checkElbebexAVRSPNs)
    {
      // This is the default result, returned when the engine type matches but no known code does,
      // including when the Elbebex check is turned off.
      string s = Network_NetworkUtils_Resources.AVRDecodeError_UnknownAlarmReceivedFromTheAVR;
      // Alarms from any other engine type are never matched against the trouble code tables, not
      // even the Elbebex table.
      if (alarm.EngineTypeCode != ET_CodeForAVRAlarms)
      {
        s = Network_NetworkUtils_Resources.AVRDecodeError_AlarmReceivedFromAnUnknownAVRType;
      }
      else
      {
        // The generic AVR codes are matched exactly, with all bits taken into account, and they
        // are checked before the Elbebex table.
        switch (alarm.TroubleCode)
        {
          case TC_UnitNotConfigured: s = Network_NetworkUtils_Resources.AVRDecodeError_UnitNotConfigured; break;
          case TC_StartupFailedTrip: s = Network_NetworkUtils_Resources.AVRDecodeError_StartupFailedTrip; break;
          case TC_OverExciteTrip: s = Network_NetworkUtils_Resources.AVRDecodeError_OverExciteTrip; break;
          case TC_LossOfSensing: s = Network_NetworkUtils_Resources.AVRDecodeError_LossOfSensing; break;
          case TC_PotentiometerFault: s = Network_NetworkUtils_Resources.AVRDecodeError_PotentiometerFault; break;
          default:
            // The Elbebex table is consulted only for codes that did not match a generic AVR
            // alarm. When it finds nothing, s keeps the unknown-alarm text.
            if (checkElbebexAVRSPNs) DecodeForElbebexAVRSPN(alarm, ref s);
            break;
        }
      }
      return s;
    }

    /// <summary>
    /// Checks the observed fault against the Elbebex AVR lookup.
    /// </summary>
    /// <param name="alarm">alarm to decode</param>
    /// <param name="s">if alarm is known, then s is changed to the appropriate text</param>
    static void DecodeForElbebexAVRSPN(CanError alarm, ref string s)
    {
      // The trouble code is cast to uint so that the shifts below act on an unsigned value.
      uint tc = (uint)alarm.TroubleCode;
      // The shift right and then left clears the low 8 bits, so any value in the low byte maps to
      // the same alarm. For example, 133177344 + 5 still matches TC_OverTemp.
      tc = tc >> 8;
      tc = tc << 8;
      // When no case matches, s is left as the caller set it.
      switch (tc)
      {
        case TC_OverTemp: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_OverTemp; break;
        case TC_TempSense_Fault: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_TempSense_Fault; break;
        case TC_HallEffect_Sensor: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_HallEffect_Sensor; break;
        case TC_Missing_Firing_Pulses: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Missing_Firing_Pulses; break;
        case TC_Missing_Zero_Crossings: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Missing_Zero_Crossings; break;
        case TC_OverExcitation_Current: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_OverExcitation_Current; break;
        case TC_OverExcitation_Voltage: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_OverExcitation_Voltage; break;
        case TC_Calibration_Error: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Calibration_Error; break;
        case TC_Stuck_Button: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Stuck_Button; break;
        case TC_PWM_Missing: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_PWM_Missing; break;
        case TC_SCR_Shorted: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_SCR_Shorted; break;
        case TC_SCR_Open: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_SCR_Open; break;
        case TC_Field_Short: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Field_Short; break;
        case TC_Field_Open: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Field_Open; break;
        case TC_HW_ID_Fault: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_HW_ID_Fault; break;
        case TC_Miss_Vital_Comm: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Miss_Vital_Comm; break;
        case TC_No_PWM: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_No_PWM; break;
        case TC_Pot_Supply_Out_Of_TOL: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Pot_Supply_Out_Of_TOL; break;
        case TC_DPE_OverVoltage: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_DPE_OverVoltage; break;
        case TC_Not_Calibrated: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Not_Calibrated; break;
        case TC_No_Feedback: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_No_Feedback; break;
        case TC_Over_300_Perc_Current: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Over_300_Perc_Current; break;
        case TC_Requesting_Variables: s = Network_NetworkUtils_Resources.AVRElbebexDecodeError_Requesting_Variables; break;
      }
    }

    #endregion Public Methods
  }
}
