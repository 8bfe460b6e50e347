/*
 * Runs an interactive Asterisk remote console over an SSH shell stream inside this WPF control.
 * Tick polls the stream: when no stream exists it calls StartAsterisk, and otherwise it strips
 * terminal characters and prompt echoes from new output, appends the result to the text box and
 * restarts the console when the output shows the session ended. StartAsterisk checks that asterisk
 * is running, finds the binary through the sudo helper, builds the prompt string from the host
 * name and launches the console with an end marker echoed after it. The blockTickDuringConnecting
 * flag is shared by both methods so that polling never overlaps a start in progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Lanbevel.Support.Logging;
using Renci.SshNet;

namespace Lanbevel.TS.rcis_ctl.Controls
{
    /// <summary>
    /// Interaction logic for AsteriskCli.xaml
    /// </summary>
    public partial class AsteriskCli : SshUserControl
    {
        /// <summary>
        /// Returns the backing field itself, so entries added by AddDefaultHistory and
        /// SendCliCommand show up through this property.
        /// </summary>
        public ObservableCollection<string> HistoryCollection { get { return _HistoryCollection; } }
        /// <summary>
        /// Character cap for the output box, checked after each append in Tick.
        /// </summary>
        public int maxLength = 160000;

        public AsteriskCli()
        {
            InitializeComponent();

            this.tickWhenNotVisible = true;

			visibleOnPlatform = new List<Linux.LinuxPlatform>()
			{
				Linux.LinuxPlatform.GenericLinux,
				Linux.LinuxPlatform.Debian,
				Linux.LinuxPlatform.VirtuoSis,
				Linux.LinuxPlatform.VoipServ
			};

			// AutoScroll does nothing while the text box is hidden, so it runs again once the box
			// is loaded or becomes visible.
			textBox.Loaded += delegate
				{
					AutoScroll();
				};
			textBox.IsVisibleChanged += delegate
				{
					AutoScroll();
				};
		}

		private ObservableCollection<string> _HistoryCollection = new ObservableCollection<string>();
		
		/// <summary>
		/// Prompt text such as "pbx*CLI&gt; " for host "pbx", set by StartAsterisk; Tick reads no
		/// output while it is still empty.
		/// </summary>
		private string asteriskCliString = string.Empty;

        /// <summary>
        /// Runs on every successful StartAsterisk, so commands typed before a restart are replaced
        /// by these presets.
        /// </summary>
        private void AddDefaultHistory()
        {
            this._HistoryCollection.Clear();

            this._HistoryCollection.Add("sip show peers");
            this._HistoryCollection.Add("sip show peer SIP-trunk01");
            this._HistoryCollection.Add("sip show registry");

            this._HistoryCollection.Add("sip set debug peer SIP-trunk01");
            this._HistoryCollection.Add("sip set debug off");

            this._HistoryCollection.Add("dialplan show sip-clients");
            this._HistoryCollection.Add("dialplan show from-intercom");
            this._HistoryCollection.Add("dialplan show from-siptrunk01");

            this._HistoryCollection.Add("core show channels");
        }

        public override void ResetGui()
		{
			// Passed by ref so CloseShellStream can change the field itself; Tick starts the
			// console again whenever the field is null.
			SshConnection.Instance.CloseShellStream(ref this.shellStream);
		}

        public override async void Tick()
        {
            // Tick is async void and can fire again while StartAsterisk is awaiting, so this flag
            // stops a second start from running alongside the first.
            if (blockTickDuringConnecting)
            {
              return;
            }

			if (!SshConnection.Instance.AsteriskPresent)
			{
				return;
			}

			if (this.shellStream == null)
            {
                await StartAsterisk();
            }
            else if (this.shellStream.DataAvailable && !string.IsNullOrEmpty(this.asteriskCliString))
            {
                string streamRead = this.shellStream.Read();

				streamRead = LinuxHelper.RemoveTerminalCharacters(streamRead);
				// Removes every prompt echo, so only command output reaches the text box.
				streamRead = streamRead.Replace(this.asteriskCliString, string.Empty);
				streamRead = LinuxHelper.ConvertLinuxLineEnding(streamRead);

				if (!string.IsNullOrEmpty(streamRead))
				{
					this.textBox.AppendText(streamRead);

					// trim
					if (this.textBox.Text.Length > this.maxLength)
					{
						// Trimming happens only once the text is over the cap, for example 160050
						// characters against maxLength 160000.
						this.textBox.Text = TrimTextBoxText(this.textBox.Text, this.maxLength);
					}

					this.AutoScroll();
				}
               

				// was a shell stream end indicator received, i.e. asterisk was ended -> start again
				if (streamRead.Contains(SshConnection.Instance.ShellStreamEndIndicator)
                || streamRead.Contains("Executing last minute cleanups")
                || streamRead.Contains("Disconnected from Asterisk server")
                || streamRead.Contains("Asterisk cleanly ending")
                || streamRead.Contains("Unable to connect to remote asterisk"))
                {
                    // The end marker comes from the echo chained after the asterisk command in
                    // StartAsterisk, so it appears once the remote console exits; the other
                    // phrases are asterisk shutdown and connection messages.
                    await StartAsterisk();
                }
            }
        }

		public ShellStream shellStream;
		bool blockTickDuringConnecting = false;

		async Task StartAsterisk()
		{
			try
			{
				// Set before any await, and cleared in the finally block even when the start
				// fails.
				this.blockTickDuringConnecting = true;

				// IsEnabled is set back to true only on the successful path below.
				this.IsEnabled = false;

				this.labelCli.Content = "Asterisk*CLI>";

				bool asteriskIsRunning = await Debian.Process.IsRunningAsync("asterisk");

                if (!asteriskIsRunning)
                {
                    // Polls slowly while asterisk is down, then rechecks on each tick because the
                    // stream is closed.
                    this.tickInterval = TimeSpan.FromMilliseconds(5000);
                    this.textBox.Text = "asterisk not running";
                    SshConnection.Instance.CloseShellStream(ref this.shellStream);
                }
				else
				{
					// An empty result counts as unusable and shows LinuxHelper's message instead
					// of starting the console.
					string pathAsteriskBinary = await LinuxHelper.SudoCommandAsync("asterisk", "asterisk");

					if (string.IsNullOrEmpty(pathAsteriskBinary))
					{
						this.tickInterval = TimeSpan.FromMilliseconds(5000);
						this.textBox.Text = LinuxHelper.TextWhenSudoCommandIsEmpty;
						SshConnection.Instance.CloseShellStream(ref this.shellStream);
					}
					else
					{
						// Polls quickly while the console is active so output appears promptly.
						this.tickInterval = TimeSpan.FromMilliseconds(100);

						try
						{
							if (this.shellStream == null)
							{
								// A stream that still exists is reused, so a restart triggered by
								// the end marker keeps the same stream.
								this.shellStream = await SshConnection.Instance.CreateShellStreamAsync(8096, "StartAsterisk");
							}

							string asteriskHost = await SshConnection.Instance.RunCommandAsync("hostname");

							// Without a host name the prompt cannot be built, so the stream is
							// closed and the next tick retries.
							if (string.IsNullOrEmpty(asteriskHost))
							{
								SshConnection.Instance.CloseShellStream(ref this.shellStream);
							}
							else
							{
								this.asteriskCliString = string.Format("{0}*CLI> ", asteriskHost);

								// The echo after ";" runs only when the asterisk console exits and
								// prints the marker that Tick watches for.
								this.shellStream.WriteLine(string.Format(" {0} -Rnvvvvv ; echo -e \"{1}\"", pathAsteriskBinary, SshConnection.Instance.ShellStreamEndIndicator));

								// Waits up to 3 seconds for the prompt before the UI is updated.
								await SshConnection.Instance.ExpectFromShellStreamAsync(this.shellStream, this.asteriskCliString, TimeSpan.FromMilliseconds(3000));

								this.labelCli.Content = this.asteriskCliString.Trim();
								this.textBox.Clear();								

								this.AddDefaultHistory();
								// Discards startup output, so the cleared text box begins with the
								// reply to the version command.
								this.shellStream.Read();
								this.SendCliCommand("core show version");
                                this.shellStream.ReadLine(TimeSpan.FromMilliseconds(500));
								this.IsEnabled = true;
							}
						}
						catch (Exception ex)
						{
							Log.Exception(this, ex);
							SshConnection.Instance.CloseShellStream(ref this.shellStream);
						}
					}
				}
			}
			catch (Exception ex)
			{
				Log.Exception(this, ex);
				SshConnection.Instance.CloseShellStream(ref this.shellStream);
			}
			finally
			{
				this.blockTickDuringConnecting = false;
			}
		}

		public void AutoScroll()
        {
            // IsChecked is a nullable bool, so an indeterminate checkbox does not scroll.
            if (this.textBox.IsVisible && this.autoScroll.IsChecked == true)
            {
                this.textBox.CaretIndex = textBox.Text.Length;
                this.textBox.ScrollToEnd();
            }
        }

        #region EventHandler

        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            this.textBox.Clear();
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // textBoxCli.SelectAll() does not work for not visibel items.
                TextBox editableTextBoximpl = this.textBoxCli.Template.FindName("PART_EditableTextBox", this.textBoxCli) as TextBox;
                // With the text selected, the next keystroke replaces the command that was just
                // sent.
                editableTextBoximpl.SelectAll();
                
                this.SendCliCommand(this.textBoxCli.Text);

            }
        }


        private void ButtonSend_Click(object sender, RoutedEventArgs e)
        {
            this.SendCliCommand(this.textBoxCli.Text);
        }


        private void SendCliCommand(string command)
        {
            try
            {
                // When the stream is missing, the connection is down or the command is empty,
                // nothing is sent and nothing is added to history.
                if ((this.shellStream != null)
                    && SshConnection.Instance.isConnected
                    && !string.IsNullOrEmpty(command))
                {
                    this.shellStream.WriteLine(command);

                    // Only new commands are appended, so a repeated command keeps its first
                    // position in the history.
                    if (!_HistoryCollection.Contains(command))
                    {                     
                        this._HistoryCollection.Add(command);                      
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged and not rethrown, so a failed send leaves the control
                // usable.
                Log.Exception(this, ex);
            }
        }

        #endregion
    }
}
