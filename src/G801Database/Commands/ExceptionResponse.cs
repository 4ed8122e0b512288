/*
 * Classifies server replies by their first byte. IsValidResponse accepts a reply that starts with
 * the valid code and consumes that byte. CheckAndThrowException turns an error-code reply into an
 * exception chosen by its second byte, and Retry catches DBTransactionInProgressException to
 * repeat the request.
 */
using System;
using DorsaTro.Common.Utils;
using Internal;


namespace G801Database.Commands
{
  #region Classes

  public class DBException: Exception
  {
    #region Constructors

    public DBException()
    {
    }

    #endregion
  }

  public class DBUnknownException: DBException
  {
    #region Constructors

    public DBUnknownException()
    {
    }

    #endregion
  }

  public class DBTransactionInProgressException: DBException
  {
    #region Constructors

    public DBTransactionInProgressException()
    {
    }

    #endregion
  }

  public static class ExceptionResponse
  {
    #region Fields

    private const byte TransactionInProgress = 8;

    #endregion

    #region Methods

    public static bool IsValidResponse(ByteArray data)
    {
      var value = false;

      // Needs at least two bytes, so a one-byte reply carrying only the valid code is rejected.
      if (data != null && data.Count > 1 && data[0] == CommandCodes.ValidResponseCode)
      {
        data.Extract();
        value = true;
      }

      return value;
    }

    public static void CheckAndThrowException(ByteArray data)
    {
      if (data != null && data.Count > 1 && data[0] == CommandCodes.ErrorResponseCode)
      {
        // The byte after the error code is the reason: 0x65 followed by 8 throws the
        // transaction-in-progress exception, and any other reason throws the unknown one.
        switch (data[1])
        {
        case TransactionInProgress: throw new DBTransactionInProgressException();
        default: throw new DBUnknownException();
        }
      }
    }

    #endregion
  }

  #endregion
}
