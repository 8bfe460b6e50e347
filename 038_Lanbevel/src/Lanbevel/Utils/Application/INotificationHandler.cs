using System.Reflection;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// Tells the user about errors and loaded assemblies; the reply to an error decides whether the
    /// application exits.
    /// </summary>
    public interface INotificationHandler
    {
        NotificationResult NotifyError(NotificationInfo info);

        void NotifyAssemblyLoaded(Assembly assembly);
    }
}
