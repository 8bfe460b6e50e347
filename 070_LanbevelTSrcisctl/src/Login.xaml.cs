/*
 * Drives a login panel where the user enters a host and password, picks a saved session or finds
 * hosts by an IPv6 multicast scan. Choosing a saved session or double-clicking a scan result
 * writes the host and credentials into the shared Settings.Data. It then raises a Click on
 * ButtonConnectCancel, so connecting always goes through that one button. Scanning disables the
 * whole control until it ends and shows progress text as a placeholder row in the result list.
 * StopScan cancels whichever scan was started last.
 */
namespace Lanbevel.TS.rcis_ctl
{
    using Lanbevel.Support.Logging;
    using Lanbevel.Support.NetworkUtils;
    using MahApps.Metro.Controls;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Documents;
    using System.Windows.Input;
    using System.Windows.Navigation;

    /// <summary>
    /// Interaction logic for Login.xaml
    /// </summary>
    public partial class Login : UserControl
    {
        /// <summary>
        /// Created up front so StopScan works even before any scan has run; each scan replaces it
        /// with a fresh source.
        /// </summary>
        private CancellationTokenSource scanCancelationTokenSource = new CancellationTokenSource();

        public Login()
        {
            InitializeComponent();
            // Puts the cursor in the host box as soon as the panel is built.
            textBoxHost.Focus();
        }

        /// <summary>
        /// Swaps the input fields for a progress ring and turns the connect button into a cancel
        /// button; ShowConnectionInfosAndConnectButton reverses each of these changes.
        /// </summary>
        public void ShowProgressAndCancelButton()
        {
            this.connectionInfos.Visibility = Visibility.Collapsed;
            this.progressRing.Visibility = Visibility.Visible;
            this.buttonSavedSessions.Visibility = Visibility.Hidden;
            this.buttonScan.Visibility = Visibility.Hidden;
            this.ButtonConnectCancel.Content = "cancel";
        }

        public void ShowConnectionInfosAndConnectButton()
        {
            this.connectionInfos.Visibility = Visibility.Visible;
            this.progressRing.Visibility = Visibility.Collapsed;
            this.buttonSavedSessions.Visibility = Visibility.Visible;
            this.buttonScan.Visibility = Visibility.Visible;
            this.ButtonConnectCancel.Content = "connect";
        }

        /// <summary>
        /// Selecting all text on focus lets typing replace the old value instead of appending to
        /// it.
        /// </summary>
        private void textBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as TextBox).SelectAll();
        }

        private void passwordBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            (sender as PasswordBox).SelectAll();
        }

        private void ButtonSavedSessions_Click(object sender, RoutedEventArgs e)
        {
            this.popupSavedSessions.IsOpen = true;
        }

        private void listBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (sender as ListBox).SelectedItem = null;
        }

        private void AddCurrent_Click(object sender, RequestNavigateEventArgs e)
        {
            // Prefills the new entry from the current host, the stored username and the password
            // typed so far.
            var session = new SavedSession(Settings.Data.Host, Settings.Data.UsernameCrypt, this.passwordBox.Password);
            this.ShowEditDialog(session, true);
        }

        private void AddNew_Click(object sender, RequestNavigateEventArgs e)
        {
            var session = new SavedSession(string.Empty, string.Empty, string.Empty);
            this.ShowEditDialog(session, true);
        }

        private void Grid_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a double click connects; a single click on a saved-session row does nothing
            // here.
            if (e.ClickCount == 2)
                this.SimulateConnect((sender as Grid).DataContext as SavedSession);
        }

        private void GridScan_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Rows without a device or without a link-local address are ignored.
            var device = (sender as Grid).DataContext as IPv6Device;
            if (device != null && !string.IsNullOrEmpty(device.IPv6LinkLocal))
            {
                // A double click fills in the host and connects at once, while a single click only
                // fills in the host.
                if (e.ClickCount == 2)
                {
                    Settings.Data.Host = device.IPv6LinkLocal;
                    this.popupScan.IsOpen = false;
                    this.ButtonConnectCancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                }
                else if (e.ClickCount == 1)
                {
                    Settings.Data.Host = device.IPv6LinkLocal;
                }
            }
        }

        private void ShowEditDialog(SavedSession session, bool AddInsteadEdit = false)
        {
            // Keeps the saved-sessions popup open while focus moves to the modal dialog, and
            // restores normal closing once ShowDialog returns.
            this.popupSavedSessions.StaysOpen = true;
            var window = new SavedSessionEditWindow(session, AddInsteadEdit);
            window.Owner = Application.Current.MainWindow;
            window.ShowDialog();
            this.popupSavedSessions.StaysOpen = false;
        }

        private void SimulateConnect(SavedSession session)
        {
            Settings.Data.Host = session.Host;
            Settings.Data.UsernameCrypt = session.UsernameCrypt;
            // The stored password text is put into the password box as it is, so the connect path
            // reads it like a typed password.
            this.passwordBox.Password = session.PasswordCrypt;
            this.popupSavedSessions.IsOpen = false;
            // Simulating the button click makes connecting follow the same path as a manual press.
            this.ButtonConnectCancel.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        private void Connect_Click(object sender, RequestNavigateEventArgs e)
        {
            var session = (sender as Hyperlink).DataContext as SavedSession;
            this.SimulateConnect(session);
        }

        private void Edit_Click(object sender, RequestNavigateEventArgs e)
        {
            var session = (sender as Hyperlink).DataContext as SavedSession;
            this.ShowEditDialog(session);
        }

        /// <summary>
        /// Finds the network interfaces on a worker thread, then scans them by multicast for up to
        /// three passes. It stops early as soon as a pass finds any device with a positive
        /// VirtuoSisPort, or when the token is cancelled. For example, if the first two passes find
        /// nothing and the third finds two hosts, the method returns those two after retries
        /// reaches 3.
        /// </summary>
        private async Task<List<IPv6Device>> ScanForVirtuoSisViaMulticastAsync(CancellationToken token)
        {
            List<IPv6Device> deviceList = new List<IPv6Device>();
            this.ShowDummyMessageInScanResultList("Scanning...", "Discovering IPv6 interfaces...");
            var devices = await Task.Run(() => SharpPcapUtils.DiscoverDevicesIPv6());
            int retries = 0;
            while (deviceList.Count == 0 && retries < 3 && !token.IsCancellationRequested)
            {
                List<IPv6Device> scanResults = new List<IPv6Device>();
                foreach (var device in devices)
                {
                    // An empty Ipv6ScanInterface setting means every interface is scanned;
                    // otherwise only the interface whose friendly name matches is scanned.
                    if (string.IsNullOrEmpty(Settings.Data.Ipv6ScanInterface) || device.Interface.FriendlyName.Equals(Settings.Data.Ipv6ScanInterface))
                    {
                        Log.Debug(this, string.Format("Scanning device: {0}", device));
                        Log.Debug(this, string.Format("Used Address: {0}", device.Interface.Addresses.FirstOrDefault(a => a.Addr.ipAddress != null && a.Addr.ipAddress.IsIPv6LinkLocal)));
                        try
                        {
                            this.ShowDummyMessageInScanResultList("Scanning...", string.Format("Scanning interface '{0}'", device.Interface.FriendlyName));
                            scanResults.AddRange(await IPv6Device.ScanViaMulticastAsync(device, token, Settings.Data.Ipv6ScanTimeout, logResults: false, logInputDevice: false, sendGetAdditionalInformation: true));
                        }
                        catch (Exception exc)
                        {
                            // A failure on one interface is logged and the loop moves on to the
                            // next interface.
                            Log.Exception(this, exc);
                        }
                    }
                }
                // Only devices reporting a VirtuoSis port count as found; others from this pass
                // are dropped.
                deviceList.AddRange(scanResults.Where(item => item.VirtuoSisPort > 0).ToList());
                retries++;
            }
            return deviceList;
        }

        private void ShowDummyMessageInScanResultList(string title, string text)
        {
            // ItemsSource must be cleared before Items can be changed directly, which is how this
            // placeholder row is inserted.
            this.listBoxScanResult.ItemsSource = null;
            this.listBoxScanResult.Items.Clear();
            // Uses an IPv6Device as a placeholder row, showing the title in Mac and the text in
            // Vendor.
            this.listBoxScanResult.Items.Add(new IPv6Device() { Mac = title, Vendor = text });
            this.popupScan.IsOpen = true;
        }

        private async void ButtonScan_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Disables the whole control during the scan; the finally block turns it back on
                // even if the scan throws.
                this.IsEnabled = false;
                this.scanCancelationTokenSource = new CancellationTokenSource();
                var devicesFound = await ScanForVirtuoSisViaMulticastAsync(this.scanCancelationTokenSource.Token);
                if (devicesFound.Count == 0)
                {
                    this.ShowDummyMessageInScanResultList("No VirtuoSIS found!", string.Join(Environment.NewLine, new string[]{
                            "Scan requires:",
                            " - WinPcap",
                            " - IPv6",
                            " - VirtuoSIS 7.0 or higher",
                            " - Webmonitor enabled" }));
                }
                else
                {
                    if (devicesFound.Count == 1)
                    {
                        // OK, only one found => use it...
                        this.popupScan.IsOpen = false;
                        // With exactly one hit the host box is filled in directly and the popup is
                        // closed.
                        this.textBoxHost.Text = devicesFound[0].IPv6LinkLocal;
                    }
                    else
                    {
                        // Items must be empty before ItemsSource is set, so the placeholder row is
                        // removed first.
                        this.listBoxScanResult.Items.Clear();
                        this.listBoxScanResult.ItemsSource = devicesFound;
                        // Let user select one
                        this.popupScan.IsOpen = true;
                    }
                }
            }
            finally
            {
                this.IsEnabled = true;
        }
        }

        public void StopScan()
        {
            // Cancellation is seen between scan passes and by the token passed to each interface
            // scan.
            this.scanCancelationTokenSource.Cancel();
        }
    }
}
