/*
 * Shows the VirtuoSis system-reset and configure buttons, each only when the remote package
 * reports that capability, and runs the chosen action. ResetGui hides the group and both buttons
 * first, then reveals each button after asking the package info, and it runs again whenever
 * VirtuoSisPlatform or VirtuoSisVersion changes on Version.VersionInfo. A reset takes a picked
 * "vsu" file into a SystemResetDialog, and the main window cannot close until that dialog asks to
 * close. Configure opens a modal PuttyWindow that uses the current SSH session's host, port and
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading.Tasks;
using Lanbevel.Support.Logging;
using Lanbevel.Support.NetworkUtils;
using Lanbevel.TS.rcis_ctl.Controls;
using Lanbevel.TS.rcis_ctl.VirtuoSis;
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Lanbevel.TS.rcis_ctl.Controls
{
	/// <summary>
	/// Interaction logic for SystemReset.xaml
	/// </summary>
	public partial class SystemReset : SshUserControl
	{

		public SystemReset()
		{
			InitializeComponent();

			visibleOnPlatform = new List<LinuxPlatform>() { LinuxPlatform.VirtuoSis };

			// Keeps the buttons in step with version data that arrives or changes after the
			// control is built.
			Version.VersionInfo.PropertyChanged += VersionInfo_PropertyChanged;
		}

		private void VersionInfo_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName.Equals("VirtuoSisPlatform") || e.PropertyName.Equals("VirtuoSisVersion"))
			{
				ResetGui();
			}
		}


		/// <summary>
		/// As async void, the method returns to its caller at the first await, so the buttons can
		/// change after the caller has moved on.
		/// </summary>
		public override async void ResetGui()
		{
			// Everything is hidden first, so a host that is not VirtuoSis, or that lacks both
			// capabilities, ends with the group collapsed.
			groupBox.Visibility = Visibility.Collapsed;
			buttonSystemReset.Visibility = Visibility.Collapsed;
			buttonConfigure.Visibility = Visibility.Collapsed;
			
			if (SshConnection.Instance.Platform == LinuxPlatform.VirtuoSis)
			{
				// The package info is fetched once and given to both capability checks.
				var sisPackage = await VirtuoSis.Version.GetLanbevelSisPackageInfoAsync();

				// Reset also needs a hardware platform. The group box is shown whenever at least
				// one button is.
				if (await VirtuoSis.Version.IsVirtuoSisSystemResetCapableAsync(sisPackage) && Version.VersionInfo.IsHardwarePlatform)
				{
					buttonSystemReset.Visibility = Visibility.Visible;
					groupBox.Visibility = Visibility.Visible;
				}

				if (await VirtuoSis.Version.IsVirtuoSisConfigureCapableAsync(sisPackage))
				{
					buttonConfigure.Visibility = Visibility.Visible;
					groupBox.Visibility = Visibility.Visible;
				}
			}
		}


		private async void ButtonSystemReset_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// The group stays disabled while the file picker and dialog start, so a second
				// click cannot begin another reset. The finally block re-enables it even if an
				// exception escapes.
				SetIsEnabled(groupBox, false);

				var file = AskForOpenFileName("vsu");
				// A null or empty name means the picker was cancelled, and nothing runs.
				if (!string.IsNullOrEmpty(file))
				{
					await DoSystemResetAsync(file);
				}
			}
			finally
			{
				SetIsEnabled(groupBox, true);
			}
		}

		private async Task DoSystemResetAsync(string vsuFileName)
		{
			var dialog = new SystemResetDialog(vsuFileName);

			var window = MetroWindowEx.GetMainWindow();
			// This is set before the dialog is shown and cleared only by CloseRequested, after the
			// dialog has been hidden.
			window.PreventClosing = true;

			// The handler is attached before showing, so a close request raised early is still
			// handled.
			dialog.CloseRequested += async (o, e) =>
			{
				await DialogManager.HideMetroDialogAsync(window, dialog);
				window.PreventClosing = false;
			};

			await DialogManager.ShowMetroDialogAsync(window, dialog);
		}

		private void ButtonConfigure_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				// Cmd ends with exit, so the remote shell closes when configure finishes.
				// ShowDialog blocks until the window closes, and then the main window is brought
				// back to the front.
				var puttyWindow = new PuttyWindow
				{
					Username = SshConnection.Instance.Username,
					Password = SshConnection.Instance.Password,
					Host = SshConnection.Instance.Host,
					Port = SshConnection.Instance.Port,
					Cmd = " cis-ctl configure ; exit",

					Owner = System.Windows.Application.Current.MainWindow,
					Title = "VirtuoSIS configuration"
				};
				puttyWindow.ShowDialog();
				MetroWindowEx.GetMainWindow().Activate();
			}
			catch (Exception ex)
			{
				// Failures in creating or showing the window are logged and not rethrown.
				Log.Exception(this, ex);
			}
		}
	}
}
