namespace Lanbevel.Utils.Application {
	using System;
	using System.Linq;
	using System.Runtime;
	using System.Security;
	using System.Security.Permissions;
	using System.Threading.Tasks;

	using log4net;

	using Autofac;
	using Autofac.Builder;

	using Lanbevel.Utils.EventLog;
	using Lanbevel.Utils.Misc;

	using log4net.Appender;
	using log4net.Repository;
	using log4net.Util;

	using System.Collections.Generic;
	using ExtensionMethods;
	using UriParser = System.UriParser;

	using SysApp = System.Windows.Application;
	using System.Diagnostics.CodeAnalysis;
	using Lanbevel.Utils.ExtensionMethods;

	public abstract class ApplicationHost
			: IApplicationHost, IDisposable {
		private const string UriSchemePack = "pack";

		[SuppressMessage(
				"Usage",
				"CA2213:Disposable fields should be disposed",
				Justification = "Reviewed. Disposed in CallbackApplicationShutdown.")]
		private readonly IContainer rootContainer;
		private bool isShutdown;
		private bool isDisposed;
		private bool isDisposing;

		/// <summary>
		/// Initializes a new instance of the <see cref="ApplicationHost"/> class.
		/// </summary>
		/// <param name="checkPackUri">if set to <c>true</c> [check pack URI].</param>
		protected ApplicationHost(bool checkPackUri = true) {
			this.Logger = log4net.LogManager.GetLogger(this.GetType());

			// Handlers are attached before the container is built, so assemblies loaded during the
			// build are logged and early crashes are reported.
			AppDomain.CurrentDomain.UnhandledException += this.HandleCurrentDomainUnhandledException;
			AppDomain.CurrentDomain.AssemblyLoad += this.HandleCurrentDomainAssemblyLoad;

			if (checkPackUri && !System.UriParser.IsKnownScheme(ApplicationHost.UriSchemePack)) {
				// Force instantiation of System.Windows.Application in order to prevent Informix ADO.NET
				// provider (IBM.Data.Informix) from registering named pipe stream access as pack URI parser.
				// By default the .NET 4.5 provides an internal "pack" URI parser (for streaming web datasource).
				// But this might be overriden by third part providers (without checking existing registration).
				// If now instantiating a WPF control (e.g. in a tool window), the unauthorized access to the
				// windows named pipe rises an exception and crashes the host application.
				SysApp.Current.Recover(() => new SysApp());
			}

			var containerBuidler = ApplicationContainerBuilder.CreateBuilder();
			containerBuidler.RegisterInstance(this).As<IApplicationHost>();
			containerBuidler.RegisterType<CommandLineOptions>().AsSelf();
			containerBuidler.RegisterCommandLineOptions<DefaultCommandLineOptions>();

			// Startable components are not started at build time; StartApplication starts them.
			this.rootContainer = containerBuidler.Build(ContainerBuildOptions.IgnoreStartableComponents);
		}
		
		~ApplicationHost() {
			this.Dispose(false);
		}

		#region IApplicationHost Member

		/// <summary>
		/// Gets the root scope of the IoC container.
		/// </summary>
		/// <value>
		/// The root scope.
		/// </value>
		public ILifetimeScope RootScope {
			get { return this.rootContainer; }
		}
		#endregion IApplicationHost Member

		#region Properties

		/// <summary>
		/// Gets the logger.
		/// </summary>
		/// <value>
		/// The logger.
		/// </value>
		protected ILog Logger { get; private set; }

		/// <summary>
		/// Gets a value indicating whether the process can be terminated after this host is disposed.
		/// Override to adapt the termination behavior of the application.
		/// </summary>
		/// <value>
		/// <c>true</c> if the process can be terminated by the host; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool CanTerminateProcess {
			// When true, CallbackApplicationShutdown ends the process with Environment.Exit.
			get { return true; }
		}

		/// <summary>
		/// Determines whether the application is still running.
		/// </summary>
		/// <value>
		///   <c>true</c> if running; otherwise, <c>false</c>.
		/// </value>
		protected virtual bool IsRunning {
			get { return !this.isShutdown && !this.isDisposing && !this.isDisposing && this.RootScope != null; }
		}
		#endregion Properties

		#region Methods

		#region Virtual methods called from Launcher

		/// <summary>
		/// Callbacks invoked by the <see cref="Launcher"/> to indicate that 
		/// the application is ready.
		/// </summary>
		public void CallbackApplicationReady() {
			this.Logger.Debug("CallbackApplicationReady");

			// The start entry goes to the event log before OnApplicationReady, so it is written
			// even when an override throws.
			EventLogWriter.WriteToApplicationLog(
					ApplicationHelper.ProductName,
					String.Format("{0} started", ApplicationHelper.ProductName),
					false);

			this.OnApplicationReady();
		}

		/// <summary>
		/// Callbacks invoked by the <see cref="Launcher"/> to signal that 
		/// the application is shutted down.
		/// </summary>
		/// <param name="exitCode">The exit code.</param>
		public void CallbackApplicationShutdown(int exitCode) {
			this.Logger.Debug("CallbackApplicationShutdown");

			var terminate = false;
			// Set first so IsRunning turns false, which stops second-instance updates and
			// assembly-load notifications while the container is being torn down.
			this.isShutdown = true;

			try {
				terminate = this.CanTerminateProcess;

				EventLogWriter.WriteToApplicationLog(
						ApplicationHelper.ProductName,
						String.Format("{0} stopped", ApplicationHelper.ProductName),
						false);

				try {
					this.Logger.Debug("Dispose IoC container");
					// The container is disposed before log4net shuts down, so errors from
					// component disposal can still be logged.
					this.rootContainer.Dispose();
				}
				catch (Exception ex) {
					this.Logger.Error("Error while disposing IoC container", ex);
				}

				try {
					// Flush/shutdown logging engine
					log4net.LogManager.Shutdown();
				}
				catch (Exception ex) {
					// The logging engine is unusable here, so the failure goes to the event log.
					EventLogWriter.WriteToApplicationLogError(
							ApplicationHelper.ProductName,
							String.Format("Failed to shutdown log engine: {0}", ex),
							false);
				}
			}
			finally {
				// Unsubscribed in finally so the handlers are detached even when disposal throws;
				// if CanTerminateProcess throws, terminate stays false and the process is not
				// exited here.
				AppDomain.CurrentDomain.AssemblyLoad -= this.HandleCurrentDomainAssemblyLoad;
				AppDomain.CurrentDomain.UnhandledException -= this.HandleCurrentDomainUnhandledException;

				if (terminate) {
					Environment.Exit(exitCode);
				}
			}
		}

		/// <summary>
		/// Callback invoked by the <see cref="Launcher" /> on a second application invocation.
		/// </summary>
		/// <param name="args">The arguments.</param>
		/// <remarks>
		/// The <see cref="Launcher" /> forwards the process arguments of a second invocation
		/// to the application host if there is already a running instance.
		/// </remarks>
		public void UpdateApplication(String[] args) {
			this.Logger.Debug("UpdateApplication");

			// A second invocation only reaches the application while the host is running;
			// otherwise its arguments are ignored.
			if (this.IsRunning) {
				var app = this.RootScope.Resolve<IApplication>();
				
				app.Update(args);
				app.ActivateMainWindow();
			}
		}

		/// <summary>
		/// Called when [application ready].
		/// </summary>
		protected internal virtual void OnApplicationReady() {
		}
		#endregion Virtual methods called from Launcher

		/// <summary>
		/// Called when the host is constructed and the base container is there to be initialized.
		/// </summary>
		/// <param name="options">The command line options.</param>
		protected virtual void OnLaunch(CommandLineOptions options) {
		}

		/// <summary>
		/// Launches the application and registers it in the IoC container.
		/// </summary>
		/// <typeparam name="TApp">The type of the application.</typeparam>
		/// <param name="onRegister">The on register hook before the application is registered.</param>
		/// <param name="startApplication">Start application after registration.</param>
		/// <returns>
		/// true, if successful; otherwise false.
		/// </returns>
		protected Boolean Launch<TApp>(Action<ContainerBuilder> onRegister = null, bool startApplication = true) where TApp : IApplication {
			// Create command line options object and parse arguments
			var options = this.RootScope.Resolve<CommandLineOptions>();

			// The single-instance check and the Exit option end the launch before logging is
			// configured, so such an invocation configures no logging and creates no application.
			if ((options.SingleInstance && !SingleInstance.InitializeAsFirstInstance(this))
					|| options.Exit) {
				return false;
			}

			this.ConfigureLogging(options);

			if (options.ProfileOptimization) {
				// Just in time optimization profiling of the assemblies used at 
				// startup and set the deafult store location
				ProfileOptimization.SetProfileRoot(ApplicationEnvironment.ApplicationCommonAppDataPath);
				ProfileOptimization.StartProfile("start");
			}

			var containerBuidler = ApplicationContainerBuilder.CreateBuilder();

			this.Register(containerBuidler);
			if (onRegister != null) {
				onRegister.Invoke(containerBuidler);
			}

			// TApp is registered as a singleton only when the root container holds no IApplication
			// yet.
			if (!this.RootScope.IsRegistered<IApplication>()) {
				containerBuidler.RegisterType<TApp>().AsSelf().AsImplementedInterfaces().SingleInstance();
			}

			// Add all newly registered components to the root container
			containerBuidler.Update(this.rootContainer, ContainerBuildOptions.IgnoreStartableComponents);

			if (startApplication) {
				this.StartApplication();
			}

			return true;
		}

		/// <summary>
		/// Starts the application.
		/// </summary>
		/// <param name="onRegister">Hook to register (or override registrations of) components before the application is registered.</param>
		protected void StartApplication(Action<ContainerBuilder> onRegister = null) {
			this.Logger.Debug("StartApplication");

			try {
				var containerBuilder = ApplicationContainerBuilder.CreateBuilder();

				// Apply registration hooks
				if (onRegister != null) {
					// A ContainerBuilder can be built or used for an update only once, so the
					// hook's registrations are applied first and a fresh builder is taken for the
					// application's own registrations.
					onRegister.Invoke(containerBuilder);
					containerBuilder.Update(this.rootContainer, ContainerBuildOptions.IgnoreStartableComponents);
					containerBuilder = ApplicationContainerBuilder.CreateBuilder();
				}

				// Create command line options object and parse arguments
				var options = this.RootScope.Resolve<CommandLineOptions>();

				// Invalid arguments only produce a warning with the usage text; startup continues.
				if (options.HasErrors) {
					var usage = options.GetUsage();

					this.Logger.Warn(usage);
					EventLogWriter.WriteToApplicationLogWarning(
							ApplicationHelper.ProductName,
							usage,
							false);
				}

				this.OnLaunch(options);

				// Register additional modules
				this.RegisterModules();

				// Resolve application class and call Register
				var app = this.RootScope.Resolve<IApplication>();

				app.Register(containerBuilder);

				// Add all newly registered components to the root container
				containerBuilder.Update(this.rootContainer, ContainerBuildOptions.IgnoreStartableComponents);

				// Initialize/Run all registered startable components
				foreach (var component in this.RootScope.Resolve<IEnumerable<IStartable>>()) {
					component.Start();
				}

				// Now run application
				app.Start();
			}
			catch (Exception ex) {
#pragma warning disable 618
				this.Logger.LogErrorDetail("Failed to launch application", ex, false);
#pragma warning restore 618

				EventLogWriter.WriteToApplicationLogWarning(
						ApplicationHelper.ProductName,
						ex.ToString(),
						false);
			}
		}

		/// <summary>
		/// Stops the application.
		/// </summary>
		protected void Stop() {
			this.Logger.Debug("Stop");

			this.rootContainer.Stop();
		}

		/// <summary>
		/// Registers common services and core components in the container.
		/// </summary>
		/// <param name="builder">The builder.</param>
		protected virtual void Register(ContainerBuilder builder) {
			// Do nothing
		}

		/// <summary>
		/// Configures logging depending on the command line option.
		/// </summary>
		/// <param name="options">The options.</param>
		protected virtual void ConfigureLogging(CommandLineOptions options) {
			var logConfigured = false;

			// Empty or whitespace values are treated as absent and fall through to the DebugMode
			// choice.
			switch (String.IsNullOrWhiteSpace(options.LogConfiguration) ? null : options.LogConfiguration) {
			case "none":
				// Console logging must not be configured, because that might 
				// disturb the communication with IDEs and other applications.
				// Therefore we disable logging in this case.
				logConfigured = false;
				break;
			case "debug":
				logConfigured = Log4netConfiguration.ApplyDebugConfiguration();
				break;
			case "release":
				logConfigured = this.ApplyReleaseLogConfiguration();
				break;
			case null:
				if (options.DebugMode) {
					logConfigured = Log4netConfiguration.ApplyDebugConfiguration();
				}
				else {
					logConfigured = this.ApplyReleaseLogConfiguration();
				}
				break;
			default:
				// Any other value is handed to log4net as a configuration source.
				logConfigured = Log4netConfiguration.ApplyConfiguration(null, options.LogConfiguration);
				break;
			}

			if (!logConfigured) {
				EventLogWriter.WriteToApplicationLog(
						ApplicationHelper.ProductName,
						"Logging not configured",
						false);
			}
			else {
				this.FlushLogAppenders();
			}
		}
	
		/// <summary>
		/// Applies the log configuration used for release mode by returning <c>true</c> or <c>false</c>.
		/// </summary>
		/// <returns>
		///   <c>true</c>, if release logging could be applied; otherwise <c>false</c>.
		/// </returns>
		protected virtual bool ApplyReleaseLogConfiguration() {
			return Log4netConfiguration.ApplyReleaseConfiguration();
		}

		/// <summary>
		/// Invokes the synchronously on the application thread.
		/// </summary>
		/// <param name="action">The action.</param>
		protected virtual void InvokeSynchronized(Action action) {
			// The default runs on the caller's thread.
			action.Invoke();
		}

		/// <summary>
		/// Begins to invoke the synchronously on the application thread.
		/// </summary>
		/// <param name="action">The action.</param>
		protected virtual void BeginInvokeSynchronized(Action action) {
			// The default runs on the thread pool; overrides may marshal to the application thread
			// instead.
			Task.Run(action);
		}
		#endregion Methods

		#region Host application handling

		/// <summary>
		/// Checks that the expected Uri Schemes are present in the current application domain
		/// </summary>
		[System.Security.SecurityCritical]
		private static void CheckPackUri() {
			if (!System.UriParser.IsKnownScheme(ApplicationHost.UriSchemePack)) {
				// It is sufficient to register only the parser for pack:// scheme.
				// For http: and file: scheme parsers are automatically registered by the framework.

				try {                    
                    // Quote from .NET documentation: IApplicationTrustManager 
					// Because this object assists with the implementation of the trust applicationinfoutil manager,
					// it should not be used in applications that run in the default domain.
					var permission = new SecurityPermission(SecurityPermissionFlag.Infrastructure);
					permission.Assert();

					UriParser.Register(
							new GenericUriParser(System.GenericUriParserOptions.GenericAuthority),
							ApplicationHost.UriSchemePack,
							-1);
				}
				finally {
					// Stop asserting the previously asserted permission
					CodeAccessPermission.RevertAssert();
				}
			}
		}
		#endregion Host application handling

		#region log4net handling

		/// <summary>
		/// Flushes the log appenders.
		/// </summary>
		private void FlushLogAppenders() {
			// Handles are created before the info message below, so text appenders write it
			// immediately; disposing them afterwards flushes buffering appenders.
			var appenderHandles = LogManager.GetAllRepositories()
					.SelectMany(delegate (ILoggerRepository r) {
						return r.GetAppenders();
					})
					.Select(delegate (IAppender a) {
						// Flush buffered time does not matter, because the configuration may be
						// already flushed (but not the complete environment).
						return AppenderFlushHandle.For(a);
					})
					.ToArray();

			this.Logger.Info("Logging environment successfully configured");
			foreach (var appenderHandle in appenderHandles) {
				appenderHandle.Dispose();
			}
		}

		private class AppenderFlushHandle
				: IDisposable {
			private readonly TextWriterAppender textAppender;
			private readonly BufferingAppenderSkeleton bufferingAppender;
			private readonly bool origImmediateFlush;

			private AppenderFlushHandle(IAppender appender) {
				this.textAppender = appender as TextWriterAppender;
				this.bufferingAppender = appender as BufferingAppenderSkeleton;

				// Only text appenders that do not flush immediately are switched to immediate
				// flushing.
				this.origImmediateFlush = this.textAppender != null && this.textAppender.ImmediateFlush;
				if (this.textAppender != null && !this.origImmediateFlush) {
					this.textAppender.ImmediateFlush = true;
				}
			}

			public void Dispose() {
				if (this.bufferingAppender != null) {
					this.bufferingAppender.Flush();
				}

				if (this.textAppender != null && !this.origImmediateFlush) {
					this.textAppender.ImmediateFlush = this.origImmediateFlush;
				}
			}

			internal static AppenderFlushHandle For(IAppender appender) {
				return new AppenderFlushHandle(appender);
			}
		}
		#endregion log4net handling

		#region IApplicationModule handling

		/// <summary>
		/// Registers all application modules found in the container.
		/// </summary>
		private void RegisterModules() {
			this.Logger.DebugFormatExt("Register application modules");

			var modules = this.RootScope.Resolve<IEnumerable<IApplicationModule>>();

			// Two passes over the same module list: every module's application components reach
			// the root registry before any module registers its own components or runs Initialize,
			// so one module's Initialize can resolve another module's application components.
			modules.ForEach(this.RegisterApplicationComponents);
			modules.ForEach(this.RegisterModuleComponents);
		}

		/// <summary>
		/// Registers the application components of this module.
		/// </summary>
		/// <param name="module">The module.</param>
		private void RegisterApplicationComponents(IApplicationModule module) {
			try {
				this.Logger.InfoFormatExt("Register application components for module '{0}'", module.GetType().FullName);

				var builder = ApplicationContainerBuilder.CreateBuilder();

				module.RegisterApplicationComponents(builder);

				builder.Update(this.RootScope.ComponentRegistry);
			}
			catch (Exception ex) {
				// A failing module is logged and skipped; the remaining modules are still
				// registered.
				this.Logger.Error(
						String.Format("Error during application component registration in module '{0}'", module.GetType().FullName),
						ex);
			}
		}

		/// <summary>
		/// Registers the module components of this module.
		/// </summary>
		/// <param name="module">The module.</param>
		private void RegisterModuleComponents(IApplicationModule module) {
			try {
				this.Logger.InfoFormatExt("Register module components for module '{0}'", module.GetType().FullName);

				// Module components go into a child scope, so they are resolvable from that scope
				// only and never from the root.
				var moduleScope = this.RootScope.BeginLifetimeScope();
				var builder = ApplicationContainerBuilder.CreateBuilder();

				module.RegisterModuleComponents(builder);

				builder.Update(moduleScope.ComponentRegistry);

				module.Initialize(moduleScope);
			}
			catch (Exception ex) {
				this.Logger.Error(
						String.Format("Error during module component registration in module '{0}'", module.GetType().FullName),
						ex);
			}
		}
		#endregion IApplicationModule handling

		#region Event handlers

		/// <summary>
		/// Handles the unhandled exceptin event of the current <see cref="AppDomain"/>.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.UnhandledExceptionEventArgs"/> instance containing the event data.</param>
		private void HandleCurrentDomainUnhandledException(object sender, UnhandledExceptionEventArgs e) {
			var ex = e.ExceptionObject as Exception;

			this.BeginInvokeSynchronized(() => {
				// Write unhandled excption details to the logger
#pragma warning disable 618
				this.Logger.LogErrorDetail("Unhandled exception", ex, true);
#pragma warning restore 618

				// ExceptionObject need not be an Exception; in that case ex is null and the raw
				// object is logged as well.
				if (e.ExceptionObject != null && ex == null) {
					this.Logger.Error(e.ExceptionObject);
				}
			});

			// Write unhandled exception details to the event log
			EventLogWriter.WriteToApplicationLogError(
						ApplicationHelper.ProductName,
						"Unhandled exception",
						false);

			// A null exception object leaves nothing to describe, so the current stack trace is
			// recorded instead.
			if (e.ExceptionObject == null) {
				EventLogWriter.WriteToApplicationLogError(
						ApplicationHelper.ProductName,
						Environment.StackTrace,
						false);
			}
			else {
				EventLogWriter.WriteToApplicationLogError(
						ApplicationHelper.ProductName,
						e.ExceptionObject.ToString(),
						false);
			}

			// Determine whether there is a listener that overrules the terminatiion handling
			var terminate = false;

			// The notification handler may override termination: when one is registered, its reply
			// decides whether to exit, and otherwise the runtime's IsTerminating flag decides.
			this.InvokeSynchronized(() => {
				// Determine whether there is a notification handler
				INotificationHandler notificationHandler;
				if (this.RootScope.TryResolve(out notificationHandler)) {
					var reply = notificationHandler.NotifyError(new NotificationInfo {
						MessageId = "ERROR_UnhandledException",
						Data = ex,
						IsUnhandledException = true,
						IsAppTerminating = e.IsTerminating
					});

					if (reply.ExitApplication) {
						terminate = true;
						this.Logger.Info("Shutting down");
					}
					else {
						this.Logger.Info("Keep running");
					}
				}
				else if (e.IsTerminating) {
					terminate = true;
					EventLogWriter.WriteToApplicationLog(ApplicationHelper.ProductName, "Application terminates", false);
					this.Logger.Info("Application terminates");
				}
			});

			// The fallback shutdown uses exit code -1 and runs only when stopping the application
			// throws; a normal stop is left to the application's own shutdown path.
			if (terminate) {
				try {
					IApplication app;
					if (this.RootScope.TryResolve(out app)) {
						app.Stop();
					}
				}
				catch (Exception stopException) {
					EventLogWriter.WriteToApplicationLogError(
							ApplicationHelper.ProductName,
							stopException.ToString(),
							false);

					this.CallbackApplicationShutdown(-1);
				}
			}
		}

		/// <summary>
		/// Handles the assembly load event of the current application domain.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="args">The <see cref="AssemblyLoadEventArgs"/> instance containing the event data.</param>
		private void HandleCurrentDomainAssemblyLoad(object sender, AssemblyLoadEventArgs args) {
			// Deferred so the assembly-load event returns without waiting for logging or
			// notification.
			this.BeginInvokeSynchronized(() => {
				var nameParts = args.LoadedAssembly.GetName();
				// Dynamic assemblies have no version worth reporting, so a marker is logged
				// instead.
				var version = args.LoadedAssembly.IsDynamic
						? "(dynamic)"
						: nameParts.Version.ToString();

				this.Logger.DebugFormatExt("Loaded assembly: {0} ({1})", nameParts.FullName, version);

				// No notification handler is resolved once the host is shut down or disposing.
				if (this.IsRunning) {
					INotificationHandler notificationHandler;
					if (this.RootScope.TryResolve(out notificationHandler)) {
						notificationHandler.NotifyAssemblyLoaded(args.LoadedAssembly);
					}
				}
			});
		}
		#endregion Event handlers

		#region Disposable support

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		public void Dispose() {
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources
		/// </summary>
		/// <param name="disposing">
		/// True, when also managed resources including the container are to be disposed.
		/// </param>
		protected virtual void Dispose(Boolean disposing) {
			this.Logger.DebugFormatExt("Dispose({0})", disposing);

			// SingleInstance cleanup runs only on an explicit Dispose, once; the isDisposing flag
			// guards against re-entry during cleanup.
			if (disposing && !this.isDisposed && !this.isDisposing) {
				this.isDisposing = true;

				try {
					SingleInstance.Cleanup();
				}
				catch (Exception ex) {
					this.Logger.Error("Error during SingleInstance cleanup", ex);
				}

				this.isDisposing = false;
			}

			// Set on every path, including the finalizer, so the host counts as shut down
			// afterwards; the container itself is disposed in CallbackApplicationShutdown, not
			// here.
			this.isShutdown = true;
			this.isDisposed = true;
		}
		#endregion Disposable support

	}
}
