using System;
using System.ComponentModel.Design;

namespace Lanbevel.Utils.Misc
{
    /// <summary>
    /// Erweitertes ServiceContainer Interface. 
    /// Das Services können entfernt und hinzugefügt werden.
    /// </summary>
    public interface IExtendedServiceContainer
    {
        /// <summary>
        /// Wird aufgerufen, wenn ein Service hinzugefügt wird.
        /// </summary>
        event EventHandler<ServiceContainerEventArgs> ServiceAdded;

        /// <summary>
        /// Wird aufgerufen, wenn ein Service entfernt wird.
        /// </summary>
        event EventHandler<ServiceContainerEventArgs> ServiceRemoving;

        /// <summary>
        /// Fügt einen Service hinzu oder ersetzt ihn.
        /// </summary>
        /// <typeparam name="T">Typ des Services</typeparam>
        /// <param name="serviceInstance">Neuer Service</param>
        void AddService<T>(T serviceInstance) where T : class;

        /// <summary>
        /// Entfernt einen Service
        /// </summary>
        /// <typeparam name="T">Typ des Services</typeparam>
        void RemoveService<T>() where T : class;

        /// <summary>
        /// Gibt einen Service Instanz zurück.
        /// </summary>
        /// <typeparam name="T">Typ des Services</typeparam>
        /// <returns>Instanz eines angeforderten Dienstes, oder null wenn der Dienst nicht verfügbar ist.</returns>
        T GetService<T>() where T : class;
    }
}
