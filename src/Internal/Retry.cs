/*
 * Runs an action and, whenever it throws DBTransactionInProgressException, waits 50 ms and runs it
 * again; any other exception or a returned value ends the loop.
 */
using System;
using System.Threading;
using G801Database.Commands;


namespace Internal
{
  internal static class Retry
  {
    #region Fields

    private const int RetryDelayInms = 50;

    #endregion

    #region Methods

    public static T Execute<T>(Func<T> action)
    {
      while (true)
      {
        try
        {
          return action();
        }
        catch (DBTransactionInProgressException)
        {
          Thread.Sleep(RetryDelayInms);
        }
      }
    }

    #endregion
  }
}
