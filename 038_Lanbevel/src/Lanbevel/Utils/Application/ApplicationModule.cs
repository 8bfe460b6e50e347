using System;
using Autofac;
using log4net;
using ILog = log4net.ILog;

namespace Lanbevel.Utils.Application
{
    /// <summary>
    /// Base for application modules: the host calls Initialize once with the module's scope, then
    /// Start and Stop, and Dispose releases that scope.
    /// </summary>
    public abstract class ApplicationModule: IApplicationModule, IDisposable
    {
        protected ApplicationModule()
        {
            // GetType gives the concrete subclass, so log entries are named after the actual
            // module.
            Logger = LogManager.GetLogger(GetType());
        }

        protected ILog Logger { get; private set; }

        protected ILifetimeScope Scope { get; private set; }

        /// <summary>
        /// Called when the application starts.
        /// </summary>
        protected virtual void OnStart() { }

        /// <summary>
        /// Called when the application stops.
        /// </summary>
        protected virtual void OnStop() { }

        /// <summary>
        /// Registers application components.
        /// </summary>
        /// <param name="builder">The container builder instance.</param>
        protected virtual void OnRegisterApplicationComponents(ContainerBuilder builder) { }

        /// <summary>
        /// Registers application module components.
        /// </summary>
        /// <param name="builder">The container builder instance.</param>
        /// <remarks>
        /// Register any module components here. 
        /// </remarks>
        protected virtual void OnRegisterModuleComponents(ContainerBuilder builder) { }

        public void Initialize(ILifetimeScope scope)
        {
            // The scope may be set only once; a second call throws instead of replacing a scope
            // the module may already be using.
            if (Scope != null) throw new InvalidOperationException("Already initialized");

            Scope = scope;
        }

        /// <summary>
        /// Starts the module
        /// </summary>
        public void Start()
        {
            Logger.Info("Start");
            OnStart();
        }

        /// <summary>
        /// Stops the module
        /// </summary>
        public void Stop()
        {
            Logger.Info("Stop");
            OnStop();
            // OnStop runs first so the module can finish its own work before its stoppable
            // components are stopped; this throws if Initialize was never called.
            Scope.Stop();
        }

        /// <summary>
        /// Registers application components.
        /// </summary>
        /// <param name="builder">The module builder instance.</param>
        /// <remarks>
        /// This method exposes the <see cref="OnRegisterApplicationComponents"/> protected method
        /// </remarks>
        public void RegisterApplicationComponents(ContainerBuilder builder)
        {
            Logger.Debug("RegisterApplicationComponents");
            OnRegisterApplicationComponents(builder);
        }

        /// <summary>
        /// Registers application module components.
        /// </summary>
        /// <param name="builder">The module builder instance.</param>
        /// <remarks>
        /// This method exposes the <see cref="OnRegisterModuleComponents"/> protected method.
        /// </remarks>
        public void RegisterModuleComponents(ContainerBuilder builder)
        {
            Logger.Debug("RegisterModuleComponents");
            OnRegisterModuleComponents(builder);
        }

        protected bool IsDisposed { get; private set; }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Later calls do nothing, so disposing more than once is harmless.
            if (!IsDisposed)
            {
                // The module disposes the scope it was given, and with it the components that
                // scope owns; before Initialize there is nothing to release.
                if (disposing && Scope != null)
                {
                    Scope.Dispose();
                }

                IsDisposed = true;
            }
        }
    }
}
