/*
 * Delegate for event handlers that return a Task, so invocations can be awaited.
 */
using System;
using System.Threading.Tasks;

namespace Pelranix.Components.Extensions.Events
{
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs ea) where TEventArgs : EventArgs;
}
