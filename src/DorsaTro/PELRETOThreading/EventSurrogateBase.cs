using System;
using System.ComponentModel;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Windows.Forms;

using DorsaTro.Extensions;

namespace DorsaTro.PELRETOThreading
{
   /// <summary>
   /// Provides a shield that prevents cross-thread invocation of events and forces events that would normally
   /// cross thread multiple times during the registration to cross only once to the target thread, after which, any
   /// number of events that are called within another thread will be ignored.
   /// </summary>
   [ToolboxItem(false)]
   public abstract class EventSurrogateBase : ISynchronizeInvoke
   {
      // How long should the cleanup recuring routine wait before testing for all thread-dependent objects being cleaned up
      private static readonly TimeSpan _autoCleanupTime                             = TimeSpan.FromSeconds(8);

      // Our timer for removing all of our references to long-dead objects
      private static readonly System.Threading.Timer _autoCleanup;

      // Cleanup procs used to perform housekeeping on the primary surrogate root type
      private static readonly List<CleanupDel> _doCleanup                           = new List<CleanupDel>();

      // The relevant controls keyed by their thread... with one per thread
      private static readonly ConcurrentDictionary<Thread,Control> _controlsToThreads = new ConcurrentDictionary<Thread, Control>();

      // Flag that indicates a previous run of the cleanup is still running or occuring.
      private static bool _cleanupalreadyOccuring;

      // The surrogate control for the target thread to avoid cross-thread execution
      private readonly Control _surrogateControl;

      // The thread to which heavy event traffic is to be prevented, handlers are buffered in this case, scrapped in others
      private readonly Thread _targetThread;

      /// <summary>
      /// Static constructor for the surrogate base class (hierarchy corner stone)
      /// </summary>
      static EventSurrogateBase()
      {
         // Initialize the auto-clean routine
         int ms = (int)_autoCleanupTime.TotalMilliseconds;

         // The first tick comes 8000 ms after type initialization, then every 8000 ms, on a
         // thread-pool thread.
         _autoCleanup = new System.Threading.Timer(AutoCleanup, null, ms, ms);
      }

      protected EventSurrogateBase(Thread targetThread)
      {
         _targetThread = targetThread;

         // A hidden Control is created only on the target thread itself, so that its handle
         // belongs to that thread. There is one control per thread, and it is reused.
         if (Thread.CurrentThread == targetThread)
         {
            if (!_controlsToThreads.TryGetValue(Thread.CurrentThread, out _surrogateControl))
            {
               _surrogateControl = new Control();
               _surrogateControl.CreateControl();
               _controlsToThreads[Thread.CurrentThread] = _surrogateControl;
            }
         }

         // Binding to some other thread works only after that thread has created its own
         // surrogate. Otherwise this throws.
         if (!_controlsToThreads.TryGetValue(targetThread, out _surrogateControl))
         {
            throw new Exception(Strings.SURROGATE_THREAD_UNERROR);
         }
      }

      protected bool IsHandleCreated
      {
         get
         {
            return _surrogateControl.IsHandleCreated;
         }
      }

      public bool InvokeRequired
      {
         get
         {
            return _surrogateControl.InvokeRequired;
         }
      }
      
      public IAsyncResult BeginInvoke(Delegate method, object[] args)
      {
         return _surrogateControl.BeginInvoke(method, args);
      }
      
      public static void Cleanup()
      {
         // The flag is a plain bool that is checked and then set without a lock. It only reduces
         // overlapping timer runs and does not exclude them.
         if (!_cleanupalreadyOccuring)
         {
            _cleanupalreadyOccuring = true;

            List<CleanupDel> cleanupProcs;

            lock (_doCleanup)
            {
               cleanupProcs = new List<CleanupDel>(_doCleanup);
            }

            foreach (var cleanupCall in cleanupProcs)
            {
               cleanupCall();
            }

            // Copy the keys
            var keys = new List<Thread>(_controlsToThreads.Keys.Count);

            // Controls are dropped only for threads that are Stopped or Aborted. The state
            // comparison is for equality, so combined flags such as Stopped|Background do not
            // match.
            foreach (var k in _controlsToThreads.Keys)
            {
               // Identify stopped threads
               if (   (k.ThreadState == ThreadState.Stopped)
                   || (k.ThreadState == ThreadState.Aborted)
                  )
               {
                  keys.Add(k);
               }
            }

            // Iterate through all keys
            foreach (var k in keys)
            {
               // Remove them from our collection
               Control removed;
               _controlsToThreads.TryRemove(k, out removed);
            }

            _cleanupalreadyOccuring = false;
         }
      }
      
      public object EndInvoke(IAsyncResult result)
      {
         return _surrogateControl.EndInvoke(result);
      }
      
      public object Invoke(Delegate target, params object[] args)
      {
         object retVal;

         retVal = ThreadUtils.InvokeWithTimeout(_targetThread, _surrogateControl, target, args);

         return retVal;
      }
      
      protected bool OnTargetThread()
      {
         return Thread.CurrentThread == _targetThread;
      }
      
      protected static void RegisterCleaner(CleanupDel cleaner)
      {
         lock (_doCleanup)
         {
            _doCleanup.Add(cleaner);
         }
      }
      
      protected bool TargetThreadIsAlive()
      {
         bool retVal = false;

         // The state is matched for equality, so combined states like Background|WaitSleepJoin
         // count as not alive.
         ThreadState state = _targetThread.ThreadState;

         switch (state)
         {
            case ThreadState.Running:
            case ThreadState.Background:
            case ThreadState.WaitSleepJoin:
               retVal = true;
               break;
         }

         return retVal;
      }

      private static void AutoCleanup(object state)
      {
         Cleanup();
      }

      /// <summary>
      /// Delegate for the housekeeping procedures run by the periodic cleanup
      /// </summary>
      protected delegate void CleanupDel();
   }

   public abstract class EventSurrogateBase<TTarget, TArg, TDerived> : EventSurrogateBase
      where TTarget : class
      where TArg : EventArgs
      where TDerived : EventSurrogateBase<TTarget, TArg, TDerived>
   {
      // The bindings to events that may cross-thread
      private static readonly EventBinder<bool, bool>.ThreadBinder<TDerived> _binding;

      // The event handler to which calls are forwarded
      private readonly TTarget _targetEvent;

      /// <summary>
      /// Each closed generic type gets its own binding table and registers its own cleaner with the
      /// shared timer.
      /// </summary>
      static EventSurrogateBase()
      {
         _binding = new EventBinder<bool, bool>.ThreadBinder<TDerived>();

         RegisterCleaner(CleanupBindings);
      }

      protected EventSurrogateBase(Thread targetThread, TTarget target) : base(targetThread)
      {
         _targetEvent = target;
      }

      /// <summary>
      /// If the binder already holds a live surrogate for this target, it returns that one and the
      /// new surrogate is discarded.
      /// </summary>
      protected static TDerived For(Thread targetThread, TTarget target, int objectHashCode, TDerived surrogate)
      {
         return _binding.For(targetThread).For(objectHashCode).Surrogate(target, surrogate);
      }

      /// <summary>
      /// Calls from other threads are marshalled once to the target thread and then re-enter
      /// Handler there. Calls after the handle is gone are dropped silently.
      /// </summary>
      protected void Handler(object sender, TArg e)
      {
         if (_targetEvent != null)
         {
            if (IsHandleCreated)
            {
               if (InvokeRequired)
               {
                  // We can probably get away with not tracking other threads here with this
                  // this method... i.e. there likely will only actually be 1 thread that can call
                  // this method anyway because IsHandleCreated is just about to be destroyed
                  // and therefore we probably won't be getting additional/concurrent cross-calls
                  var method = new EventHandler<TArg>(Handler);

                  try
                  {
                     // @devnote:  We dont need to check the [IAsyncResult] result the resulting value if the threads match
                     //            as the method itself will not return until the Handler(.) method returns anyway
                     Invoke(method, sender, e);
                  }
                  // @devnote:  Handle cases of cross-thread call while unloading.
                  // @see   http://stackoverflow.com/questions/2949144/cross-thread-operation-not-valid-when-unloading-form-interop-with-c-sharp
                  catch(InvalidOperationException)
                  {
                     /*
                        @devnote:
                     There is a known race condition here that can not be satisfied.  The InvokeRequired check above,
                     checks if the window's handler exists at the time.  If after the window handle is destroyed, the
                     InvokeRequired call will raise an exception.  The workaround to this is to recheck to see if the
                     window is destroyed... If it's not destroyed, we're able to handle the exception.
                     */

                     if (IsHandleCreated && InvokeRequired)
                     {
                        // The exception is rethrown only if the control is still live. Otherwise
                        // it came from teardown and is ignored.
                        throw;
                     }
                  }

                  // This is to handle errors where the Window/Form got destroyed after exception event fired
                  catch (InvalidAsynchronousStateException)
                  {
                     if (IsHandleCreated)
                     {
                        throw;
                     }
                  }
               }
               else if (OnTargetThread() && TargetThreadIsAlive())
               {
                  CallTarget(_targetEvent, sender, e);
               }
            }
         }
      }
   
      protected abstract void CallTarget(TTarget target, object sender, TArg e);

      private static void CleanupBindings()
      {
         _binding.Cleanup();
      }
   }

   public class EventSurrogate<T> : EventSurrogateBase<EventHandler<T>,T, EventSurrogate<T>> where T : EventArgs
   {

      // Constructor is not intended to be used directly, it is here for binder-code hooking prep
      protected EventSurrogate(Thread targetThread, EventHandler<T> target) : base(targetThread, target)
      {
      }

      public static EventHandler<T> For(EventHandler<T> target)
      {
         return For(Thread.CurrentThread, target);
      }

      public static EventHandler<T> ForMainThread(EventHandler<T> target)
      {
         var retVal = default(EventHandler<T>);

         // When the current thread stands in as the main thread, binding goes to the current
         // thread. Otherwise it goes to ThreadUtils.MainThread, which must already hold a
         // surrogate control.
         if (ThreadUtils.OnOverriddenMainThread)
         {
            retVal = For(target);
         }
         else
         {
            retVal = For(ThreadUtils.MainThread, target);
         }

         return retVal;
      }

      /// <summary>
      /// When targetThread is not the current thread, it must already own a surrogate control, or
      /// the constructor throws.
      /// </summary>
      public static EventHandler<T> For(Thread targetThread, EventHandler<T> target)
      {
         // Get the object hash value of this target... if a weak target was provided then it is no longer alive and
         // the default value 0 will be used
         int targetObjectHashCode = target.Target == null ? 0 : target.Target.GetHashCode();

         // Get the surrogate for this target
         var weakSurrogate = For(targetThread, target, targetObjectHashCode, new EventSurrogate<T>(targetThread, target));

         // Create a regular eventhandler - a delegate - to use as the holder of the surrogate instance
         var handler = new EventHandler<T>(weakSurrogate.Handler);

         return handler;
      }
      
      protected override void CallTarget(EventHandler<T> target, object sender, T e)
      {
         target(sender, e);
      }
   }
}
