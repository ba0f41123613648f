/*
 * Raises an event whose handlers return tasks, awaiting each handler in subscription order so that
 * one finishes before the next starts.
 */
using System;
using System.Threading.Tasks;

namespace Pelranix.Components.Extensions.Events
{
    public static class AsyncEventHandlerExtension
    {
        public static async Task InvokeWithAwait<TEventArgs>(this MulticastDelegate eventDelegates
            , object sender, TEventArgs eventArgs) where TEventArgs : EventArgs
        {
            // A null delegate means no subscribers, and the method completes at once.
            if (eventDelegates != null)
            {
                // The foreach casts each delegate to AsyncEventHandler<TEventArgs>, so a handler
                // of another delegate type throws InvalidCastException; an exception from any
                // handler skips the remaining ones.
                foreach (AsyncEventHandler<TEventArgs> eventDelegate
                    in eventDelegates.GetInvocationList())
                {
                    await eventDelegate(sender, eventArgs);
                }
            }
        }
    }
}
