/*
 * Holds the handler that carries requests to the server. Add and remove update the shared delegate
 * without a lock, and RaiseRequest calls the handlers synchronously and returns the response they
 * set.
 */
using System;
using System.Threading;
using DorsaTro.Common.Utils;
using G801Database;
using G801Database.Commands;


namespace Internal
{
  internal static class ClientRequestDispatcher
  {
    #region Fields

    private static EventHandler<ClientRequestEventArgs> clientRequest;

    #endregion

    #region Methods

    internal static void AddClientRequestHandler(EventHandler<ClientRequestEventArgs> handler)
    {
      var current = clientRequest;
      EventHandler<ClientRequestEventArgs> original;

      do
      {
        original = current;
        var combined = (EventHandler<ClientRequestEventArgs>)Delegate.Combine(original, handler);
        // If another thread changed the field meanwhile, CompareExchange returns that newer
        // delegate, unequal to original, so the loop retries on it.
        current = Interlocked.CompareExchange(ref clientRequest, combined, original);
      }
      while (current != original);
    }

    internal static void RemoveClientRequestHandler(EventHandler<ClientRequestEventArgs> handler)
    {
      var current = clientRequest;
      EventHandler<ClientRequestEventArgs> original;

      do
      {
        original = current;
        var remaining = (EventHandler<ClientRequestEventArgs>)Delegate.Remove(original, handler);
        current = Interlocked.CompareExchange(ref clientRequest, remaining, original);
      }
      while (current != original);
    }

    internal static ByteArray RaiseRequest(ByteArray data, int minTimeoutInms = 0)
    {
      var args = new ClientRequestEventArgs() { data = data, minTimeoutInms = minTimeoutInms };
      // With no handler the response stays null; with several, they share one args object, so the
      // last one to set response wins.
      clientRequest?.Invoke(null, args);
      ExceptionResponse.CheckAndThrowException(args.response);

      return args.response;
    }

    #endregion
  }
}
