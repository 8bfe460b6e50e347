/*
 * Runs a console program's lifecycle for an application host, either around an optional
 * ConsoleLoop taken from the host's root scope or by calling OnStart directly. With a loop, Start
 * subscribes to the loop's Started and Stopped events, starts it and blocks on a ManualResetEvent
 * until the loop reports it has stopped; OnStart then runs from the loop's Started event. Stop,
 * Shutdown and a startup failure all go through one locked Stop, which stops the loop, raises
 * Stopping, calls OnStop and passes the exit code back to the host only the first time. The Notify
 * methods write host messages and errors to the console.
 */
namespace Lanbevel.Utils.Application.Console
{
    using Autofac;

    using log4net;
    using log4net.Util;

    using System;
    using System.Reflection;
    using System.Threading;

    public abstract class ConsoleApplication : IApplication, INotificationHandler, IDisposable
    {
        /// <summary>
        /// Dependencies a derived application receives; ApplicationHost supplies the root scope
        /// used to find the loop and the shutdown callback used at the end of StopInternal.
        /// </summary>
        public interface IServiceDependencies
        {
            IApplicationHost ApplicationHost { get; }
            ConsoleSettings Settings { get; }
        }


        #region Fields

        /// <summary>
        /// Null when no ConsoleLoop is registered, which sends Start down its direct OnStart path;
        /// loopEvent is created only together with it.
        /// </summary>
        private readonly ConsoleLoop loop;
        private readonly ManualResetEvent loopEvent;
        /// <summary>
        /// Set at the end of the first shutdown so that later Stop calls do nothing.
        /// </summary>
        private bool isStopped;
        private bool isDisposed;

        #endregion

        #region Constructor

        protected ConsoleApplication(IServiceDependencies services, ILog logger)
        {
            Services = services;
            Logger = logger;
            // TryResolve keeps the loop optional; ConsoleApplicationHost registers ConsoleLoop
            // only when started with withLoop set.
            if (services.ApplicationHost.RootScope.TryResolve(out ConsoleLoop consoleLoop))
            {
                this.loop = consoleLoop;
                // Created unsignaled so that Start blocks until HandleLoopStopped sets it.
                this.loopEvent = new ManualResetEvent(false);
            }
        }

        #endregion

        #region Events

        public event EventHandler Stopping;

        #endregion

        #region Properties

        protected ILog Logger { get; private set; }
        protected IServiceDependencies Services { get; private set; }

        #endregion

        #region Methods

        public void Register(ContainerBuilder builder)
        {
            OnRegister(builder);
        }

        public void Start()
        {
            try
            {
                if (this.loop != null)
                {
                    // Handlers are attached before the loop starts because the loop raises Started
                    // inside its own Start, and that event is what calls OnStart.
                    this.loop.Started += HandleLoopStarted;
                    this.loop.Stopped += HandleLoopStopped;
                    this.loop.Start();
                    // Blocks the calling thread until the loop raises Stopped, for example after
                    // the stop command is typed.
                    this.loopEvent.WaitOne();
                }
                else
                {
                    OnStart();
                }
                // Reached when the work is over on either path, ending with exit code 0.
                Stop();
            }
            catch (Exception ex)
            {
                Logger.Error("Error during startup", ex);
                // Any exception from starting the loop or from OnStart ends the application with
                // exit code -1.
                Stop(-1);
            }
        }

        public void Stop()
        {
            Stop(0);
        }

        public void Update(string[] args)
        {
            OnUpdate(args);
        }
        #endregion

        public void Shutdown(int exitCode)
        {
            Stop(exitCode);
        }

        public void ActivateMainWindow()
        {
        }

        #region Notification

        public virtual void NotifyAssemblyLoaded(Assembly assembly)
        {
          Logger.DebugFormatExt("Loaded assembly: {0}", assembly.FullName);
          System.Console.WriteLine("Loaded assembly: {0}", assembly.FullName);
        }

        public virtual void NotifyCommandLineOptionsError(string usage)
        {
            System.Console.Error.WriteLine("Usage: {0}", usage);
        }

        public virtual NotificationResult NotifyError(NotificationInfo info)
        {
            var color = System.Console.ForegroundColor;
            System.Console.ForegroundColor = ConsoleColor.Red;
            if (!string.IsNullOrWhiteSpace(info.Message))
            {
                System.Console.Error.WriteLine(info.Message);
            }
            else if (info.Exception != null)
            {
                System.Console.Error.WriteLine(info.Exception.Message);
            }
            NotificationResult result;
            if (info.IsAppTerminating)
            {
                System.Console.Error.WriteLine("Application exits.");
                result = NotificationResult.Exit;
            }
            else
            {
                result = NotificationResult.Exit;
            }
            System.Console.ForegroundColor = color;

            return result;
        }

        public virtual void Notify(string message, params object[] args)
        {
            // With no arguments the message is printed as it is, so braces in it are not read as
            // format placeholders.
            if (args == null || args.Length == 0)
            {
                System.Console.WriteLine(message);
                return;
            }
            System.Console.WriteLine(message, args);
        }

        #endregion

        protected virtual void OnRegister(ContainerBuilder builder)
        {
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void OnUpdate(string[] args)
        {
        }

        private void HandleLoopStarted(object sender, EventArgs e)
        {
            OnStart();
        }

        private void HandleLoopStopped(object sender, EventArgs e)
        {
            var loop = (ConsoleLoop)sender;
            // Releases the WaitOne in Start, which then goes on to Stop.
            this.loopEvent.Set();
        }

        private void Stop(int exitCode = 0)
        {
            // The lock makes stops from different threads run one after the other, and because
            // isStopped is checked inside it only the first one does the work.
            lock (this)
            {
                if (!isStopped)
                {
                    if (this.loop != null)
                    {
                        this.loop.Stop();
                    }
                    StopInternal(exitCode);
                }
            }
        }

        private void StopInternal(int exitCode)
        {
            if (this.loop != null)
            {
                // Handlers are detached first so that the loop's events can no longer call OnStart
                // or set loopEvent during and after shutdown.
                this.loop.Started -= HandleLoopStarted;
                this.loop.Stopped -= HandleLoopStopped;
            }
            // Exceptions from Stopping handlers or OnStop are logged and swallowed, so isStopped
            // is still set and the host still gets the exit code.
            try
            {
                this.Stopping?.Invoke(this, EventArgs.Empty);
                OnStop();
            }
            catch (Exception ex)
            {
                Logger.Error("Error during shutdown", ex);
            }
            isStopped = true;
            Services.ApplicationHost.CallbackApplicationShutdown(exitCode);
        }


        #region Disposable

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            // The isDisposed flag makes repeated Dispose calls do nothing; the loop and the event
            // are null together when no loop was resolved, which the checks below allow for.
            if (!isDisposed)
            {
                if (disposing)
                {
                    if (this.loop != null)
                    {
                        this.loop.Dispose();
                    }
                    if (this.loopEvent != null)
                    {
                        this.loopEvent.Dispose();
                    }
                }
                isDisposed = true;
            }
        }
        #endregion
    }
}
