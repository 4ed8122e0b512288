/*
 * Holds the record types decoded from server replies and the field order each one reads from a
 * ByteArray. Module combines an identifier (a long id, then a check key string) with ModuleInfo.
 * Permissions, VersionInfo and DatabaseEventEventArgs skip fields they do not keep to reach the
 * ones they do. The serverSupportsReadPIN flag, passed down through Module and the event args,
 * decides whether one extra ushort is read per module, so it has to match what the server sends.
 */
using System;
using DorsaTro.Common.Utils;


namespace G801Database.Data
{
  #region Classes

  public abstract class BaseId
  {
    #region Fields

    public long id;

    public string checkkey;

    #endregion

    #region Constructors

    protected BaseId()
    {
    }

    protected BaseId(ByteArray data)
    {
      ReadFrom(data);
    }

    #endregion

    #region Methods

    /// <summary>
    /// Writes in the same order ReadFrom reads: the id as a long, then the check key string.
    /// </summary>
    internal void WriteTo(ByteArray data)
    {
      data.Add(id);
      data.AddUString(checkkey);
    }

    internal void ReadFrom(ByteArray data)
    {
      id = data.ExtractL();
      checkkey = data.ExtractUString();
    }

    #endregion
  }


  public class ModuleId: BaseId
  {
    #region Constructors

    public ModuleId()
    {
    }

    public ModuleId(ByteArray data): base(data)
    {
    }

    #endregion
  }

  public class ModuleInfo
  {
    #region Fields

    public string name;

    public string ipaddress;

    public ushort port;

    public ushort pin;

    /// <summary>
    /// Nullable because it only gets a value when the server supports the read PIN; otherwise it
    /// stays null after Read.
    /// </summary>
    public ushort? readpin;

    #endregion

    #region Constructors

    public ModuleInfo()
    {
    }

    public ModuleInfo(ByteArray data, bool serverSupportsReadPIN)
    {
      Read(data, serverSupportsReadPIN);
    }

    #endregion

    #region Methods

    internal void Write(ByteArray data)
    {
      data.AddUString(name);
      data.AddUString(ipaddress);
      data.Add(port);
      data.Add(pin);
      data.Add(readpin.Value);
    }

    internal void Read(ByteArray data, bool serverSupportsReadPIN)
    {
      name = data.ExtractUString();
      ipaddress = data.ExtractUString();
      port = data.ExtractW();
      pin = data.ExtractW();

      // The read PIN sits after pin; reading it when the server did not send it would consume the
      // next module's bytes.
      if (serverSupportsReadPIN)
      {
        readpin = data.ExtractW();  // we have added the readpin on top of the original data format
      }
    }

    #endregion
  }

  public class Module
  {
    #region Fields

    public ModuleId id;

    public ModuleInfo info;

    #endregion

    #region Constructors

    public Module()
    {
      id = new ModuleId();
      info = new ModuleInfo();
    }

    public Module(ByteArray data, bool serverSupportsReadPIN)
    {
      Read(data, serverSupportsReadPIN);
    }

    #endregion

    #region Methods

    internal void Write(ByteArray data)
    {
      id.WriteTo(data);
      info.Write(data);
    }

    internal void Read(ByteArray data, bool serverSupportsReadPIN)
    {
      // Replaces both members with freshly parsed objects, id first because the identifier
      // precedes the info in the stream.
      id = new ModuleId(data);
      info = new ModuleInfo(data, serverSupportsReadPIN);
    }

    #endregion
  }

  public class Permissions
  {
    #region Fields

    public bool ConfigWrite;

    public bool ConfigRead;

    #endregion

    #region Constructors

    public Permissions()
    {
    }

    public Permissions(ByteArray data)
    {
      Read(data);
    }

    #endregion

    #region Methods

    internal void Read(ByteArray data)
    {
      // Four leading booleans are read and discarded to reach the flag byte.
      data.ExtractBool();
      data.ExtractBool();
      data.ExtractBool();
      data.ExtractBool();
      var flags = data.Extract();
      // Bit 0 grants write and bit 1 grants read: a flag byte of 0x3 sets both, and 0x2 sets only
      // ConfigRead.
      ConfigWrite = ((flags & 0x1) == 0x1);
      ConfigRead = ((flags & 0x2) == 0x2);
    }

    #endregion
  }

  public class VersionInfo
  {
    #region Properties

    private Version serverCommsVersionValue;
    public Version serverCommsVersion
    {
      get
      {
        return serverCommsVersionValue;
      }
      internal set
      {
        serverCommsVersionValue = value;
      }
    }

    #endregion

    #region Constructors

    internal VersionInfo()
    {
    }

    internal VersionInfo(ByteArray data)
    {
      Read(data);
    }

    #endregion

    #region Methods

    internal void Read(ByteArray data)
    {
      data.ExtractUString();
      data.ExtractUString();
      data.ExtractUString();
      data.ExtractI();
      // The first version pair is read and dropped; only the second becomes the comms version.
      ReadVersion(data);

      serverCommsVersion = ReadVersion(data);
    }

    internal Version ReadVersion(ByteArray data)
    {
      Version version;
      var major = data.ExtractI();
      var minor = data.ExtractI();

      // A 0.0 pair means no version and yields null; 5 and 1 would give version 5.1.
      if (major == 0 && minor == 0)
      {
        version = null;
      }
      else
      {
        version = new Version(major, minor);
      }

      return version;
    }

    #endregion
  }

  public class DatabaseEventEventArgs: EventArgs
  {
    #region Fields

    public EventType Event;

    public ModuleId ID;

    public ModuleInfo Info;

    #endregion

    #region Constructors

    public DatabaseEventEventArgs()
    {
    }

    public DatabaseEventEventArgs(ByteArray data, bool serverSupportsReadPIN)
    {
      Read(data, serverSupportsReadPIN);
    }

    #endregion

    #region Methods

    internal void Read(ByteArray data, bool serverSupportsReadPIN)
    {
      Event = (EventType)data.Extract();

      switch (Event)
      {
      case EventType.AddModule:
      case EventType.DatabaseRestarted:
        // These four values (a byte flag, two longs and a byte) are skipped before the optional
        // module data.
        _ = data.Extract() == 0x1;
        data.ExtractL();
        data.ExtractL();
        data.Extract();

        // The id and the info are each read only if bytes remain, so a short event leaves ID or
        // Info null.
        if (data.Count > 0)
        {
          ID = new ModuleId(data);
        }

        if (data.Count > 0)
        {
          Info = new ModuleInfo(data, serverSupportsReadPIN);
        }

        break;

      // Every other event code, including ModuleDeleted and ReadPin, is marked NotWanted and its
      // payload is left unread.
      default:
        Event = EventType.NotWanted;
        break;
      }
    }

    #endregion

    #region Enums

    public enum EventType: byte
    {
      AddModule,
      ModuleDeleted = 1,
      DatabaseRestarted = 7,
      ReadPin = 8,
      NotWanted = 99
    }

    #endregion
  }

  #endregion
}
