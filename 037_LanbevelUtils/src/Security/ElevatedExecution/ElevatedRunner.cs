#region Using Directives

#region .NET

using System;
using System.Timers;
using System.Diagnostics;
using System.Reflection;

#endregion

#region Solution

#endregion

#region Other

using log4net;
using log4net.Util;
using System.Runtime.Serialization.Formatters.Binary;

#endregion

#region Aliases

#endregion
#endregion

namespace Lanbevel.Utils.Security.ElevatedExecution
{
	/// <summary>
	/// Proxy for executing an <see cref="ElevatedAction"/> with elevated privileges (starts another process <see cref="ElevatedExecutor"/>).
	/// </summary>
	public class ElevatedRunner : IDisposable
	{
		#region · Constants ·

		/// <summary>
		/// Int32.MaxValue milliseconds is about 24.8 days, effectively no timeout. It is also the
		/// largest interval System.Timers.Timer accepts.
		/// </summary>
		private const int DefaultTimeout = Int32.MaxValue;
		/// <summary>
		/// Loaded by display name, so the assembly must be resolvable from this application. Its
		/// file is the program started in the child process.
		/// </summary>
		private const string ElevatedExecutionAssemblyName = "Lanbevel.Utils.Security.ElevatedExecution, Culture=neutral, PublicKeyToken=null";

		#endregion

		#region · Data members ·

		private static readonly ILog Logger = log4net.LogManager.GetLogger(typeof(ElevatedRunner));

		private Process actionProcess;

		/// <summary>
		/// One-shot flag: it is set before the launch, so a runner can never be started twice, even
		/// if the first start failed.
		/// </summary>
		private bool started;

		private Timer timer;

		private bool isDisposed;

		#endregion

		#region · Constructors ·

		/// <summary>
		/// Initializes a new instance of the <see cref="ElevatedRunner"/> class.
		/// </summary>
		/// <param name="elevatedActionType">The elevated action type.</param>
		public ElevatedRunner(Type elevatedActionType)
		{
			Timeout = DefaultTimeout;
			this.ElevatedActionType = elevatedActionType;
		}
		#endregion

		#region · Properties ·

		/// <summary>
		/// Gets the elevated action type.
		/// </summary>
		/// <value>
		/// The elevated action type.
		/// </value>
		public Type ElevatedActionType
		{
			get;
			private set;
		}

		/// <summary>
		/// Gets or sets the timeout.
		/// </summary>
		/// <value>
		/// The timeout.
		/// </value>
		public int Timeout
		{
			get;
			set;
		}

		#endregion

		#region · (Public) Methods ·

		/// <summary>
		/// Aborts the process if it has not executed within runner timeout.
		/// </summary>
		public void Abort()
		{
			if (actionProcess == null)
				return;

			// Abort does nothing before Run has been called.
			if (!started)
				return;

			if (!actionProcess.HasExited)
			{
				actionProcess.Kill();
				// Runs the same cleanup as the Exited handler: stops the timer and detaches the
				// handlers.
				OnActionProcessExit(null, null);
			}
		}

		/// <summary>
		/// Executes the <see cref="ElevatedActionType"/>.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public void Run(object parameter)
		{
			RunElevated(parameter, false);
		}

		/// <summary>
		/// Starts the <see cref="ElevatedActionType"/> and returns immediatelly.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		public void RunAsync(object parameter)
		{
			RunElevated(parameter, true);
		}
		#endregion

		#region · (Static) Methods ·

		/// <summary>
		/// Serializes to base64.
		/// </summary>
		/// <param name="o">The o.</param>
		/// <returns></returns>
		private static string SerializeBase64(object o)
		{
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			BinaryFormatter bf = new BinaryFormatter();
			bf.Serialize(ms, o);
			byte[] bytes = ms.GetBuffer();
			return Convert.ToBase64String(bytes, 0, bytes.Length);
		}
		#endregion

		#region · (Event) Handlers ·

		/// <summary>
		/// Hanles <see cref="actionProcess.ErrorDataReceived"/> of <see cref="actionProcess"/> to log error from <see cref="ElevatedExecutor"/> process.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Diagnostics.DataReceivedEventArgs"/> instance containing the event data.</param>
		private void OnActionProcessErrorDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Data))
				Logger.ErrorFormat("ElevatedProgram: {0}", e.Data);
		}

		/// <summary>
		/// Hanles <see cref="actionProcess.Exited"/> of <see cref="actionProcess"/> to clean up changes.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="ea">The <see cref="EventArgs"/> instance containing the event data.</param>
		private void OnActionProcessExit(object sender, EventArgs ea)
		{
			if (timer != null)
				timer.Stop();

			if (actionProcess != null)
			{
				actionProcess.Exited -= OnActionProcessExit;
				actionProcess.ErrorDataReceived -= OnActionProcessErrorDataReceived;
				actionProcess.OutputDataReceived -= OnActionProcessOutputDataReceived;
			}
		}

		/// <summary>
		/// Hanles <see cref="actionProcess.OutputDataReceived"/> of <see cref="actionProcess"/> to log output from <see cref="ElevatedExecutor"/> process.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.Diagnostics.DataReceivedEventArgs"/> instance containing the event data.</param>
		private void OnActionProcessOutputDataReceived(object sender, DataReceivedEventArgs e)
		{
			if (!string.IsNullOrEmpty(e.Data))
				Logger.InfoFormatExt("ElevatedProgram: {0}", e.Data);
		}
		#endregion

		#region · (Private and Protected) Methods ·

		/// <summary>
		/// Starts the <see cref="actionProcess"/> with settings <see cref="ActionProcessStartInfo"/> to execut <see cref="ElevatedExecutor.Main"/> with arguments.
		/// </summary>
		/// <param name="parameter">The parameter.</param>
		/// <param name="async">if set to <c>true</c> [async].</param>
		/// <exception cref="System.InvalidOperationException">The action has already been started.</exception>
		private void RunElevated(object parameter, bool async)
		{
			if (started)
				throw new InvalidOperationException("The action has already been started.");
			started = true;

			try
			{
				var assembly = Assembly.Load(ElevatedExecutionAssemblyName);
				// A null parameter is sent as an empty third argument.
				var serializedParameters = parameter == null ? string.Empty : ElevatedRunner.SerializeBase64(parameter);

				var psInfo = new ProcessStartInfo();
				psInfo.WorkingDirectory = Environment.CurrentDirectory;
				var codeBase = new Uri(assembly.GetName().CodeBase);
				psInfo.FileName = codeBase.LocalPath;
				psInfo.WindowStyle = ProcessWindowStyle.Hidden;
				// Three quoted arguments: the path of the action type's assembly, its full type
				// name, and the Base64 parameter. Base64 contains no quote characters, so the
				// quoting holds.
				psInfo.Arguments = string.Format("\"{0}\" \"{1}\" \"{2}\"", ElevatedActionType.Module.Assembly.Location, ElevatedActionType.FullName, serializedParameters);
				// The "runas" verb asks Windows to start the process elevated through the consent
				// prompt.
				psInfo.Verb = "runas";

				Logger.DebugFormatExt("Run elevated action. Arguments: {0}", psInfo.Arguments);

				// The timer starts before the process, so time spent at the elevation prompt
				// counts toward the timeout. When it elapses, Abort runs on a thread-pool thread.
				timer = new Timer(Timeout);
				timer.AutoReset = false;
				timer.Elapsed += (sen, ea) =>
				{
					this.Abort();
				};

				actionProcess = new Process();
				actionProcess.StartInfo = psInfo;

				actionProcess.Exited += OnActionProcessExit;

				timer.Start();
				actionProcess.Start();

				if (!async)
					actionProcess.WaitForExit();
			}
			catch (Exception e)
			{
				// Logged, then rethrown, for example when Start fails because elevation was
				// declined. started stays true.
				Logger.ErrorFormat("RunElevated(\"{0}\",\"{1}\") failed: {2}", parameter == null ? string.Empty : parameter.ToString(), async.ToString(), e.ToString());
				throw;
			}
		}
		#endregion

		#region · IDisposable Members ·

		public void Dispose()
		{
			this.Dispose(true);
		}

		/// <summary>
		/// Releases the process handle without killing the child process.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (!isDisposed)
			{
				if (disposing)
				{
					if (actionProcess != null)
					{
						actionProcess.Dispose();
						actionProcess = null;
					}

					if (timer != null)
					{
						timer.Dispose();
						timer = null;
					}
				}

				isDisposed = true;
			}
		}

		#endregion
	}
}
