/*
 * Names digital inputs from a fixed lookup of long names keyed by alarm id. The page arguments are
 * ignored, and both lookup forms answer at once, so the Updated event is never raised here.
 */
using System;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.FileHeaders;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.NetworkUtils
{
  ///<inheritdoc cref="IDigitalInputNamer"/>
  public class DigitalInputDefaultNamer : IDigitalInputNamer
  {
    LookupDictionary<string> longInputNames;

    ///<inheritdoc cref="IDigitalInputNamer"/>
    public event EventHandler<DigitalInputNameUpdateArgs> Updated;

    ///<inheritdoc cref="DigitalInputDefaultNamer"/>
    /// <param name="longInputNames">Long string names</param>
    public DigitalInputDefaultNamer(LookupDictionary<string> longInputNames)
    {
      this.longInputNames = longInputNames;
    }

    private string GetString(int alarmId)
    {
      const string unknownString = "Unknown Alarm: ";
      // Ids missing from the lookup get a fallback made of the resource text, the literal prefix
      // and the id, so for id 42 the text ends in "Unknown Alarm: 42".
      return longInputNames.GetDefault(alarmId, DorsaTro.NetworkUtils.Properties.Network_NetworkUtils_Resources.UnknownAlarm + unknownString + alarmId);
    }

    ///<inheritdoc cref="IDigitalInputNamer.DigitalInputString(int, byte)"/>
    public string DigitalInputString(int alarmId, byte page) { return GetString(alarmId); }

    ///<inheritdoc cref="IDigitalInputNamer.DigitalInputString(int, byte, out string)"/>
    public bool DigitalInputString(int alarmId, byte basePage, out string alarmString) { alarmString = GetString(alarmId); return true; }
  }
}
