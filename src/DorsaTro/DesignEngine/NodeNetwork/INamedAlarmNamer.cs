using System;

namespace DorsaTro.DesignEngine.NodeNetwork
{
  /// <summary>
  /// Named alarm namer
  /// </summary>
  /// <para>Holds the seed information</para>
  /// <para>Subclass should decide how to utilise the seed idenitifies to
  /// find its own table entries to read out strings</para>
  public interface INamedAlarmNamer
  {
    /// <summary>
    /// Used to trigger an update if a shared string changes.
    /// </summary>
    event EventHandler<EventArgs> Updated;

    /// <summary>
    /// The alarm string for shared string
    /// </summary>
    /// <param name="alarmId">The alarm id</param>
    /// <param name="alarmString">The string to output</param>
    /// <returns>true if a string was found</returns>
    bool NamedAlarmString(int alarmId, out string alarmString);
  }
}
