/*
 * Asks the server whether it is PELRETO hardware and reads the answer as one boolean. Returns
 * false when the reply is not valid or carries no payload.
 */
using G801Database.Commands;


namespace Internal
{
  internal static class PelretoHardwareRequest
  {
    #region Methods

    internal static bool Fetch(string s)
    {
      var data = new DorsaTro.Common.Utils.ByteArray() { CommandCodes.PelretoHardwareCommand };
      data.AddUString(s);
      var b = ClientRequestDispatcher.RaiseRequest(data);

      var value = false;

      if (ExceptionResponse.IsValidResponse(b) && b != null && b.Count > 0)
      {
        value = b.ExtractBool();
      }

      return value;
    }

    #endregion
  }
}
