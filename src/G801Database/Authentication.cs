/*
 * Decodes a server's authentication reply and answers permission checks from it. FromArray fills
 * the validity flag, admin flag, settings string and permission flags in wire order. HasPermission
 * combines them so that an invalid result denies everything and a valid admin allows everything.
 */
using DorsaTro.Common.Utils;
using G801Database.Data;


namespace G801Database
{
  public class Authentication
  {
    #region Fields

    public bool IsValid;

    public bool IsAdmin;

    public string SettingsData;

    public Permissions Permissions;

    public enum Permission: int
    {
      ConfigWrite = 4,
      ConfigRead = 5
    }

    #endregion

    #region Constructors

    public Authentication()
    {
      Permissions = new Permissions();
    }

    /// <summary>
    /// Chains to the parameterless constructor first so that Permissions exists before FromArray
    /// reads into it.
    /// </summary>
    public Authentication(ByteArray data): this()
    {
      FromArray(data);
    }

    #endregion

    #region Methods

    public bool HasPermission(Permission p)
    {
      var value = false;

      if (IsValid)
      {
        if (IsAdmin)
        {
          value = true; // we are Admin so all permissions areEnabled
        }
        else
        {
          // Non-admins fall back to the decoded flags; a Permission value with no case here stays
          // false.
          switch (p)
          {
          case Permission.ConfigWrite:
            value = Permissions.ConfigWrite;
            break;

          case Permission.ConfigRead:
            value = Permissions.ConfigRead;
            break;
          }
        }
      }

      return value;
    }

    public void FromArray(ByteArray data)
    {
      IsValid = data.ExtractBool();
      IsAdmin = data.ExtractBool();
      SettingsData = data.ExtractUString();
      Permissions.Read(data);
    }

    #endregion
  }
}
