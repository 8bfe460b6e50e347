using System;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Interface für synchronisierbares Objekt.
    /// </summary>
    public interface ISynchronizable
    {
        /// <summary>
        /// Referenz für ein einfaches Objekt, welches zur Synchronisierung verwendet wird (lock(SyncRoot)).
        /// </summary>
        object SyncRoot { get; }

        /// <summary>
        /// Behandlung einer Exception im Kontext des Synchronisationsobjektes
        /// </summary>
        /// <param name="error">Exception</param>
        void HandleException(Exception error);
    }
}
