using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;

namespace DorsaTro.PELRETOThreading
{
   /// <summary>
   /// Container for the binder levels: a thread maps to a ThreadLevelBinder, a target hash maps to
   /// an ObjectHashBinder, and that holds a list of surrogates. T0 and T1 are unused here.
   /// </summary>
   internal class EventBinder<T0, T1>
   {
      internal class ThreadLevelBinder<T2> where T2 : class
      {
         /// <summary>
         /// Returns true only when every hash binder is empty, so the caller can drop this whole
         /// thread level. Note that an empty _binders also returns true, because 0 == 0.
         /// </summary>
         public bool Cleanup()
         {
            // Keep track of the object hashes to clean up on this iteration
            var clearRetired = new List<int>();

            // Iterate through our catalog of object hashes
            foreach (var i in _binders)
            {
               // If all of the objects associated with this hash have expired...
               if (i.Value.Cleanup())
               {
                  // Add this hash to the clear list
                  clearRetired.Add(i.Key);
               }
            }

            var retVal = false;

            // If we have cleared all of the hashes within our dictionary....
            if (clearRetired.Count == _binders.Count)
            {
               // Flag that we should clear this thread-level event binder from our cross-thread collection
               retVal = true;
            }

            else
            {
               // Iterate all of the hash keys that need to be removed
               foreach (var t in clearRetired)
               {
                  // Remove the object-hash level binder associated with that key.
                  ObjectHashBinder<T2> removed;
                  // In the all-empty case nothing is removed here, because the caller discards the
                  // whole level.
                  _binders.TryRemove(t, out removed);
               }
            }

            return retVal;
         }
         
         /// <summary>
         /// The check-then-set is not atomic. Two threads asking for the same new hash could each
         /// create a binder, and the last one written wins.
         /// </summary>
         public ObjectHashBinder<T2> For(int objectHash)
         {
            ObjectHashBinder<T2> binder;

            // Attempt to find the binder in our current collection.  
            if (!_binders.TryGetValue(objectHash, out binder))
            {
               // If we did not find the object-hash level binder, then create a new one
               binder = new ObjectHashBinder<T2>();

               // Assign it to our dictionary
               _binders[objectHash] = binder;
            }

            // return the binder
            return binder;
         }

         // The object-hash level binders indexed by the hash of their target objects
         private readonly ConcurrentDictionary<int, ObjectHashBinder<T2>> _binders = new ConcurrentDictionary<int, ObjectHashBinder<T2>>();
      }

      /// <summary>
      /// Maintains its own collection of surrogates, hashed by target object hash
      /// </summary>
      internal class ObjectHashBinder<T2> where T2 : class
      {
         /// <summary>
         /// True if all of the objects referenced by all surrogate entries within our collection are
         /// no longer alive.
         /// </summary>
         /// <returns></returns>
         public bool Cleanup()
         {
            lock (_surrogates)
            {
            // Look at all of the surrogates
            for (int i = _surrogates.Count - 1; i >= 0; i--)
            {
               // Entries are dropped only when both weak references are dead. A live surrogate
               // keeps its entry even after its target has died.
               var s = _surrogates[i];

               // Spot check if neither the target nor the surrogate are alive
               if (!s.TargetObject.IsAlive && !s.TargetSurrogate.IsAlive)
               {
                  // Remove them
                  _surrogates.RemoveAt(i);
               }
            }

            // Indicate if there are any remaining in the collection
            return _surrogates.Count == 0;
            }
         }

         /// <summary>
         /// Used to get the surrogate objects for a specific object that is the holder of a subscription.
         /// </summary>
         /// <param name="target"></param>
         /// <param name="surrogate"></param>
         /// <returns></returns>
         public T2 Surrogate(object target, T2 surrogate)
         {
            lock (_surrogates)
            {
            // Scan existing objects, looking for our target
            var handler = default(T2);

            // Different targets can share a hash, so the target itself is compared with Equals.
            // The loop ends right after a Remove, so the list is never enumerated after it has
            // been changed.
            foreach (var s in _surrogates)
            {
               // If we find the target object....
               if (target.Equals(s.TargetObject.Target))
               {
                  // Try to use it
                  handler = s.Surrogate;

                  // If we found it....
                  if (handler != null)
                  {
                     // Bail with the handler set
                     break;
                  }
                  // But if we did not....
                  else
                     // Clean up the surrogate since we're going to create another
                     _surrogates.Remove(s);

                  break;
               }
            }

            // If we did not have a surrogate....
            if (handler == null)
            {
               // Create one
               handler = surrogate;

               // Assign it to our list
               _surrogates.Add(new SurrogateReference(target, handler));
            }

            // Return the handler
            return handler;
            }
         }

         /// <summary>
         /// A plain List, guarded by locking on itself. Surrogate and Cleanup can run on different threads,
         /// because the timer runs Cleanup.
         /// </summary>
         private readonly List<SurrogateReference> _surrogates = new List<SurrogateReference>();

         /// <summary>
         /// Wraps a weak reference to a target object to which events are bound
         /// to a new weak reference to a surrogate object.
         /// </summary>
         private class SurrogateReference
         {
            /// <summary>
            /// A weak reference to the original event target.  The instance of the weak reference
            /// is therefore not the original event target.
            /// </summary>
            public readonly WeakReference TargetObject;

            /// <summary>
            /// A weak reference to the generated surrogate
            /// </summary>
            public readonly WeakReference TargetSurrogate;

            /// <summary>
            /// Constructs the entry which is used to maintain the collection above
            /// </summary>
            /// <param name="target"></param>
            /// <param name="surrogate"></param>
            public SurrogateReference(object target, T2 surrogate)
            {
               // Both references are weak, so the binder never keeps a subscriber or its surrogate
               // alive. Only the returned delegate keeps the surrogate alive.
               TargetObject = new WeakReference(target);
               TargetSurrogate = new WeakReference(surrogate);
            }

            public T2 Surrogate
            {
               get
               {
                  // This is null once the surrogate has been collected. Surrogate() then replaces
                  // the entry.
                  return TargetSurrogate.Target as T2;
               }
            }
         }
      }

      internal class ThreadBinder<T2> where T2 : class
      {
         public void Cleanup()
         {
            // Keep track of the threads whose binders have expired
            var retired = new List<Thread>(_threadBinders.Count);

            // The dictionary object itself is the lock, and For uses the same lock.
            lock (_threadBinders)
            {
               foreach (var pair in _threadBinders)
               {
                  // If everything bound on this thread has expired...
                  if (pair.Value.Cleanup())
                  {
                     retired.Add(pair.Key);
                  }
               }

               // Remove the expired thread-level binders
               foreach (var thread in retired)
               {
                  _threadBinders.Remove(thread);
               }
            }
         }

         public ThreadLevelBinder<T2> For(Thread thread)
         {
            ThreadLevelBinder<T2> binder;

            lock (_threadBinders)
            {
               // If there is no binder for this thread yet, then create one
               if (!_threadBinders.TryGetValue(thread, out binder))
               {
                  binder = new ThreadLevelBinder<T2>();
                  _threadBinders[thread] = binder;
               }
            }

            return binder;
         }

         // The thread-level binders indexed by the thread they serve
         private readonly Dictionary<Thread, ThreadLevelBinder<T2>> _threadBinders = new Dictionary<Thread, ThreadLevelBinder<T2>>(5);
      }
   }
}
