using System;

namespace DorsaTro.DesignEngine.NodeNetwork
{
  /// <summary>
  /// The storage container for active input/alarm names
  /// </summary>
  /// <para>Holds the input files unique id seeds</para>
  /// <para>Subclass should decide how to utilise the seeded identifies to
  /// find its own table entries to read out strings (implement the method)</para>
  public interface IDigitalInputNamer
  {
    /// <summary>
    /// The event which the handler is subscribed to.
    /// </summary>
    event EventHandler<DigitalInputNameUpdateArgs> Updated;

    /// <summary>
    /// A string which describes the alarm
    /// </summary>
    /// <param name="alarmId">The alarm id to search for</param>
    /// <param name="page">Modbus page number of file</param>
    /// <returns>the alarm string</returns>
    string DigitalInputString(int alarmId, byte page);

    /// <summary>
    /// Produces a result indicating whether the string can be fetched or whether
    /// it'll arrive via the updated event handler
    /// </summary>
    /// <param name="alarmId">The alarm id to search for</param>
    /// <param name="basePage">The base page of the file</param>
    /// <param name="alarmString">The alarm string, when available</param>
    /// <returns>true if the string could be fetched now</returns>
    bool DigitalInputString(int alarmId, byte basePage, out string alarmString);
  }
}
