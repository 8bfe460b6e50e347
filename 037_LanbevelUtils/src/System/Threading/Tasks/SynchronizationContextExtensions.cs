/*
 * Runs an action synchronously, through the given SynchronizationContext or, when that is null,
 * directly on the calling thread.
 */
using System;
using Lanbevel.Utils;

namespace System.Threading.Tasks
{
    /// <summary>
    /// Extension methods for SynchronizationContext
    /// </summary>
    internal static class SynchronizationContextExtensions
    {
        public static void Send(this SynchronizationContext context, Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                // Send blocks until action has run; the state argument goes unused.
                context.Send(state => action(), null);
            }
        }
    }
}
