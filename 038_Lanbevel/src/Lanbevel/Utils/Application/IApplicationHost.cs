using Autofac;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// The host that owns the IoC container of an application and is told when it ends.
    /// </summary>
    public interface IApplicationHost
    {
        ILifetimeScope RootScope { get; }

        void CallbackApplicationShutdown(int exitCode);

        /// <summary>
        /// Receives the arguments of a second invocation of the application.
        /// </summary>
        void UpdateApplication(string[] args);
    }
}
