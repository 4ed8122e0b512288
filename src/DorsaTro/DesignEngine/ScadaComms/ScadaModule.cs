/*
 * Wraps one GenCommModule so network objects deal with a ScadaModule: reads and writes pass
 * straight through, and the module's comms events are re-raised with this wrapper as sender. The
 * constructor subscribes to the module's events and to the static GenCommModule.RefreshRequired.
 * Dispose removes those handlers, and it runs automatically when the module reports its own
 * disposal, just before Disposed is raised. IsConnected is local state that raises ModuleChanged
 * when it changes, as does a RefreshRequired aimed at this module or at all modules.
 */
using System;
using DorsaTro.DesignEngine.NodeNetwork.Core;

using DorsaTro.DesignEngine.NodeNetwork;
using DorsaTro.DesignEngine.ScadaComms;
using DorsaTro.DesignEngine.Units;
using DorsaTro.DesignEngine.DataTypes;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.DesignEngine.ScadaComms
{
    /// <summary>
    /// Wraps a Genecomm module, so rather than interacting with it directly, an indirection layer is available to allow
    /// network objects to be associated with a module
    /// </summary>
    public class ScadaModule : IDisposable
    {
        /// <summary>
        /// The underlying module object
        /// </summary>
        private GenCommModule theModule;

        /// <summary>
        /// Indicates the possible disposal of the module
        /// </summary>
        private EventHandler<EventArgs> moduleDisposed;
        /// <summary>
        /// Held only here and never read from the module; it starts false and changes only through
        /// the IsConnected setter.
        /// </summary>
        private bool isConnected;
        /// <summary>
        /// Each of these fields is the whole handler list of one public event, replaced as a unit
        /// by the add and remove loops below and null while nobody is subscribed.
        /// </summary>
        private EventHandler<EventArgs> moduleCommsTimeout;
        private EventHandler<EventArgs> moduleCommsSuccess;
        private EventHandler<EventArgs> moduleIdle;
        private EventHandler<ModuleCommsStateArgs> moduleCommsStateChanged;
        private EventHandler<EventArgs> moduleChanged;

        /// <summary>
        /// Be notified of the possible disposal of the module
        /// </summary>
        public event EventHandler<EventArgs> Disposed
        {
            // Lock-free add: read the current list, build a combined list, then swap it in only if
            // the field still holds what was read. Example: this thread reads null, another thread
            // then stores handler H1, so CompareExchange returns H1, which differs from null; the
            // loop runs again and combines H1 with the new handler, so no subscription is lost.
            add
            {
                EventHandler<EventArgs> oldDelegate = moduleDisposed;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    // Delegate.Combine builds a new delegate, so the list seen by a thread raising
                    // the event at that moment is not changed under it.
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleDisposed, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            // Same compare-and-swap loop, using Delegate.Remove; removing a handler that is not in
            // the list leaves the list as it was, and removing the last one leaves the field null.
            remove
            {
                EventHandler<EventArgs> oldDelegate = moduleDisposed;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleDisposed, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
        }

        /// <summary>
        /// The module must be non-null, because its events are used at once. Every handler attached
        /// here is detached again in Dispose.
        /// </summary>
        public ScadaModule(GenCommModule module)
        {
            theModule = module;
            module.ModuleCommsTimeout += new EventHandler<EventArgs>(HandleModuleCommsTimeout);
            module.ModuleCommsSuccess += new EventHandler<EventArgs>(HandleModuleCommsSuccess);
            module.ModuleIdle += new EventHandler<EventArgs>(HandleModuleIdle);
            module.CommsStateChanged += new EventHandler<ModuleCommsStateArgs>(HandleCommsStateChanged);
            // RefreshRequired is static, so this subscription keeps the wrapper reachable from the
            // GenCommModule type until Dispose removes it.
            GenCommModule.RefreshRequired += new EventHandler<EventArgs>(HandleRefreshRequired);
            module.Disposed += new EventHandler<EventArgs>(HandleModuleDisposed);

        }

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
            // Each removal builds a new delegate over the same method and this same target;
            // delegates with equal target and method compare equal, so this removes the handler
            // the constructor added. theModule stays set, so a second Dispose just removes
            // nothing.
            theModule.ModuleCommsTimeout -= new EventHandler<EventArgs>(HandleModuleCommsTimeout);
            theModule.ModuleCommsSuccess -= new EventHandler<EventArgs>(HandleModuleCommsSuccess);
            theModule.ModuleIdle -= new EventHandler<EventArgs>(HandleModuleIdle);
            theModule.CommsStateChanged -= new EventHandler<ModuleCommsStateArgs>(HandleCommsStateChanged);
            GenCommModule.RefreshRequired -= new EventHandler<EventArgs>(HandleRefreshRequired);
            theModule.Disposed -= new EventHandler<EventArgs>(HandleModuleDisposed);
        }

        #region Event Handlers

        /// <summary>
        /// Runs when the wrapped module reports disposal; the wrapper detaches first and only then
        /// tells its own Disposed listeners.
        /// </summary>
        private void HandleModuleDisposed(object sender, EventArgs e)
        {
            Dispose();
            EventSource.Trigger<EventArgs>(moduleDisposed, this, EventArgs.Empty);
        }


        /// <summary>
        /// RefreshRequired is shared by all modules: a sender of this module means a refresh for
        /// this wrapper, and a null sender means a refresh for every wrapper. Any other sender is
        /// ignored.
        /// </summary>
        private void HandleRefreshRequired(object sender, EventArgs e)
        {
            if (sender == theModule || sender == null)
            {
                // Re-raised as ModuleChanged with this wrapper as sender and empty arguments, not
                // the original ones.
                EventSource.Trigger<EventArgs>(moduleChanged, this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The four forwarding handlers below pass the module's event arguments on unchanged but
        /// put this wrapper in place of the original sender.
        /// </summary>
        private void HandleCommsStateChanged(object sender, ModuleCommsStateArgs e)
        {
            EventSource.Trigger<ModuleCommsStateArgs>(moduleCommsStateChanged, this, e);
        }
        private void HandleModuleIdle(object sender, EventArgs e)
        {
            EventSource.Trigger<EventArgs>(moduleIdle, this, e);
        }

        private void HandleModuleCommsSuccess(object sender, EventArgs e)
        {
            EventSource.Trigger<EventArgs>(moduleCommsSuccess, this, e);
        }

        private void HandleModuleCommsTimeout(object sender, EventArgs e)
        {
            EventSource.Trigger<EventArgs>(moduleCommsTimeout, this, e);
        }
        #endregion Event Handlers 

        /// <summary>
        /// True if this module should be considered connected (i.e. there has been a successful
        /// communications activity)
        /// </summary>
        public bool IsConnected 
        {
            // Reports only the value last set here; nothing in this class sets it from module
            // traffic.
            get
            {
                return isConnected;
            }
            set
            {
                // Setting the value it already holds does nothing, so ModuleChanged fires only on
                // a real change from false to true or back.
                if (isConnected != value)
                {
                    isConnected = value;
                    EventSource.Trigger<EventArgs>(moduleChanged, this, EventArgs.Empty);
                }
            }
        }

        #region IGenCommModule

        /// <see cref="GenCommModule.WriteRegistersImmediate" />
        public void WriteRegistersImmediate(GenCommWriteRequest request, IGenCommWriteFeedback feedback)
        {
            // Pure pass-through: request, feedback and any exception belong to the wrapped module.
            theModule.WriteRegistersImmediate(request, feedback);
        }

        /// <see cref="GenCommModule.AddReadRequestToNextPoll" />
        public void AddReadRequestToNextPoll(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            // Queued on the wrapped module's next poll rather than sent at once; the feedback
            // object receives the result from the module.
            theModule.AddReadRequestToNextPoll(request, feedback);
        }

        /// <see cref="GenCommModule.ReadRegistersImmediate" />
        public void ReadRegistersImmediate(GenCommReadRequest request, IGenCommReadFeedback feedback)
        {
            // Pure pass-through to the module's immediate read.
            theModule.ReadRegistersImmediate(request, feedback);
        }

        #endregion IGenCommModule

        #region IGenCommNotifier
        /// <see cref="IGenCommNotifier.ModuleCommsTimeout" />
        public event EventHandler<EventArgs> ModuleCommsTimeout
        {
            // Same compare-and-swap add as Disposed, over moduleCommsTimeout.
            add
            {
                EventHandler<EventArgs> oldDelegate = moduleCommsTimeout;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleCommsTimeout, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            // Same compare-and-swap remove as Disposed, over moduleCommsTimeout.
            remove
            {
                EventHandler<EventArgs> oldDelegate = moduleCommsTimeout;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleCommsTimeout, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);

            }
        }

        /// <see cref="IGenCommNotifier.ModuleCommsSuccess" />
        public event EventHandler<EventArgs> ModuleCommsSuccess
        {
            // Same compare-and-swap add and remove pair as above, over moduleCommsSuccess.
            add
            {
                EventHandler<EventArgs> oldDelegate = moduleCommsSuccess;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleCommsSuccess, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            remove
            {
                EventHandler<EventArgs> oldDelegate = moduleCommsSuccess;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleCommsSuccess, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);

            }
        }

        /// <see cref="IGenCommNotifier.ModuleIdle" />
        public event EventHandler<EventArgs> ModuleIdle
        {
            // Same compare-and-swap add and remove pair as above, over moduleIdle.
            add
            {
                EventHandler<EventArgs> oldDelegate = moduleIdle;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleIdle, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            remove
            {
                EventHandler<EventArgs> oldDelegate = moduleIdle;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleIdle, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);

            }
        }

        /// <see cref="IGenCommNotifier.CommsStateChanged" />
        public event EventHandler<ModuleCommsStateArgs> CommsStateChanged
        {
            // Same loops typed for ModuleCommsStateArgs, over moduleCommsStateChanged; listeners
            // get the module's own state arguments.
            add
            {
                EventHandler<ModuleCommsStateArgs> oldDelegate = moduleCommsStateChanged;
                EventHandler<ModuleCommsStateArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<ModuleCommsStateArgs> newDelegate = (EventHandler<ModuleCommsStateArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<ModuleCommsStateArgs>>(ref moduleCommsStateChanged, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            remove
            {
                EventHandler<ModuleCommsStateArgs> oldDelegate = moduleCommsStateChanged;
                EventHandler<ModuleCommsStateArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<ModuleCommsStateArgs> newDelegate = (EventHandler<ModuleCommsStateArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<ModuleCommsStateArgs>>(ref moduleCommsStateChanged, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
        }

        /// <see cref="IGenCommNotifier.ModuleChanged" />
        public event EventHandler<EventArgs> ModuleChanged
        {
            // Same compare-and-swap add as above, over moduleChanged; this one is raised by
            // IsConnected changes and by RefreshRequired, not by a module event of the same name.
            add
            {
                EventHandler<EventArgs> oldDelegate = moduleChanged;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Combine(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleChanged, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);
            }
            // Same compare-and-swap remove as above, over moduleChanged.
            remove
            {
                EventHandler<EventArgs> oldDelegate = moduleChanged;
                EventHandler<EventArgs> assumedDelegate;
                do
                {
                    assumedDelegate = oldDelegate;
                    EventHandler<EventArgs> newDelegate = (EventHandler<EventArgs>)Delegate.Remove(assumedDelegate, value);
                    oldDelegate = System.Threading.Interlocked.CompareExchange<EventHandler<EventArgs>>(ref moduleChanged, newDelegate, assumedDelegate);
                } while (oldDelegate != assumedDelegate);

            }
        }
        #endregion IGenCommNotifier

        #region Dummy Trigger for testing
        /// <summary>
        /// Triggers all delegates
        /// </summary>
        public void DummyTrigger()
        {
            // Invokes the fields directly with null sender and null arguments, so each of these
            // five events needs at least one subscriber before this is called. Disposed is not
            // included.
            moduleCommsTimeout(null, null);
            moduleCommsSuccess(null, null);
            moduleIdle(null, null);
            moduleCommsStateChanged(null, null);
            moduleChanged(null, null);
        }
        #endregion

        /// <summary>
        /// Read live from the wrapped module each time; the wrapper keeps no copy of the state.
        /// </summary>
        public ModuleCommsState CommsState
        {
            get
            {
                return theModule.CommsState;
            }
        }

        /// <summary>
        /// Exposes the wrapped module itself; events subscribed directly on it bypass this
        /// wrapper's re-raising.
        /// </summary>
        public GenCommModule TheModule
        {
            get
            {
                return theModule;
            }
        }
    }
}
