using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using log4net.Util;

namespace Lanbevel.Utils.Threading
{
	/// <summary>
	/// Task control class for running a task in a specified interval
	/// </summary>
	public sealed class TaskRunner : IDisposable
	{
		private static readonly ILog Logger = LogManager.GetLogger(typeof(TaskRunner));

		private readonly Action<TaskActionContext> action;
		private readonly Action callback;
		private readonly TimeSpan interval;
		private readonly TaskOptions options;
		private readonly List<Exception> errors;
		private readonly bool strictInterval;
		private bool disposed;
		private Task task;
		private TaskActionContext context;
		private CancellationTokenSource startCancellationSource;

		/// <summary>
		/// Name of the task (e.g. for logging)
		/// </summary>
		public string Name { get; private set; }

		/// <summary>
		/// Indicates if the task is currently running
		/// </summary>
		public bool IsRunning
		{
			get
			{
				if (task != null)
				{
					switch (task.Status)
					{
						case TaskStatus.Created:
						case TaskStatus.WaitingForActivation:
						case TaskStatus.WaitingToRun:
						case TaskStatus.Running:
						case TaskStatus.WaitingForChildrenToComplete:
							return true;
					}
				}

				return false;
			}
		}

		/// <summary>
		/// Task has completed without own cancellation
		/// </summary>
		public bool HasCompleted { get { return task != null && task.IsCompleted && !context.IsCancellationRequested; } }

		/// <summary>
		/// Task has been cancelled by own cancellation, even if some errors occurred while running
		/// </summary>
		public bool IsStopped { get { return task != null && task.IsCompleted && context.IsCancellationRequested; } }

		/// <summary>
		/// True, if the underlying task has any errors
		/// </summary>
		public bool HasErrors
		{
			get { return errors.Count > 0; }
		}

		/// <summary>
		/// Errors which occurred while running
		/// </summary>
		public System.Exception[] Errors
		{
			get { return errors.ToArray(); }
		}

		private bool StopOnFirstError
		{
			get { return options.IsSet(TaskOptions.StopOnFirstError); }
		}

		/// <summary>
		/// Returns true if the current thread is allowed to block
		/// </summary>
		private bool CanWaitOrDispose
		{
			get
			{
				// On a WPF dispatcher thread blocking is skipped, so Wait and Stop return without
				// waiting and Dispose leaves the task undisposed.
				return SynchronizationContext.Current == null
					|| !(SynchronizationContext.Current is System.Windows.Threading.DispatcherSynchronizationContext);
			}
		}

		private bool IsNotInCompletionState
		{
			get
			{
				return task == null
					|| task.Status == TaskStatus.Created
					|| task.Status == TaskStatus.Running
					|| task.Status == TaskStatus.WaitingForActivation
					|| task.Status == TaskStatus.WaitingForChildrenToComplete
					|| task.Status == TaskStatus.WaitingToRun;
			}
		}

		/// <summary>
		/// Instanciate a new TaskRunner with no interval. Task will be ended if the first action has been completed.
		/// </summary>
		/// <param name="name">Name of the task (e.g. for logging)</param>
		/// <param name="action">Action to be done</param>
		public TaskRunner(string name, Action<TaskActionContext> action)
			: this(name, TimeSpan.Zero, action, null, TaskOptions.None)
		{
		}

		/// <summary>
		/// Instanciate a new TaskRunner with no interval. Task will be ended if the first action has been completed.
		/// </summary>
		/// <param name="name">Name of the task (e.g. for logging)</param>
		/// <param name="action">Action to be done</param>
		/// <param name="callback">Callback to be processed when the task has ended</param>
		public TaskRunner(string name, Action<TaskActionContext> action, Action callback = null)
			: this(name, TimeSpan.Zero, action, callback, TaskOptions.None)
		{
		}

		/// <summary>
		/// Instanciate a new TaskRunner.
		/// </summary>
		/// <param name="name">Name of the task (e.g. for logging)</param>
		/// <param name="interval">Interval for waiting until the next action should be done</param>
		/// <param name="action">Action to be done</param>
		public TaskRunner(string name, TimeSpan interval, Action<TaskActionContext> action)
			: this(name, interval, action, null, TaskOptions.None)
		{
		}

		/// <summary>
		/// Instanciate a new TaskRunner.
		/// </summary>
		/// <param name="name">Name of the task (e.g. for logging)</param>
		/// <param name="interval">Interval for waiting until the next action should be done</param>
		/// <param name="action">Action to be done</param>
		public TaskRunner(string name, TimeSpan interval, Action<TaskActionContext> action, TaskOptions options)
			: this(name, interval, action, null, options)
		{
		}

		/// <summary>
		/// Instanciate a new TaskRunner.
		/// </summary>
		/// <param name="name">Name of the task (e.g. for logging)</param>
		/// <param name="interval">Interval for waiting until the next action should be done</param>
		/// <param name="action">Action to be done</param>
		/// <param name="callback">Callback to be processed when the task has ended</param>
		/// <param name="strictInterval">Interval will be decreased by the duration of action</param>
		public TaskRunner(string name, TimeSpan interval, Action<TaskActionContext> action, Action callback = null, TaskOptions options = TaskOptions.None, bool strictInterval = false)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException("Name must be provided", "name");
			}

			if (action == null)
			{
				throw new ArgumentNullException("action");
			}

			if (interval < TimeSpan.Zero)
			{
				throw new ArgumentOutOfRangeException("interval", "Negative time spans are not allowed.");
			}

			this.Name = name;
			this.action = action;
			this.callback = callback;
			this.interval = interval;
			this.options = options;
			this.errors = new List<Exception>();

			this.strictInterval = strictInterval;
		}

		~TaskRunner()
		{
			// From the finalizer only the disposed flag is set. Managed members are left alone
			// because they may already have been finalized.
			Dispose(false);
		}

		/// <summary>
		/// Start the task
		/// </summary>
		public void Start()
		{
			Logger.InfoFormatExt("[{0}] Start task runner", this.Name);

			// A completed, faulted or cancelled task does not count as running, so Start may be
			// called again after the task has ended.
			if (this.IsRunning)
			{
				throw new System.InvalidOperationException("Already running");
			}

			this.task = Run(this.action);
		}

		/// <summary>
		/// Start the task delayed for a specified time span
		/// </summary>
		public void Start(TimeSpan delay)
		{
			Logger.InfoFormatExt("[{0}] Start task runner delayed: {1}ms", this.Name, delay.TotalMilliseconds);

			this.startCancellationSource = new CancellationTokenSource();

			Task.Delay(delay, this.startCancellationSource.Token)
				.ContinueWith(
					t =>
					{
						this.Start();
					},
					TaskContinuationOptions.OnlyOnRanToCompletion);
		}

		/// <summary>
		/// Stop the task. Will wait until task has been canceled and completed.
		/// </summary>
		public void Stop()
		{
			// A timeout of -1 ms makes Task.Wait wait without limit.
			this.Stop(TimeSpan.FromMilliseconds(-1));
		}

		/// <summary>
		/// Stop the task. Will wait until task has been canceled and completed.
		/// </summary>
		public void Stop(TimeSpan timeout)
		{
			if (!this.HasCompleted)
			{
				Logger.InfoFormatExt("[{0}] Stop task runner", this.Name);

				// Run clears this source, so a non-null value means a delayed start has not begun
				// yet. Only the pending delay is cancelled then.
				if (this.startCancellationSource != null)
				{
					this.startCancellationSource.Cancel();
				}
				else if (this.context != null)
				{
					this.context.Cancel();
					this.WaitInternal(timeout);
				}
			}
		}

		/// <summary>
		/// Waits given time span until the task has been completed or will throw an exception if any errors were occurred
		/// </summary>
		public void Wait()
		{
			this.Wait(System.TimeSpan.FromMilliseconds(-1));
		}

		/// <summary>
		/// Waits given time span until the task has been completed or will throw an exception if any errors were occurred
		/// </summary>
		public void Wait(TimeSpan timeout)
		{
			// Waiting is refused while errors exist, the runner has not been cancelled and errors
			// do not end the loop. Call Stop first.
			if (this.context != null && !this.context.IsCancellationRequested && this.HasErrors && !this.StopOnFirstError)
			{
				throw new System.InvalidOperationException("Errors occurred! TaskRunner must be stopped!");
			}

			this.WaitInternal(timeout);

			if (Logger.IsDebugEnabled && this.HasErrors)
			{
				Logger.DebugFormat("[{0}] Exception(s) occurred:", this.Name);

				foreach (var e in this.Errors)
				{
					Logger.DebugFormat("[{0}] -> {1}: {2}", this.Name, e.GetType().Name, e.Message);
				}
			}
		}

		/// <summary>
		/// Current running interval of the Task will be cancelled and action will be called immediately
		/// </summary>
		public void StopCurrentInterval()
		{
			Logger.InfoFormatExt("[{0}] Stop task runner interval", this.Name);

			this.context.SkipCurrentInterval();
		}

		/// <summary>
		/// Skips the next interval of the Task and will be processed immediately after current action has been finished
		/// </summary>
		public void SkipInterval()
		{
			Logger.InfoFormatExt("[{0}] Skip task runner interval", this.Name);

			this.context.SkipInterval();
		}

		public void Dispose()
		{
			if (this.disposed)
			{
				return;
			}

			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;

				if (disposing)
				{
					if (this.startCancellationSource != null)
					{
						this.startCancellationSource.Cancel();
						this.startCancellationSource.Dispose();
						this.startCancellationSource = null;
					}

					if (this.task != null && this.CanWaitOrDispose)
					{
						// A task still running is only asked to cancel. Task.Dispose throws unless
						// the task has reached a completion state, so it is disposed only then.
						if (this.IsNotInCompletionState && this.context != null)
						{
							this.context.Cancel();
						}

						if (!this.IsNotInCompletionState)
						{
							this.task.Dispose();
						}
					}

					if (this.context != null)
					{
						this.context.Dispose();
					}
				}
			}
		}

		[System.Diagnostics.DebuggerStepThrough]
		private void WaitInternal(TimeSpan timeout)
		{
			try
			{
				if (this.CanWaitOrDispose && this.task != null)
				{
					this.task.Wait(timeout);
				}
			}
			catch (AggregateException e)
			{
				foreach (var exc in e.InnerExceptions)
				{
					// Contains keeps an exception instance from being listed twice, for example
					// when Wait runs more than once.
					if (!this.errors.Contains(exc))
					{
						this.errors.Add(exc);
					}
				}
			}
		}

		private Task Run(Action<TaskActionContext> action)
		{
			// The delayed start has fired, so its source is no longer needed and Stop falls
			// through to cancelling the context.
			if (this.startCancellationSource != null)
			{
				this.startCancellationSource.Dispose();
				this.startCancellationSource = null;
			}

			// Each run gets a new context, so a cancellation from an earlier run does not carry
			// over to a restart.
			context = new TaskActionContext(this.interval);

			// Task itself will be always run on a background thread!
			return Task.Run(
				async () =>
				{
					// A zero interval runs the action once instead of looping.
					if (this.interval > TimeSpan.Zero)
					{
						// The loop ends when cancellation is requested or the context's interval
						// is no longer positive.
						while (!context.IsCancellationRequested && context.Interval > TimeSpan.Zero)
						{
							// This is taken before the action so that a strict interval can
							// subtract the action's duration.
							var start = DateTime.Now;

							using (var intervalCanceller = context.ResetIntervalCanceller())
							{
								try
								{
									SynchronizationContext.Current.Send(() => action(this.context));
								}
								catch (Exception e)
								{
									errors.Add(e);

									// Without this option errors are only collected and the loop
									// keeps running the action each interval.
									if (StopOnFirstError)
									{
										// no callback? rethrow the exception that occurred
										if (callback == null) throw;

										// just skip the remaining code and process callback
										break;
									}
								}

								// no break requests while processing action => wait once ...
								if (!context.IsCancellationRequested && !context.IsSkipIntervalRequested)
								{
									// With a strict interval the action's run time is taken off
									// the wait: a 10 s interval after a 3 s action waits 7 s, and
									// after a 12 s action the result is -2 s.
									var waitInterval = (strictInterval) ? context.Interval - (DateTime.Now - start) : context.Interval;
									// Task.Delay rejects negative spans other than -1 ms, so an
									// action that outlasts the interval is followed by no wait at
									// all.
									waitInterval = (waitInterval < TimeSpan.Zero) ? TimeSpan.Zero : waitInterval;

									// ... until the next action should be done
									using (var delayTask = Task.Delay(waitInterval, intervalCanceller.Token).WithCancellation(context, () => Logger.InfoFormatExt("[{0}] Interval cancelled", this.Name)))
									{
										await delayTask;
									}
								}
							}
						}
					}
					else if (!context.IsCancellationRequested)
					{
						try
						{
							SynchronizationContext.Current.Send(() => action(this.context));
						}
						catch (Exception e)
						{
							errors.Add(e);
							// With a callback the error stays in the errors list and the task ends
							// normally, so the continuation still runs the callback.
							if (this.callback == null) throw;
						}
					}
				},
				context.ActionCancellationToken
				)
				.WithCancellation(context, () => Logger.InfoFormatExt("[{0}] Action cancelled", this.Name))
				.ContinueWith(
					t =>
					{
						// ContinueWith without options runs whether the task completed, faulted or
						// was cancelled, so the callback runs on every outcome.
						if (this.callback != null)
						{
							SynchronizationContext.Current.Send(() => callback());
						}
					}
				);
		}
	}
}
