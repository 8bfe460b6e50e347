/*
 * Runs an interactive console screen on a TaskRunner that calls RunConsoleLoop. Each call reads
 * one key, if one is available, as a command, stops the loop when it matches the settings' stop
 * command, and otherwise redraws the console from the settings. Start prints the starting message,
 * subscribes to the settings' DisplayInfoChanged event and raises Started; Stop undoes this and
 * raises Stopped, which ConsoleApplication waits for.
 */
namespace Lanbevel.Utils.Application.Console
{
    using Autofac;

    using log4net;

    using System;
    using System.Threading;

    using Threading;

    public class ConsoleLoop : IDisposable
    {
        public interface IServiceDependencies
        {
            ConsoleSettings Settings { get; }
        }

        #region Fields

        /// <summary>
        /// Starts signaled; HandleCommand clears it while a command is processed, and
        /// RunConsoleLoop waits on it before reading input.
        /// </summary>
        private readonly ManualResetEvent commandEvent;
        /// <summary>
        /// Starts signaled; a redraw waits for it, clears it while drawing and sets it again, for
        /// redraws from both the runner and DisplayInfoChanged.
        /// </summary>
        private readonly ManualResetEvent infoEvent;

        private readonly TaskRunner runner;
        private string currentCommand;
        /// <summary>
        /// False until the first RunConsoleLoop call and again after Stop, so calls still pending
        /// return early.
        /// </summary>
        private bool isRunning;
        #endregion

        #region Constructor

        public ConsoleLoop(IServiceDependencies services, ILog logger)
        {
            // The runner is named "ConsoleLoop", given a 500 millisecond TimeSpan and
            // RunConsoleLoop as its action.
            this.runner = new TaskRunner("ConsoleLoop", TimeSpan.FromMilliseconds(500), RunConsoleLoop);
            this.commandEvent = new ManualResetEvent(true);
            this.infoEvent = new ManualResetEvent(true);
            Logger = logger;
            Services = services;
        }

        #endregion

        #region Events
        public event EventHandler Started;
        public event EventHandler Stopped;

        #endregion

        #region Properties
        protected IServiceDependencies Services { get; private set; }
        protected ILog Logger { get; private set; }

        #endregion

        #region Methods

        protected internal void Start()
        {
            System.Console.WriteLine();
            System.Console.WriteLine(Services.Settings.StartingMessage);

            Services.Settings.DisplayInfoChanged += HandleSettingsDisplayInfoChanged;
            OnStart();

            this.runner.Start();

            // Raised last, after the runner has started; ConsoleApplication runs its OnStart from
            // this event.
            this.Started?.Invoke(this, EventArgs.Empty);
        }

        protected internal void Stop()
        {
            Services.Settings.DisplayInfoChanged -= HandleSettingsDisplayInfoChanged;
            this.runner.Stop();
            // The runner is disposed here as well, which is why Dispose only touches it while it
            // still reports running.
            this.runner.Dispose();
            this.isRunning = false;
            // Raised before OnStop; ConsoleApplication's handler releases its blocked Start.
            this.Stopped?.Invoke(this, EventArgs.Empty);
            OnStop();
        }

        protected virtual void OnStart()
        {
        }

        protected virtual void OnStop()
        {
        }

        protected virtual void HandleCommand()
        {

            this.commandEvent.Reset();
            // The command is a single typed character compared with StopCommand ignoring case, so
            // a stop command of "x" also matches "X".
            if (Services.Settings.StopCommand.Equals(this.currentCommand, StringComparison.InvariantCultureIgnoreCase))
            {
                System.Console.WriteLine();
                System.Console.WriteLine(Services.Settings.StoppingMessage);
                Stop();
            }

            // The command is cleared and the event set again whether or not the loop stopped.
            this.currentCommand = null;
            this.commandEvent.Set();
        }

        private void RunConsoleLoop(TaskActionContext context)
        {
            // Colour and title are set only on the first call, since isRunning becomes true right
            // after.
            if (!this.isRunning)
            {
                System.Console.ForegroundColor = ConsoleColor.Gray;
                System.Console.Title = Services.Settings.ConsoleTitle;
            }
            this.isRunning = true;
            this.commandEvent.WaitOne();
            // After Stop, the next call returns here without reading keys or drawing.
            if (!this.isRunning || context.IsCancellationRequested) return;

            if (System.Console.KeyAvailable)
            {
                // ReadKey echoes the key to the console; only its character is kept as the
                // command.
                var key = System.Console.ReadKey();
                this.currentCommand = key.KeyChar.ToString();
                this.HandleCommand();
            }
            if (!this.isRunning || context.IsCancellationRequested) return;

            if (this.currentCommand != "x"  && !context.IsCancellationRequested)
            {
                UpdateDisplay();
            }
        }

        private void UpdateDisplay()
        {
            // The wait comes before Reset.
            this.infoEvent.WaitOne();
            this.infoEvent.Reset();

            System.Console.Clear();
            Services.Settings.Display();

            this.infoEvent.Set();
        }

        /// <summary>
        /// Raised by the settings, so redraws can come from outside the runner.
        /// </summary>
        private void HandleSettingsDisplayInfoChanged(object sender, EventArgs e)
        {
            UpdateDisplay();
        }
        #endregion

        #region Disposable

        protected bool IsDisposed { get; private set; }
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!IsDisposed)
            {
                if (disposing)
                {
                    if (this.runner.IsRunning)
                    {
                        this.runner.Stop();
                        this.runner.Dispose();
                    }
                    this.commandEvent.Dispose();
                    this.infoEvent.Dispose();
                }
                IsDisposed = true;
            }
        }
        #endregion
    }
}
