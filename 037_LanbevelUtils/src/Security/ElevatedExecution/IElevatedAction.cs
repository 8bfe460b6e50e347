namespace Lanbevel.Utils.Security.ElevatedExecution
{
    /// <summary>
    /// Interface für eine Aktion, die optional mit erweiterten Berechtigungen ausgeführt werden kann.
    /// </summary>
    /// <remarks>Der zu verwendende Callback muss von einer Klasse implementiert werden, die sich außerhalb des Callback-Aufrufs, d.h. im aufrufenden Prozess, befindet.</remarks>
    public interface IElevatedAction
    {
        /// <summary>
        /// Führt die anzupassende Aktion aus.
        /// </summary>
        /// <param name="serializableParameter">Zu verwendende Parameter. Diese müssen als Kollektion verwendet werden, so dass eine Neutypisierung mit value as collectionType funktioniert.</param>
        void Run(object serializableParameter);
    }
}
