/*
 * Carries the newly registered creator or parser to event handlers.
 */
using System;

namespace DorsaTro.Common.Factories {
    /// <summary>
    /// Event arguments used when a provider registers a new creator or parser.
    /// </summary>
    public class NewRegistrationEventArgs<CreatedClass> : EventArgs {
        /// <summary>
        /// The creator or parser that has just been registered.
        /// </summary>
        public readonly CreatedClass NewRegistrant;

        public NewRegistrationEventArgs(CreatedClass newRegistrant) {
            this.NewRegistrant = newRegistrant;
        }
    }
}
