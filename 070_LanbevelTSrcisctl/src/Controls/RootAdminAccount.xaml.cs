/*
 * Lets a root SSH session create or delete the fixed admin account on a VirtuoSis host. Every 3
 * seconds, when connected as root, it checks whether the account exists and enables exactly one of
 * the add and delete buttons. Both button handlers disable the whole control while they run, then
 * call Tick to refresh the buttons before enabling it again.
 */
using Lanbevel.TS.rcis_ctl.Debian;
using Lanbevel.TS.rcis_ctl.Linux;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Lógica de interacción para RootAdminAccount.xaml
    /// </summary>
    public partial class RootAdminAccount : SshUserControl
    {
        public const string AdminAccountUsername = "admin";

        public RootAdminAccount()
        {
            InitializeComponent();

            tickInterval = TimeSpan.FromMilliseconds(3000);

            visibleOnPlatform = new List<LinuxPlatform> { LinuxPlatform.VirtuoSis };
        }

        public override void ResetGui()
        {
            // Collapsed when the session's username is exactly admin, using case-sensitive
            // comparison; otherwise visible.
            if (SshConnection.Instance.Username.Equals(AdminAccountUsername))
                this.Visibility = Visibility.Collapsed;
            else
                this.Visibility = Visibility.Visible;
        }

        public async override void Tick()
        {
            if (SshConnection.Instance.Root)
            {
                // Without root, the buttons are left in whatever state they already had.
                var userExists = await User.UserExistsAsync(AdminAccountUsername);
                buttonAdd.IsEnabled = !userExists;
                buttonDel.IsEnabled = userExists;
            }
        }

        private async void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;

            // Existence is checked again because the button state can be up to one tick old.
            // Cancelling the password prompt creates nothing and shows no message.
            if (!await User.UserExistsAsync(AdminAccountUsername))
            {
                WindowPasswordPrompt window = new WindowPasswordPrompt();
                window.Owner = Application.Current.MainWindow;

                if (window.ShowDialog() == true)
                {
                    await User.UserAddAsync(AdminAccountUsername, window.Password);
                    await MetroDialogHelper.ShowDialogToShowMessageAsync(string.Format("User \"{0}\" created successfully", AdminAccountUsername), "Success");
                }
            }
            else
            {
                await MetroDialogHelper.ShowDialogToShowMessageAsync(string.Format("User \"{0}\" already exists", AdminAccountUsername), "Error");
            }

            // Tick is async void and is not awaited, so the control is enabled again before the
            // button refresh completes.
            Tick();
            this.IsEnabled = true;
        }

        private async void ButtonDel_Click(object sender, RoutedEventArgs e)
        {
            this.IsEnabled = false;

            // Only an explicit yes deletes the account; any other answer just refreshes the
            // buttons.
            if (await MetroDialogHelper.ShowDialogToAskUserYesNoAsync(string.Format("Do you really want to delete user \"{0}\" including her/his home directory?", AdminAccountUsername), "Are you sure?") == true)
            {
                await User.UserDelAsync(AdminAccountUsername);
            }

            Tick();
            this.IsEnabled = true;
        }
    }
}
