/*
 * Holds named flag values of a comparable type in two places: flags local to one instance, and
 * flags whose names start with G_ (any case), which live in one static dictionary shared by every
 * instance with the same FlagType. A static singleton, exposed as Global, accepts only G_ names
 * and raises Changed for global updates. Each other instance subscribes to the singleton's Changed
 * in its constructor and re-raises those events as its own, so its listeners see both local and
 * global changes; Dispose removes that subscription. Set raises an event only when the flag is new
 * or its value compares unequal.
 */
using System;
using System.Collections.Generic;

using DorsaTro.PELRETOThreading;
using DorsaTro.Exceptions;

namespace DorsaTro.DesignEngine.NodeNetwork.Core
{
    public class NetworkFlags<FlagType> : IDisposable where FlagType : IComparable
    {
        public class FlagChangedEventArgs : EventArgs
        {
            public readonly string Name;
            public readonly FlagType Value;
            public FlagChangedEventArgs(string name, FlagType value) { Name = name; Value = value; }
        }

        /// <summary>
        /// add and remove update the backing delegate with a compare-and-swap loop: if another
        /// thread changes the field between the read and CompareExchange, the loop retries with the
        /// newer value, so no subscription is lost.
        /// </summary>
        public event EventHandler<FlagChangedEventArgs> Changed
        {
            add
            {
                EventHandler<FlagChangedEventArgs> backup = changeValueEvent;
                EventHandler<FlagChangedEventArgs> comparand;
                do
                {
                    comparand = backup;
                    EventHandler<FlagChangedEventArgs> updatedValue = (EventHandler<FlagChangedEventArgs>)Delegate.Combine(comparand, value);
                    backup = System.Threading.Interlocked.CompareExchange(ref changeValueEvent, updatedValue, comparand);
                } while (backup != comparand);
            }
            remove
            {
                EventHandler<FlagChangedEventArgs> backup = changeValueEvent;
                EventHandler<FlagChangedEventArgs> comparand;
                do
                {
                    comparand = backup;
                    EventHandler<FlagChangedEventArgs> updatedValue = (EventHandler<FlagChangedEventArgs>)Delegate.Remove(comparand, value);
                    backup = System.Threading.Interlocked.CompareExchange(ref changeValueEvent, updatedValue, comparand);
                } while (backup != comparand);
            }
        }

        private readonly bool isGlobalFlag;

        /// <summary>
        /// Static in a generic class, so there is one per FlagType: NetworkFlags&lt;bool&gt; and
        /// NetworkFlags&lt;int&gt; keep separate global sets.
        /// </summary>
        private static Dictionary<string, FlagType> globalFlags = new Dictionary<string,FlagType>();
        private Dictionary<string, FlagType> localFlags = new Dictionary<string, FlagType>();
        private const string globalFlagPrefix = @"G_";

        /// <summary>
        /// Built with true, so it skips the subscription to Global that every other instance makes.
        /// </summary>
        private static NetworkFlags<FlagType> instance = new NetworkFlags<FlagType>(true);
        private event EventHandler<NetworkFlags<FlagType>.FlagChangedEventArgs> changeValueEvent;

        private NetworkFlags(bool globalFlags) { isGlobalFlag = globalFlags; if (!isGlobalFlag) { Global.Changed += EventSurrogate<FlagChangedEventArgs>.For(globalFlagChanged); } }

        public NetworkFlags() : this(false) { }

        public void Dispose()
        {
            if (!isGlobalFlag)
            {
                Global.Changed -= EventSurrogate<FlagChangedEventArgs>.For(globalFlagChanged);
            }
        }

        public static NetworkFlags<FlagType> Global { get { return instance; } }

        public void Set(string name, FlagType value)
        {
            Dictionary<string, FlagType> usingDictionary = DictionaryForFlag(name);

            FlagType existingValue;
            // Example: setting an existing flag from false to false makes CompareTo return 0, so
            // nothing is written and no event fires; a missing name always takes the write path.
            if (!usingDictionary.TryGetValue(name, out existingValue) || (existingValue.CompareTo(value) != 0))
            {
                usingDictionary[name] = value;
                // Global writes are announced through the singleton, whose Changed reaches every
                // subscribed instance through globalFlagChanged; raising the event only on this
                // instance would leave the others unaware.
                if (usingDictionary == globalFlags)
                {
                    instance.doChanged(name, value);
                }
                else
                {
                    doChanged(name, value);
                }
            }
        }

        /// <summary>
        /// A missing name returns default(FlagType), false for bool flags, so Get cannot tell an
        /// unset flag from one set to the default; Exists can.
        /// </summary>
        public FlagType Get(string name) { FlagType value; DictionaryForFlag(name).TryGetValue(name, out value); return value; }

        public bool Exists(string name) { return DictionaryForFlag(name).ContainsKey(name); }

        public FlagType this[string name]
        {
            get { return Get(name); }
            set { Set(name, value); }
        }

        private Dictionary<string, FlagType> DictionaryForFlag(string name)
        {
            Dictionary<string, FlagType> returnValue = localFlags;

            // Example: "g_Ready" and "G_Ready" both go to the global dictionary because this test
            // ignores case, but the dictionary's default key comparison is case-sensitive, so they
            // are stored as two entries.
            if (name.StartsWith(globalFlagPrefix, StringComparison.InvariantCultureIgnoreCase))
            {
                returnValue = globalFlags;
            }
            else if (isGlobalFlag)
            {
                throw new DSEException("Cannot acccess a local flag from in the Singleton object. Flag names in the singleton object must be prefixed by the global flag prefix.");
            }

            return returnValue;
        }

        private void doChanged(string flagName, FlagType value)
        {
            FlagChangedEventArgs args = new FlagChangedEventArgs(flagName, value);
            EventSource.TriggerSync(changeValueEvent, this, args);
        }

        private void globalFlagChanged(object sender, FlagChangedEventArgs args)
        {
            EventSource.TriggerSync(changeValueEvent, this, args);
        }
    }

    /// <summary>
    /// Boolean form; its Global is the inherited static NetworkFlags&lt;bool&gt;.Global.
    /// </summary>
    public class NetworkFlags : NetworkFlags<bool> { }
}
