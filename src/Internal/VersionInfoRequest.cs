/*
 * Fetches the server's version details: a reply that is not valid gives null, and a valid reply
 * with no payload gives an empty VersionInfo whose comms version is null.
 */
using G801Database.Data;
using G801Database.Commands;


namespace Internal
{
  internal static class VersionInfoRequest
  {
    #region Methods

    internal static VersionInfo Fetch(string s)
    {
      var data = new DorsaTro.Common.Utils.ByteArray() { CommandCodes.VersionInfoCommand };
      data.AddUString(s);
      var b = ClientRequestDispatcher.RaiseRequest(data);

      VersionInfo value = null;

      if (ExceptionResponse.IsValidResponse(b))
      {
        value = new VersionInfo();

        if (b != null && b.Count > 0)
        {
          value = new VersionInfo(b);
        }
      }

      return value;
    }

    #endregion
  }
}
