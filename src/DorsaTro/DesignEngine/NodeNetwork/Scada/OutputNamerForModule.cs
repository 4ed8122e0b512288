/*
 * Resolves a display name for a module output number. It looks up that number's source entry in
 * the network's "OutputSourceLookupDictionary" and passes it to the namer registered for the
 * entry's lookup type. If there is no entry, or no namer is registered for its type, a no-control
 * namer is used instead. Each registered namer's Updated event is re-raised as this class's own
 * Updated event, so listeners subscribe in one place.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DorsaTro.PELRETOThreading;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.ModuleSpecific;
using DorsaTro.ModuleSpecific.Dictionaries;

#endregion

namespace DorsaTro.DesignEngine.NodeNetwork.Scada
{
  /// <summary>
  /// Base for namers: subclasses supply OutputName and call Updated_Trigger when a name changes;
  /// Dispose and ClearCache do nothing unless overridden.
  /// </summary>
  abstract class OutputNamer : IOutputNamer, IDisposable
  {
    public abstract String OutputName(int outputNumber, OutputSourceLookup outputSourceLookup);
    
    public event EventHandler<OutputNamerUpdateArgs> Updated;

    protected void Updated_Trigger(int outputNumber)
    {
      // Listeners receive the output number whose name changed, so they can refresh that one
      // entry.
      EventSource.Trigger(this.Updated, this, new OutputNamerUpdateArgs(outputNumber));
    }

    public virtual void Dispose()
    {}
    
    public virtual void ClearCache()
    {}
  }

  class OutputNamerForModule : IDisposable
  {
    private LookupDictionary<OutputSourceLookup> _outputSourceLookupDictionary;
    private Dictionary<OutputSourceLookupType, IOutputNamer> _outputNamersPerOutputSourceLookupType;
    NoOutputControlOutputNamer _outputNamerFromDummy;
    public event EventHandler<OutputNamerUpdateArgs> Updated;

    public OutputNamerForModule(Network network)
    {
      _outputNamersPerOutputSourceLookupType = new Dictionary<OutputSourceLookupType, IOutputNamer>();
      _outputSourceLookupDictionary = network.FindDictionary<OutputSourceLookup>("OutputSourceLookupDictionary");

      // The fallback namer is not registered by type, so it is neither reached through the map nor
      // forwarded through Update_Forward.
      _outputNamerFromDummy = new NoOutputControlOutputNamer();

      this.Add(OutputSourceLookupType.FixedString, new EnumeratedControlOutputNamer(network));
      this.Add(OutputSourceLookupType.AlarmLookup, new DigitalControlOutputNamer(network));
      this.Add(OutputSourceLookupType.CustomOutput, new NamedAlarmControlOutputNamer(network));
    }

    public void Dispose()
    {
      _outputNamerFromDummy.Dispose();
      foreach (IOutputNamer outputNamer in _outputNamersPerOutputSourceLookupType.Values)
        outputNamer.Dispose();
    }

    private void Add(OutputSourceLookupType outputSourceLookupType, IOutputNamer outputNamer)
    {
      // Assigning by index means a second registration for the same type replaces the first one in
      // the map.
      _outputNamersPerOutputSourceLookupType[outputSourceLookupType] = outputNamer;
      outputNamer.Updated += new EventHandler<OutputNamerUpdateArgs>(Update_Forward);
    }

    /// <summary>
    /// The namer's event args are passed on unchanged, but the sender becomes this object.
    /// </summary>
    private void Update_Forward(object sender, OutputNamerUpdateArgs e)
    {
      EventSource.Trigger(this.Updated, this, e);
    }

    #region Interface
    public void Clear_Cache()
    {
      // Only registered namers are cleared; the fallback namer is not.
      foreach (IOutputNamer outputNamer in _outputNamersPerOutputSourceLookupType.Values)
        outputNamer.ClearCache();
    }

    public String OutputName(int outputNumber)
    {
      OutputSourceLookup outputSourceLookup = _outputSourceLookupDictionary.GetDefault(outputNumber, null);
      IOutputNamer outputNamer = null;
      // Example: output 5 with a CustomOutput entry goes to the namer registered for that type.
      // Output 9 with no entry, or with an unregistered type, goes to the fallback namer with a
      // null or unmatched lookup.
      if (outputSourceLookup == null || !_outputNamersPerOutputSourceLookupType.TryGetValue(outputSourceLookup.LookupType, out outputNamer))
        outputNamer = _outputNamerFromDummy;
      return outputNamer.OutputName(outputNumber, outputSourceLookup);
    }
    #endregion
  }
}
