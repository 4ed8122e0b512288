using System;
using System.ComponentModel;
using System.Threading;

using DorsaTro.Extensions;

namespace DorsaTro.PELRETOThreading
{
   /// <summary>
   /// Timer handlers get the same surrogate wrapping as EventSurrogate, bound to the thread that
   /// calls For.
   /// </summary>
   public class TimerEventSurrogate : EventSurrogateBase<System.Timers.ElapsedEventHandler, System.Timers.ElapsedEventArgs, TimerEventSurrogate>
   {
      /// <summary>
      /// The target thread is always the constructing thread, so For must run on the thread that is
      /// to receive callbacks.
      /// </summary>
      protected TimerEventSurrogate(System.Timers.ElapsedEventHandler target) : base(Thread.CurrentThread, target)
      {
      }

      public static System.Timers.ElapsedEventHandler For(System.Timers.ElapsedEventHandler target)
      {
         var surrogate = new TimerEventSurrogate(target);

         // A static handler has a null Target and uses hash 0. A surrogate is always constructed,
         // but it is discarded when one for the same target already exists.
         var weakSurrogate = For(Thread.CurrentThread, target, target.Target == null ? 0 : target.Target.GetHashCode(), surrogate);

         var retVal = new System.Timers.ElapsedEventHandler(weakSurrogate.Handler);

         return retVal;
      }

      protected override void CallTarget(System.Timers.ElapsedEventHandler target, object sender, System.Timers.ElapsedEventArgs e)
      {
         target(sender, e);
      }
   }

   /// <summary>
   /// Helpers that raise events on the threads of their subscribers
   /// </summary>
   public static class EventSource
   {
      /// <summary>
      /// A single worker thread, so asynchronous triggers that have no synchronizer are queued onto
      /// one thread.
      /// </summary>
      private static readonly WorkerThread _worker = new WorkerThread("EventHandler Invocation Thread", true);

      /// <summary>
      /// Overload for the EventHandler[T] delegate.  Permits the usage with either weak references or regular references.
      /// </summary>
      /// <typeparam name="T">The ancestor of type EventArgs that the event handler expects</typeparam>
      /// <param name="eventToInvoke">The [weak] reference to the event to trigger if != null</param>
      /// <param name="sender">The original sender of the event, usually the object referenced by a weak sender reference, or 'this'</param>
      /// <param name="eventArgs">The argument package to the event handler.  Since classes of type T are sealed, weak references for their instance values should not be used</param>
      public static void Trigger<T>(EventHandler<T> eventToInvoke, object sender, T eventArgs) where T : EventArgs
      {
         Trigger(false, eventToInvoke, sender, eventArgs);
      }

      /// <summary>
      /// Overload for the EventHandler[T] delegate.  Permits the usage with either weak references or regular references.
      /// </summary>
      /// <typeparam name="T">The ancestor of type EventArgs that the event handler expects</typeparam>
      /// <param name="eventToInvoke">The [weak] reference to the event to trigger if != null</param>
      /// <param name="sender">The original sender of the event, usually the object referenced by a weak sender reference, or 'this'</param>
      /// <param name="eventArgs">The argument package to the event handler.  Since classes of type T are sealed, weak references for their instance values should not be used</param>
      public static void TriggerSync<T>(EventHandler<T> eventToInvoke, object sender, T eventArgs) where T : EventArgs
      {
         Trigger(true, eventToInvoke, sender, eventArgs);
      }

      private static void RunEventProc<TT>(EventHandler<TT> evt, object sender, TT eventArgs) where TT : EventArgs
      {
         evt(sender, eventArgs);
      }

      /// <summary>
      /// Each subscriber is handled on its own. Targets that implement ISynchronizeInvoke are
      /// marshalled to their thread, and the rest run on the caller's thread or on the worker.
      /// </summary>
      private static void Trigger<TEvent>(bool synchronously, EventHandler<TEvent> eventToInvoke, object sender, TEvent eventArgs) where TEvent : EventArgs
      {
         if (null != eventToInvoke)
         {
            // Iterate the invocation list
            foreach(EventHandler<TEvent> singleEvent in eventToInvoke.GetInvocationList())
            {
               var synchronizer = singleEvent.Target as ISynchronizeInvoke;

               if (    (null == synchronizer)
                    || (false == synchronizer.InvokeRequired)
                  )
               {
                  if (synchronously)
                  {
                     singleEvent.Invoke(sender, eventArgs);
                  }
                  else
                  {
                     // The call is handed to _worker, so Trigger returns without waiting for this
                     // subscriber.
                     _worker.Start<EventHandler<TEvent>, object, TEvent>(RunEventProc, singleEvent, sender, eventArgs);
                  }
               }
               else
               {
                  var parameters = new object[] { sender, eventArgs };

                  if (synchronously)
                  {
                     try
                     {
                        // Exceptions are swallowed here so that a window being torn down does not
                        // stop delivery to the remaining subscribers.
                        ThreadUtils.InvokeWithTimeout(null, synchronizer, singleEvent, parameters);
                     }
                     catch(Exception)
                     {
                        // This can occasionally happen when shutting down an application, when the handle of the
                        // target has not been created or has already been destroyed
                     }
                  }
                  else
                  {
                     // The result is never passed to EndInvoke, so exceptions from this handler
                     // are not observed here.
                     synchronizer.BeginInvoke(singleEvent, parameters);
                  }
               }
            }
         }
      }
   }
}
