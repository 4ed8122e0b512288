/*
 * Turns an alarm id into translated alarm text. The canonical lookup maps the id to a description
 * id, and that description id, prefixed with the alarm enumeration instance id, is the key passed
 * to the translation table.
 */
using System;
using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.Internationalization.Resources;
using DorsaTro.ModuleSpecific.Dictionaries;

namespace DorsaTro.NetworkUtils
{
  ///<inheritdoc cref="INamedAlarmNamer"/>
  public partial class NamedAlarmDefaultNamer : INamedAlarmNamer
  {
    ///<inheritdoc cref="INamedAlarmNamer"/>
    public event EventHandler<EventArgs> Updated;

    LookupDictionary<int> canonicalAlarmNames;

    ///<inheritdoc cref="NamedAlarmDefaultNamer"/>
    /// <param name="canonicalAlarmNames">Lookup dictionary with canonical strings (enumeration with value IDs)</param>
    public NamedAlarmDefaultNamer(LookupDictionary<int> canonicalAlarmNames)
    {
      this.canonicalAlarmNames = canonicalAlarmNames;
    }

    ///<inheritdoc cref="INamedAlarmNamer.NamedAlarmString(int, out string)"/>
    public bool NamedAlarmString(int alarmId, out string alarmString)
    {
      alarmString = string.Empty;
      if (canonicalAlarmNames != null)
      {
        int descriptionId = canonicalAlarmNames.GetDefault(alarmId, -1);
        // -1 marks an id absent from the lookup, so such ids keep the empty string.
        if (descriptionId != -1)
        {
          alarmString = PELRETOResources.Translate(TranslationTableId, AlarmEnumInstanceId + descriptionId.ToString());
        }
      }
      // Success means a non-empty translation, so a null lookup, an unknown id or an empty
      // translation all return false.
      return !string.IsNullOrEmpty(alarmString);
    }
  }
}
