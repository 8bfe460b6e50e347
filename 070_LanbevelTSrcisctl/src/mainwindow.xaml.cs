/*
 * Runs the SSH connection lifecycle behind the main window. It reads and binds settings, watches
 * the settings file and re-reads it after a debounce, and parses command-line options that can
 * auto-connect. Connect goes through a PuttyWindow first when a host is an uninitialized
 * VirtuoSis, and on success reveals platform tabs and rebuilds the log tabs. A 500 ms timer,
 * enabled only after a successful connection, starts a reconnect when the link drops. Other
 * controls hear about connections through ConnectionChanged, always raised on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using System.Xaml;
using Lanbevel.Support.Logging;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl.Controls;
using Lanbevel.TS.rcis_ctl.Linux;
using Lanbevel.TS.rcis_ctl.VirtuoSis;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Mono.Options;
using Newtonsoft.Json;
using WPFFolderBrowser;

namespace Lanbevel.TS.rcis_ctl
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : MetroWindowEx
	{
		/// <summary>
		/// Rebuilt each time the log tabs are rebuilt on a Symphony host, and the previous instance
		/// is disposed first.
		/// </summary>
		private SymphonyTools symphonyTools;
		public delegate void ConnectionChangedEventHandler();
		public event ConnectionChangedEventHandler ConnectionChanged;

		/// <summary>
		/// Enabled only at the end of InitGuiOnConnectAsync. It is disabled at the start of
		/// Connect, on cancel and on closing, so it never overlaps a connect attempt.
		/// </summary>
		DispatcherTimer reconnectTimer = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(500) };
		FileSystemWatcher settingFileWatcher = new FileSystemWatcher();
		/// <summary>
		/// With AutoReset false it fires once per Start. Its Elapsed runs on a thread-pool thread,
		/// which is why the handler goes through Dispatcher.Invoke to reach controls.
		/// </summary>
		System.Timers.Timer settingFileWatcherDebounceTimer = new System.Timers.Timer() { Interval = 500, AutoReset = false };
		/// <summary>
		/// Empty means no help PDF was found, and that disables the Help command.
		/// </summary>
		string OnlineHelpFileName = string.Empty;

		/// <summary>
		/// These lists hold the tailers and tabs made by AddCustomLog, so the next ShowCustomLogs
		/// can remove them.
		/// </summary>
		List<LogTailer> currentCustomLogs = new List<LogTailer>();
		List<TabItem> currentCustomLogTabs = new List<TabItem>();
		/// <summary>
		/// These are path substrings. Any log whose path contains one is read whole
		/// (CatInsteadTail) instead of tailed.
		/// </summary>
		List<string> staticLogFiles = new List<string>(new string[]{
			  "G722ClientStatus"
		});


		public MainWindow()
		{
			InitializeComponent();
			// Must run before UpdateSettingsBinding and WatchSettingFile, which read Settings.Data
			// and Settings.SettingsPath.
			Settings.Read();
			tools.ResetGui();

			UpdateSettingsBinding();
			settingWindow.UpdateStyle();
			WatchSettingFile();
			EnableOnlineHelp();

			easterEggVersion.Text = string.Format("Version {0}", App.GetInformationalVersion());

			reconnectTimer.Tick += reconnectTimer_Tick;

			// One button serves both connect and cancel, and ButtonConnectCancel_Click tells them
			// apart by its content.
			loginWindow.ButtonConnectCancel.Click += ButtonConnectCancel_Click;
		}

		void EnableOnlineHelp()
		{
			// Look for a pdf file in application directory
			DirectoryInfo di = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
			// When several PDFs exist, the first one GetFiles returns is used.
			FileInfo[] pdfFiles = di.GetFiles("*.pdf");
			if (pdfFiles.Length > 0) OnlineHelpFileName = pdfFiles.First().FullName;

			CommandBinding acbHelp = new CommandBinding(ApplicationCommands.Help);
			// With no PDF, CanExecute is false and Help stays disabled.
			acbHelp.CanExecute += (o, e) => e.CanExecute = !string.IsNullOrEmpty(OnlineHelpFileName);
			acbHelp.Executed += (o, e) =>
			  {
				  // Open help pdf file
				  try
				  {
					  using (Process Proc = new Process())
					  {
						  string strExecPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
						  Proc.StartInfo.FileName = Path.Combine(strExecPath, OnlineHelpFileName);
						  Proc.Start();
					  }
				  }
				  catch { }
			  };
			this.CommandBindings.Add(acbHelp);
		}


		/// <summary>
		/// Views are rebound after every settings read, so they follow whatever object
		/// Settings.Data now holds.
		/// </summary>
		void UpdateSettingsBinding()
		{
			settingWindow.DataContext = Settings.Data;
			loginWindow.DataContext = Settings.Data;
			// The password box is not data-bound, so its value is copied in by hand.
			loginWindow.passwordBox.Password = Settings.Data.PasswordCrypt;
			loginWindow.listBoxSavedSessions.ItemsSource = Settings.Data.SavedSessions;
			monitor.UpdateInterval();
		}

		void WatchSettingFile()
		{
			settingFileWatcher.Path = Settings.SettingsPath;
			/* Watch for changes in LastAccess and LastWrite times, and 
			   the renaming of files or directories. */
			settingFileWatcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.LastWrite | NotifyFilters.LastAccess;
			// The filter limits events to the settings file itself.
			settingFileWatcher.Filter = Settings.SettingsFile;
			/* Add event handlers. */
			settingFileWatcher.Changed += (object o, FileSystemEventArgs e) =>
			{
				/* This handler can be called multiple times, causing the settings file to re-read multiple times in quick succession.
				   So for debouncing, the following code actaully reads the setting file after 0.5s passed after the last call of this event. */
				if (!settingFileWatcherDebounceTimer.Enabled)
				{
					// Each Changed event restarts the 500 ms wait. For example, events at 0, 200
					// and 400 ms lead to a single re-read near 900 ms.
					settingFileWatcherDebounceTimer.Start();
				}
				else
				{
					settingFileWatcherDebounceTimer.Stop();
					settingFileWatcherDebounceTimer.Start();
				}
			};
			settingFileWatcherDebounceTimer.Elapsed += (object o, ElapsedEventArgs e) =>
			{
				// Host, username, password and the remember flag are saved before the re-read and
				// put back after it, so an outside edit cannot replace the login in progress. The
				// password is read through the dispatcher because this runs off the UI thread.
				settingFileWatcherDebounceTimer.Stop();

				// Backup mandatory settings
				var host = Settings.Data.Host;
				var username = Settings.Data.UsernameCrypt;
				var lastPassword = Dispatcher.Invoke(() => loginWindow.passwordBox.Password);
				var isChecked = Settings.Data.RememberCredentials;

				Settings.Read(false);
				// Rebinding touches controls, so it has to run on the UI thread.
				Dispatcher.Invoke(() => UpdateSettingsBinding());

				// Restore mandatory settings
				Settings.Data.Host = host;
				Settings.Data.UsernameCrypt = username;
				this.Dispatcher.Invoke(() => loginWindow.passwordBox.Password = lastPassword);
				Settings.Data.RememberCredentials = isChecked;
			};

			// Begin watching.
			settingFileWatcher.EnableRaisingEvents = true;
		}


		protected override void OnSourceInitialized(EventArgs e)
		{
			base.OnSourceInitialized(e);
			// The saved placement is applied once the window handle exists, before the window is
			// first shown.
			WindowPlacement.SetPlacement(this, Settings.Data.MainWindowPlacement);
		}


		private void MetroWindow_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// The timer is switched off before disconnecting so a tick cannot start a reconnect
			// while the window closes. The settings are written before the watcher is disposed.
			loginWindow.StopScan();

			WriteSettings();
			settingFileWatcher.Dispose();

			reconnectTimer.IsEnabled = false;
			SshConnection.Instance.Disconnect();
		}

		private void WriteSettings()
		{
			// The password box value is copied into Settings.Data, because the box is not bound to
			// it.
			Settings.Data.PasswordCrypt = loginWindow.passwordBox.Password;
			Settings.Data.MainWindowPlacement = WindowPlacement.GetPlacement(this);
			settingFileWatcher.EnableRaisingEvents = false;	// avoid recursive call by changing watched settings file
			Settings.Write();
			settingFileWatcher.EnableRaisingEvents = true;
		}

		private void MetroWindow_ContentRendered(object sender, EventArgs e)
		{
			// This runs after the first render, so argument parsing and any auto-connect take
			// place with the window visible.
			loginWindow.ShowConnectionInfosAndConnectButton();
			CheckCommandLineArguments();
			connectionFlyout.IsOpen = true;
		}
		private async void CheckCommandLineArguments()
		{
			/* For additional command line arguments see: https://github.com/xamarin/XamarinComponents/tree/master/XPlat/Mono.Options */

			// Parse command line arguments
			var optionSet = new OptionSet()
			{
				{ "u|user=", "username",
				  v => Settings.Data.UsernameCrypt = v },
      { "p|pass=", "password",
          v => loginWindow.passwordBox.Password = v },
      { "allow-dist-upgrade", "allow distribution upgrade",
          v => UpdateManager.AllowDistUpgrade = v != null },
			};

			List<string> extra = null;
			try
			{
				// Option callbacks run during Parse, and the arguments left over are returned.
				// GetCommandLineArgs puts the executable at index 0, so extra[1] is the first
				// positional argument.
				extra = optionSet.Parse(Environment.GetCommandLineArgs());
			}
			catch (OptionException ex)
			{
				// After a parse error, extra stays null and no auto-connect takes place.
				await MetroDialogHelper.ShowDialogToShowMessageAsync(ex.StackTrace, ex.Message, this);
			}

			// Select saved session from command line
			if (extra != null && extra.Count > 1)    /* index 0 is the command itself */
			{
				// For example, "app.exe lab -u admin" sets the username first. A saved session
				// described "lab", in any case, then overrides host, username and password;
				// otherwise "lab" becomes the host.
				var session = Settings.Data.SavedSessions.FirstOrDefault(s => s.Description.Equals(extra[1], StringComparison.OrdinalIgnoreCase));
				if (session != null)
				{
					Settings.Data.Host = session.Host;
					Settings.Data.UsernameCrypt = session.UsernameCrypt;
					loginWindow.passwordBox.Password = session.PasswordCrypt;
				}
				else
				{
					Settings.Data.Host = extra[1];
				}

				// Auto-connect happens only when a positional argument was given.
				Connect(false);
			}
		}


		private void reconnectTimer_Tick(object sender, EventArgs e)
		{
			if (!SshConnection.Instance.isConnected)
			{
				// The timer is disabled before Connect so ticks cannot stack up; only a successful
				// connect enables it again.
				reconnectTimer.IsEnabled = false;
				connectionFlyout.IsOpen = true;
				Connect(true);
			}
		}

		private void ButtonChangeHost_Click(object sender, RoutedEventArgs e)
		{
			connectionFlyout.IsOpen = !connectionFlyout.IsOpen;
		}

		private void ButtonSettings_Click(object sender, RoutedEventArgs e)
		{
			// The settings and about flyouts never stay open together.
			if (aboutFlyout.IsOpen) aboutFlyout.IsOpen = false;
			settingsFlyout.IsOpen = !settingsFlyout.IsOpen;
		}

		private void ButtonAbout_Click(object sender, RoutedEventArgs e)
		{
			if (settingsFlyout.IsOpen) settingsFlyout.IsOpen = false;
			aboutFlyout.IsOpen = !aboutFlyout.IsOpen;
		}

		private async void Connect(bool reconnect)
		{
			reconnectTimer.IsEnabled = false;
			// Any open dialog is closed and the tabs are hidden while the attempt runs.
			await this.HideAllMetroDialogsAsync();
			if (!reconnect)
			{
				// On a reconnect the title still shows the previous session.
				UpdateWindowTitle();
			}
			allMyControls.Visibility = Visibility.Hidden;
			loginWindow.ShowProgressAndCancelButton();

			// Connect
			var host = Settings.Data.Host;
			var username = Settings.Data.UsernameCrypt;
			var password = loginWindow.passwordBox.Password;
			if (reconnect)
			{
				// The session's host is kept without its port, which a connection to another port than 22 needs again.
				host = SshConnection.Instance.Port == 22 ? SshConnection.Instance.Host : $"{SshConnection.Instance.Host}:{SshConnection.Instance.Port}";
				username = SshConnection.Instance.Username;
				password = SshConnection.Instance.Password;
				loginWindow.label.Text = String.Format("Connection lost. Reconnecting to {0}...", host);
			}
			else
			{
				loginWindow.label.Text = String.Format("Connecting to {0}...", host);
			}

			// The PuttyWindow detour happens only for the default VirtuoSis user on a host that
			// reports itself uninitialized.
			if (username.Equals(SshConnection.Instance.VirtuoSisDefaultUsername) && await NetworkUtils.IsVirtuoSisUninitializedAsync(host))
			{	// on stock VS: connect as unconfigured console user with `Putty`, let user choose network configuration manually
				try
				{
					var puttyWindow = new PuttyWindow
					{
						Username = username,
						Password = password,
						Host = host,
						Owner = System.Windows.Application.Current.MainWindow,
						Title = "VirtuoSIS inital configuration"
					};
					// ShowDialog blocks until the window is closed, and then the host is checked
					// again. If it is still uninitialized, the attempt ends as "Cancelled".
					puttyWindow.ShowDialog();
					this.Activate();

					// VS initial configuration done?
					if (await NetworkUtils.IsVirtuoSisUninitializedAsync(host) == true)
					{
						loginWindow.ShowConnectionInfosAndConnectButton();
						loginWindow.label.Text = "Cancelled";
						return;
					}
					else
						reconnect = true;	// we try to aquire file locks during login process, so we need to make sure that any closed Putty session is actually done
				}
				catch (Exception ex)
				{
					Log.Exception(this, ex);
				}
			}

			// The connection runs on a thread-pool thread to keep the UI responsive. The string it
			// returns is "Connected" on success and is shown as the status either way.
			string result = await Task.Run(() => SshConnection.Instance.Connect(host, username, password, Settings.Data.Timeout));
			loginWindow.label.Text = result;
			if (result.Equals("Connected"))
			{
				loginWindow.label.Text += string.Format(" - {0}@{1}", SshConnection.Instance.Username, SshConnection.Instance.Host);
				connectionFlyout.IsOpen = false;
				UpdateWindowTitle();
				await InitGuiOnConnectAsync();
			}
			else if (reconnect && loginWindow.progressRing.Visibility == Visibility.Visible)
			{
				// A failed reconnect is retried right away for as long as the progress ring stays
				// visible. Otherwise the connect button is shown again.
				Connect(reconnect);
			}
			else
			{
				loginWindow.ShowConnectionInfosAndConnectButton();
			}
		}

		public void UpdateWindowTitle()
		{
			if (SshConnection.Instance.isConnected)
			{
				// For example, admin on box1 with a saved session described "Lab" gives "Lab -
				// admin@box1 - " and then the app name. The session match on host and username is
				// exact and case-sensitive.
				this.Title = string.Format("{0}@{1} - {2}", SshConnection.Instance.Username, SshConnection.Instance.Host, App.GetName());

				var session = Settings.Data.SavedSessions.FirstOrDefault(s => s.Host.Equals(SshConnection.Instance.Host) && s.UsernameCrypt.Equals(SshConnection.Instance.Username));
				if(session != null)
				{
					this.Title = string.Format("{0} - {1}", session.Description, this.Title);
				}
			}
			else
			{
				this.Title = App.GetName();
			}
		}

		private async Task InitGuiOnConnectAsync()
		{
			// Set active tab
			tabMaster.Visibility = Visibility.Collapsed;
			// All optional tabs are collapsed and then re-shown for the new host. tabMaster is
			// selected on VirtuoSis and tabHost elsewhere; tabRoot needs both VirtuoSis and root,
			// while the Asterisk tab does not depend on the platform.
			tabRoot.Visibility = Visibility.Collapsed;
			tabAsterisk.Visibility = Visibility.Collapsed;
			allMyControls.SelectedItem = tabHost;
			if (SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis)
			{
				tabMaster.Visibility = Visibility.Visible;
				allMyControls.SelectedItem = tabMaster;
				if (SshConnection.Instance.Root) tabRoot.Visibility = Visibility.Visible;
			}
			if (SshConnection.Instance.AsteriskPresent)
			{
				tabAsterisk.Visibility = Visibility.Visible;
			}

			FireConnectionChanged(UpdateCustomLogs: true);

			// Show controls
			allMyControls.Visibility = Visibility.Visible;
			// The timer is enabled last, so polling starts only after the GUI has been fully
			// prepared.
			loginWindow.ShowConnectionInfosAndConnectButton();
			await this.HideAllMetroDialogsAsync();
			reconnectTimer.IsEnabled = true;
		}

		public void FireConnectionChanged(bool UpdateCustomLogs)
		{
			if (UpdateCustomLogs)
			{
				// Dispatcher.Invoke lets callers use this from any thread. Because ShowCustomLogs
				// is async void, Invoke returns at its first await, so ConnectionChanged can fire
				// before every log tab exists.
				Dispatcher.Invoke(() => ShowCustomLogs());
			}
			Dispatcher.Invoke(() =>
			{
				if (ConnectionChanged != null) ConnectionChanged();
			});
		}

		private async void ShowCustomLogs()
		{
			// Remove current cutom log tabs
			foreach (var tab in currentCustomLogTabs)
			{
				// The tabs and tailers from the previous connection are removed before new ones
				// are added.
				allMyControls.Items.Remove(tab);
			}
			foreach (var logTailer in currentCustomLogs)
			{
				logTailer.LogFile = string.Empty; // Because logTailer.Dispose() deletes the file
				logTailer.Dispose();
			}

			foreach (CsApp csApp in await CsApp.GetCsApps())
			{
				foreach (string logFile in csApp.LogFilePath)
				{
					// Each log path of each CsApp gets its own tab, with the app version as the
					// tooltip.
					AddCustomLog(csApp.Name, logFile, csApp.Version);
				}
			}

			// Add IP-Symphony specific log tabs
			if (SshConnection.Instance.Platform == LinuxPlatform.Symphony)
			{
				// On Symphony, a panel holding a fresh SymphonyTools sits beside the iss log. The
				// log path is /var/volatile/log/iss.log when that file exists, and
				// /var/log/iss.log otherwise.
				var extraStackPanel = new StackPanel() { MinWidth = 220 };
				if (symphonyTools != null)
				{
					symphonyTools.Dispose();
				}
				symphonyTools = new SymphonyTools();
				extraStackPanel.Children.Add(symphonyTools);
				if (await SshConnection.Instance.FileExistsAsync("/var/volatile/log/iss.log", false))
				{
					AddCustomLog("iss", "/var/volatile/log/iss.log", null, extraStackPanel);
				}
				else
				{
					AddCustomLog("iss", "/var/log/iss.log", null, extraStackPanel);
				}

			}
		}

		void AddCustomLog(string header, string path, object tooltip = null, StackPanel extraLeftPanel = null)
		{
			// Add log tabs
			TabItem tabItem = new TabItem();
			tabItem.Header = header;
			tabItem.ToolTip = tooltip;

			DockPanel dockPanel = new DockPanel();

			LogTailer logTailer = new LogTailer();
			// For example, any path containing "G722ClientStatus" is read with cat.
			if (staticLogFiles.Exists(s => path.Contains(s)))
			{
				logTailer.CatInsteadTail = true;
			}
			// The tailer is made visible for the platform that is current when the tab is created.
			logTailer.visibleOnPlatform = new List<LinuxPlatform>() { SshConnection.Instance.Platform };
			logTailer.LogFile = path;

			if (extraLeftPanel != null)
			{
				// The extra panel docks to the left. The LogTailer, added last, fills the
				// remaining space.
				DockPanel.SetDock(extraLeftPanel, Dock.Left);
				dockPanel.Children.Add(extraLeftPanel);
			}

			dockPanel.Children.Add(logTailer);
			tabItem.Content = dockPanel;

			allMyControls.Items.Add(tabItem);
			this.currentCustomLogs.Add(logTailer);
			this.currentCustomLogTabs.Add(tabItem);
		}

		private void ButtonConnectCancel_Click(object sender, RoutedEventArgs e)
		{
			// Only the contents "connect" and "cancel" lead to any action.
			var command = (sender as Button).Content as string;

			if (command.Equals("connect"))
			{
				// Settings are written first, so the host and credentials being used are saved.
				WriteSettings();
				Connect(false);
			}
			else if (command.Equals("cancel"))
			{
				try
				{
					// The timer is stopped before disconnecting so it cannot reconnect. Errors are
					// logged, and the login controls are restored either way.
					reconnectTimer.IsEnabled = false;
					SshConnection.Instance.Disconnect();
					UpdateWindowTitle();
				}
				catch (Exception ex)
				{
					Log.Exception(this, ex);
				}
				loginWindow.ShowConnectionInfosAndConnectButton();
			}
		}
	}
}
