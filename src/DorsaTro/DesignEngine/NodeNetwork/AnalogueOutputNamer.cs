using System;
using System.Collections.Generic;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.DesignEngine.NodeNetwork.Core;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.NodeNetwork.Scada;
using DorsaTro.ModuleSpecific.Dictionaries;
using DorsaTro.ModuleSpecific;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.NodeNetwork
{
  /// <summary>
  /// Holds arguments for triggering event updates associated with Analogue Output Namer
  /// </summary>
  public class AnalogueOutputNameUpdateArgs : EventArgs
  {
    /// <summary>
    /// The page byte associated with this update
    /// </summary>
    public readonly byte Page;
    /// <summary>
    /// The register associated with this update
    /// </summary>
    public readonly int Register;

    /// <summary>
    /// Builds a AnalogueOutputNameUpdateArgs instance
    /// </summary>
    /// <param name="register">Register</param>
    /// <param name="page">Page</param>
    public AnalogueOutputNameUpdateArgs(int register, byte page)
    {
      Register = register;
      Page = page;
    }
  }

  public class AnalogueOutputNamer : IDisposable
  {
    private GencommCache cache;
    private OutputNamerForModule eventHandler;
    EventHandler<AnalogueOutputNameUpdateArgs> updatedHandler;
    public event EventHandler<AnalogueOutputNameUpdateArgs> Updated
    {
      add
      {
        // These accessors are lock-free. Each loop retries the combine or remove until no other
        // thread has swapped the handler in the meantime.
        EventHandler<AnalogueOutputNameUpdateArgs> start, desired, finish;
        start = updatedHandler;
        do
        {
          finish = start;
          desired = (EventHandler<AnalogueOutputNameUpdateArgs>)Delegate.Combine(finish, value);
          start = System.Threading.Interlocked.CompareExchange(ref updatedHandler, desired, finish);
        } while (start != finish);
      }
      remove
      {
        EventHandler<AnalogueOutputNameUpdateArgs> start, desired, finish;
        start = updatedHandler;
        do
        {
          finish = start;
          desired = (EventHandler<AnalogueOutputNameUpdateArgs>)Delegate.Remove(finish, value);
          start = System.Threading.Interlocked.CompareExchange(ref updatedHandler, desired, finish);
        } while (start != finish);
      }
    }

    private LookupDictionary<OutputSourceLookup> existingDictionary;
    private Enumeration resolver;

    // Dictionary used to maintain a reference of what analogue outputs have been seen since 
    // last cache clearing
    private Dictionary<int, AnalogueSourceData> analogueOutputs = new Dictionary<int, AnalogueSourceData>();

    /// <summary>
    /// This is a struct, so the values held in the dictionary are copies. To change an entry, the
    /// whole value must be written back.
    /// </summary>
    private struct AnalogueSourceData
    {
      public bool analogueSourceSeenInCache;
      public int sourceId;
      public int register;
      public byte page;

      public AnalogueSourceData(int sourceId, int register, byte page)
      {
        // This field is true for every entry built by the constructor. A
        // default(AnalogueSourceData) would have it false.
        analogueSourceSeenInCache = true;
        this.sourceId = sourceId;
        this.register = register;
        this.page = page;
      }
    }

    private AnalogueOutputNamer(Network nw)
    {
      ScadaModule module = GenCommManager.NetworkModule(nw);
      eventHandler = new OutputNamerForModule(nw);

      // The dictionary may be missing. In that case existingDictionary stays null and every name
      // falls back to the default description.
      nw.TryFindDictionary(GeneralConfiguration.C.OUTPUT_SOURCE_ID, out existingDictionary);
      resolver = DataType<Enumeration>.FindExisting(nw, GeneralConfiguration.C.OUTPUT_SOURCE_ID);

      eventHandler.Updated += RegistryUpdated;
      // Obtain the back-end cache
      cache = GencommCache.Instance(module);

      //Subscribe to events
      cache.Cleared += EventSurrogate<EventArgs>.For(CacheCleared);
      // Removal in NodeNetworkDisposed depends on EventSurrogate.For returning a delegate that
      // matches the one added here.
      cache.Obtained += EventSurrogate<GenCommReadResult>.For(ResultObtained);
      nw.Disposed += NodeNetworkDisposed;
    }

    /// <summary>
    /// Disposes
    /// </summary>
    public void Dispose()
    {
      eventHandler.Dispose();
    }

    private void RegistryUpdated(object sender, OutputNamerUpdateArgs args)
    {
      TriggerUpdatesIfAnalogueSourceIdChanged(args.ControlSourceID);
    }

    private void NodeNetworkDisposed(object sender, EventArgs args)
    {
      cache.Cleared -= EventSurrogate<EventArgs>.For(CacheCleared);
      cache.Obtained -= EventSurrogate<GenCommReadResult>.For(ResultObtained);
    }

    // Network, Namer mapping dictionary
    static NetworkDictionary<AnalogueOutputNamer> namerDictionary = new NetworkDictionary<AnalogueOutputNamer>();

    /// <summary>
    /// Returns the AnalogueOutputNamer instance for the given network.
    /// Instanciates one if it is not already available.
    /// </summary>
    /// <param name="nw">Network in question.</param>
    /// <returns>AnalogueOutputNamer instance for use in GUI binding.</returns>
    public static AnalogueOutputNamer Instance(Network nw)
    {
      AnalogueOutputNamer namer;
      // There is one namer per network. Its cache subscriptions stay in place until the network is
      // disposed.
      if (!namerDictionary.TryGetValue(nw, out namer))
      {
        namer = new AnalogueOutputNamer(nw);
        namerDictionary[nw] = namer;
      }
      return namer;
    }

    // Gencomm address to request mapping stored for when a request is needed again
    static Dictionary<ushort, GenCommReadRequest> addressToRequest = new Dictionary<ushort, GenCommReadRequest>();
    // Gencomm address to page mapping stored for when a request is needed again
    static Dictionary<ushort, byte> addressToPage = new Dictionary<ushort, byte>();
    private GenCommReadRequest CorrespondingRequest(byte page, byte register)
    {
      // Page and register are packed into 16 bits: page 2, register 5 gives 0x0205, which is 517.
      ushort address = (ushort)((page << 8) + register);
      GenCommReadRequest request;
      if (!addressToRequest.TryGetValue(address, out request))
      {
        // The request reads a single register.
        request = new GenCommReadRequest(address, 1, byte.MaxValue, false);
        addressToRequest[address] = request;
        addressToPage[address] = page;
      }
      return request;
    }

    private bool ObtainRegisterFromRequest(GenCommReadRequest request, out int outputRegister, out byte outputRegPage)
    {
      bool gotCachedRegister = false;
      outputRegister = -1;
      outputRegPage = 0;

      if (addressToPage.TryGetValue(request.StartAddress, out outputRegPage))
      {
        // This reverses the packing in CorrespondingRequest: 517 - (2 << 8) = 5.
        outputRegister = request.StartAddress - (outputRegPage << 8);
        gotCachedRegister = true;
      }
      return gotCachedRegister;
    }

    private void TriggerUpdatesIfAnalogueSourceIdChanged(int controlSourceID)
    {
      foreach (KeyValuePair<int, AnalogueSourceData> kvp in analogueOutputs)
      {
        // Only outputs already read into the cache whose source matches the changed control source
        // are refreshed.
        if (kvp.Value.analogueSourceSeenInCache && kvp.Value.sourceId == controlSourceID)
        {
          TriggerRegisterForNameUpdate(kvp.Value.register, kvp.Value.page);
        }
      }
    }

    /// <summary>
    /// Triggers an AnalogueOutputNameUpdateArgs event registered with the Updated
    /// event.
    /// <para>The Updated event is triggered after obtaining analogue source data</para>
    /// </summary>
    /// <param name="register">Register analogue source data is associated with</param>
    /// <param name="page">Page analogue source data is associated with</param>
    private void TriggerRegisterForNameUpdate(int register, byte page)
    {
      AnalogueOutputNameUpdateArgs args = new AnalogueOutputNameUpdateArgs(register, page);
      EventSource.Trigger(updatedHandler, this, args);
    }

    private void ResultObtained(object sender, GenCommReadResult result)
    {
      int register;
      byte registerPage;
      // A result whose address was never requested through this class is not recorded. The update
      // below then fires with register -1 and page 0.
      if (ObtainRegisterFromRequest(result.Request, out register, out registerPage))
      {
        // The entry is keyed by the packed address, so a later read of the same register replaces
        // the earlier source.
        analogueOutputs[result.Request.StartAddress] = new AnalogueSourceData(result.Values[0], register, registerPage);
      }
      TriggerRegisterForNameUpdate(register, registerPage);
    }

    private void CacheCleared(object sender, EventArgs args)
    {
      // Listeners are notified before the entries are cleared, because the register and page they
      // need come from those entries.
      foreach (AnalogueSourceData data in analogueOutputs.Values)
      {
        TriggerRegisterForNameUpdate(data.register, data.page);
      }
      eventHandler.Clear_Cache();
      analogueOutputs.Clear();
    }

    // Attempts to generate the name of the Analogue Output.
    // If it's already cached and this named value is changed, it will trigger an event
    // update for the register to provide the most up-to-date value.
    private string GenerateAnalogueOutputNamePage(byte register, string defaultDesciption, byte page, CustomStrings customStrings, Enumeration resolver, LookupDictionary<OutputSourceLookup> existingDictionary, out int analogueSource)
    {
      string analogueName = string.Empty;
      analogueSource = 0;
      GenCommReadRequest request = CorrespondingRequest(page, register);
      // Fetch may return null when the register has not been read yet. The default description is
      // then used, and a later result raises Updated.
      GenCommReadResult analogueOutput = cache.Fetch(request);

      if (analogueOutput != null && existingDictionary != null)
      {
        analogueSource = analogueOutput.Values[0];
        OutputSourceLookup osl = existingDictionary.GetDefault(analogueSource, null);
        if (osl != null)
        {
          analogueName = osl.Description;
          // Override name with user set name if availible
          if (customStrings != null && resolver != null)
          {
            CustomStrings.CustomString cstr = customStrings.GetCustomString(resolver, analogueSource);
            // A custom string is used only when it is non-empty and set not to show the default
            // name. Otherwise the source description is kept.
            if (!cstr.ShowDefaultName && cstr.Text != string.Empty)
            {
              analogueName = cstr.Text;
            }
          }
        }
      }
      // A source description that is empty also falls back to the default description.
      if (string.IsNullOrEmpty(analogueName))
      {
        analogueName = defaultDesciption;
      }
      return analogueName;
    }

    /// <summary>
    /// Returns the requested analogue output string from the source
    /// </summary>
    /// <param name="register">The register holding the analogue source</param>
    /// <param name="defaultDesciption">The name used when no source name is available</param>
    /// <param name="page">The page of the register</param>
    /// <param name="customStrings">User set names, may be null</param>
    /// <returns>The analogue output name</returns>
    public string AnalogueOutputString(byte register, string defaultDesciption, byte page, CustomStrings customStrings)
    {
      int source;
      return GenerateAnalogueOutputNamePage(register, defaultDesciption, page, customStrings, resolver, existingDictionary, out source);
    }
  }
}
