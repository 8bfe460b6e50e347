/*
 * Shows the entries printed by the remote "cis-mon key-subscribers" command as a list, refreshed
 * through Tick every three seconds even while the control is hidden. Each poll splits the output
 * into lines of space-separated fields (address, MAC, status). It matches rows by MAC, ignoring
 * case, so existing items are updated in place, new ones are added and rows no longer reported are
 * removed. The control sets itself visible once the collection holds a row, and ResetGui hides it
 * on VirtuoSis hardware when the version info changes. Ctrl+C copies the selected rows as
 * tab-separated text.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Each setter goes through Set, so a poll that rewrites a value on an existing row updates the
    /// bound list cell without replacing the row.
    /// </summary>
    public class KeySubscriberItem : MyToolkit.Model.ObservableObject
    {
        private string status;
        private string mac;
        private string address;
        /// <summary>
        /// Holds "Green" when the status is "online" (any case) and "Red" for every other status.
        /// </summary>
        private string color;

        public string Status { get => status; set => Set(ref status, value); }
        public string Mac { get => mac; set => Set(ref mac, value); }
        public string Address { get => address; set => Set(ref address, value); }
        public String Color { get => color; set => Set(ref color, value); }
    }

    public partial class KeySubscriber : SshUserControl
    {
        /// <summary>
        /// Rows are kept for the control's lifetime and reused across polls, so selection survives
        /// a refresh while the MAC stays reported.
        /// </summary>
        private ObservableCollection<KeySubscriberItem> _KeySubscriberCollection = new ObservableCollection<KeySubscriberItem>();
        public ObservableCollection<KeySubscriberItem> KeySubscriberCollection { get => _KeySubscriberCollection; }

        public KeySubscriber()
        {
            InitializeComponent();
            // Polling continues while hidden so that the first reported row can make the control
            // visible.
            tickWhenNotVisible = true;
            tickInterval = TimeSpan.FromMilliseconds(3000);
            visibleOnPlatform = new List<Linux.LinuxPlatform>() { Linux.LinuxPlatform.VirtuoSis};
            Version.VersionInfo.PropertyChanged += VersionInfo_PropertyChanged;
        }

        private void VersionInfo_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName.Equals("VirtuoSisPlatform"))
            {
                ResetGui();
            }
        }

        public override void ResetGui()
        {
            if(SshConnection.Instance.Platform == Linux.LinuxPlatform.VirtuoSis && Version.VersionInfo.IsHardwarePlatform)
            {
                Visibility = Visibility.Hidden;
            }
        }
        public override void Tick()
        {
            UpdateKeySubscribers();
        }

        private async void UpdateKeySubscribers()
        {
            string result = await SshConnection.Instance.RunCommandAsync("cis-mon key-subscribers");

            List<KeySubscriberItem> cachedItems = new List<KeySubscriberItem>();

            foreach (string line in Regex.Split(result, "\n"))
            {
                string[] item = Regex.Split(line, " ");

                if (item.Length > 2)
                {
                    // The match ignores case and new rows store the MAC upper-cased, so "aa:bb"
                    // and "AA:BB" end up on the same row.
                    KeySubscriberItem keySub = _KeySubscriberCollection.FirstOrDefault(i => i.Mac.Equals(item[1], StringComparison.OrdinalIgnoreCase));

                    if (keySub == null)
                    {
                        keySub = new KeySubscriberItem();
                        keySub.Mac = item[1].ToUpper();
                        // Changes to the bound collection are marshalled to the UI thread because
                        // the code after the await may not be running there.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            KeySubscriberCollection.Add(keySub);
                        }));
                    }

                    keySub.Status = item[2];
                    keySub.Address = item[0];

                    if (keySub.Status.Equals("online", StringComparison.OrdinalIgnoreCase))
                    {
                        keySub.Color = "Green";
                    }
                    else
                    {
                        keySub.Color = "Red";
                    }
                    // Records every row seen in this poll; the removal loop below drops rows
                    // missing from this list.
                    cachedItems.Add(keySub);
                }
            }

            if (_KeySubscriberCollection.Count > 0)
            {
                Visibility = Visibility.Visible;
            }

            // Enumerable.Reverse buffers the collection first, so removing items inside the loop
            // does not break the enumeration.
            foreach (KeySubscriberItem item in _KeySubscriberCollection.Reverse())
            {
                if (cachedItems.Contains(item) == false)
                {
                    Dispatcher.Invoke(() => KeySubscriberCollection.Remove(item));
                }
            }
        }

        private void listBoxKeySubscriber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.C && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                string result = string.Empty;

                foreach (KeySubscriberItem selectedItem in listBoxKeySubscriber.SelectedItems)
                {
                    // Produces one line per selected row: address, MAC and status separated by
                    // tabs, ending in CRLF.
                    result += $"{selectedItem.Address}\t{selectedItem.Mac}\t{selectedItem.Status}\r\n";
                }
                if (!string.IsNullOrEmpty(result))
                {
                    Clipboard.SetText(result);
                }
            }
        }
    }
}
