using System;
using DorsaTro.PELRETOThreading;

namespace DorsaTro.Extensions
{
    /// <summary>
    /// Raises an event through EventSource, so that each subscriber is called on its own thread.
    /// </summary>
    public static class EventExtensions
    {
        public static void Trigger<T>(this EventHandler<T> eventToInvoke, object sender, T eventArgs) where T : EventArgs
        {
            EventSource.Trigger(eventToInvoke, sender, eventArgs);
        }

        public static void TriggerSync<T>(this EventHandler<T> eventToInvoke, object sender, T eventArgs) where T : EventArgs
        {
            EventSource.TriggerSync(eventToInvoke, sender, eventArgs);
        }
    }
}
