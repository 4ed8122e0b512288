/*
 * Public entry point for the database client. Handlers attached to ClientRequest are stored by the
 * dispatcher and carry each request to the server. Each query method runs its request through
 * Retry, so a transaction-in-progress reply is retried until some other outcome arrives.
 */
using System;
using System.Collections.Generic;
using DorsaTro.Common.Utils;
using G801Database.Data;
using Internal;


namespace G801Database
{
  public class ClientRequestEventArgs: EventArgs
  {
    #region Fields

    public ByteArray data;

    public ByteArray response;

    public int minTimeoutInms;

    #endregion
  }

  public static class DBClient
  {
    #region Fields

    public const string adminUserName = "Admin";

    #endregion

    #region Events

    public static event EventHandler<ClientRequestEventArgs> ClientRequest
    {
      add
      {
        // Subscriptions are forwarded to the dispatcher's shared handler list rather than kept in
        // this class.
        ClientRequestDispatcher.AddClientRequestHandler(value);
      }
      remove
      {
        ClientRequestDispatcher.RemoveClientRequestHandler(value);
      }
    }

    #endregion

    #region Methods

    public static List<Module> ListModules(bool serverSupportsReadPIN, string txKey = null)
    {
      return Retry.Execute(() => ModuleListRequest.Fetch(serverSupportsReadPIN, txKey));
    }

    public static bool IsServerPELRETOHardware(string txKey = null)
    {
      return Retry.Execute(() => PelretoHardwareRequest.Fetch(txKey));
    }

    public static VersionInfo GetVersionDetails(string txKey = null)
    {
      return Retry.Execute(() => VersionInfoRequest.Fetch(txKey));
    }

    #endregion
  }
}
