/*
 * Requests the module list with the key string and decodes the reply as a ushort count followed by
 * that many modules.
 */
using System.Collections.Generic;
using G801Database.Data;
using G801Database.Commands;


namespace Internal
{
  internal static class ModuleListRequest
  {
    #region Methods

    internal static List<Module> Fetch(bool b, string s)
    {
      var data = new DorsaTro.Common.Utils.ByteArray() { CommandCodes.ModuleListCommand };
      data.AddUString(s);
      var p = ClientRequestDispatcher.RaiseRequest(data);

      // Stays null for a reply that is not valid; a count of zero yields an empty list.
      List<Module> value = null;

      if (ExceptionResponse.IsValidResponse(p) && p != null)
      {
        value = new List<Module>();

        var cnt = p.ExtractW();
        for (var i = 0; i < cnt; i++)
        {
          var m = new Module(p, b);
          value.Add(m);
        }
      }

      return value;
    }

    #endregion
  }
}
