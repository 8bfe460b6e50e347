using MahApps.Metro.Controls.Dialogs;
using Renci.SshNet;
using Renci.SshNet.Common;
using System;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;

namespace Lanbevel.TS.rcis_ctl
{
    /// <summary>
    /// Eine spezielle Dialog-Ansicht um einen System Reset auf einem verbundenen Intercom Server via CIS-CTL durchzuführen
    /// </summary>
    public partial class SystemResetDialog : CustomDialog
    {
        /// <summary>
        /// Event das gefeuert wird wenn der Dialog geschlossen werden soll
        /// </summary>
        public event EventHandler CloseRequested;

        /// <summary>
        /// Die verwendete Shell
        /// </summary>
        private ShellStream shellStream;

        /// <summary>
        /// Die verwendete CIS-CTL ShellStream Task
        /// </summary>
        private Task cisctlShellStreamTask;

        /// <summary>
        /// Variable welche die "Ja/Nein"-Anfrage speichert
        /// </summary>
        private bool? yesNo = null;

        /// <summary>
        /// Die Progress Controller Referenz zum anzeigen verbleibender Zeit, etc.
        /// </summary>
        private ProgressDialogController progressDialogController = null;

        /// <summary>
        /// Gesammelte Ausgabe der Shell seit der letzten Fortschrittsanzeige
        /// </summary>
        private string resultText = string.Empty;

        /// <summary>
        /// Gibt an ob gerade eine Ausgabe der Shell verarbeitet wird
        /// </summary>
        private volatile bool handlingData = false;

        /// <summary>
        /// Den Wert definiert "CIS-CTL" um per Frage "[y/n]" auf eine Antwort zu warten. Die Reaktion wird dann via "[Y]es" oder "[N]o" bestätigt.
        /// </summary>
        private string textYesNo = "[y/n]";

        /// <summary>
        /// Der Pfad zur Datei welche als System Reset verwendet werden soll
        /// </summary>
        private string imageFilePath = null;

        /// <summary>
        /// Initialisiert einen neuen <see cref="SystemResetDialog"/>
        /// </summary>
        /// <param name="ImageFilePath">Installationsdatei mit welcher das VirtuoSIS reverted werden soll.</param>
        public SystemResetDialog(string ImageFilePath)
        {
            this.InitializeComponent();
            this.imageFilePath = ImageFilePath;
            // Only the file name goes into the title, so a long local path does not stretch the
            // dialog header.
            this.Title = $"Reset Intercom Server to \"{System.IO.Path.GetFileName(this.imageFilePath)}\"?";
            this.DialogTitleFontSize -= 2;
            // The reset starts as soon as the dialog is built. The task is kept in a field and not
            // awaited, so the constructor returns before the first SSH round trip.
            this.cisctlShellStreamTask = this.RunCisCtlSystemResetAsync();
        }

        /// <summary>
        /// Der "Ja" Button wurde gedrückt.
        /// </summary>
        private void ButtonYes_Click(object sender, RoutedEventArgs e)
        {
            this.PART_AffirmativeButton.Visibility = Visibility.Hidden;
            this.PART_NegativeButton.Visibility = Visibility.Hidden;
            this.yesNo = true;
        }

        /// <summary>
        /// Der "Nein" Button wurde gedrückt.
        /// </summary>
        private void ButtonNo_Click(object sender, RoutedEventArgs e)
        {
            this.PART_AffirmativeButton.Visibility = Visibility.Hidden;
            this.PART_NegativeButton.Visibility = Visibility.Hidden;
            this.yesNo = false;
        }

        #region cis-ctl ShellStream Initialisation

        /// <summary>
        /// Führt den System Reset per CIS-CTL durch
        /// </summary>
        private async Task RunCisCtlSystemResetAsync()
        {
            // The buttons stay hidden until the tool actually asks its question; a click before
            // that would leave a stale answer in yesNo.
            this.PART_AffirmativeButton.Visibility = Visibility.Hidden;
            this.PART_NegativeButton.Visibility = Visibility.Hidden;
            this.PART_Message.Text += string.Format("Please standby...");

            //##### Make remote temp directory und erhalte danach eine gültige TempDirectory Rückgabe
            TempDirectory tempDirectory = await TempDirectory.MakeRemoteAsync();

            //##### First we need to initiate a shell-stream to write further commands afterwards
            try
            {
                this.shellStream = await SshConnection.Instance.CreateShellStreamAsync(8096, nameof(this.RunCisCtlSystemResetAsync));

                //##### Write cis-ctl system reset command
                // 1) echo -e "\n{ShellStreamStartIndicator}";
                // 2) cis-ctl system-reset ${tempDirectory.FullName}/${imageFileName} ;
                // 3) echo -e "{ShellStreamEndIndicator}"
                this.shellStream.WriteLine(string.Format(" echo -e \"\\n{0}\"; cis-ctl system-reset {1}/{2} ;  echo -e \"{3}\"",
                    SshConnection.Instance.ShellStreamStartIndicator,
                    tempDirectory.FullName,
                    Path.GetFileName(this.imageFilePath),
                    SshConnection.Instance.ShellStreamEndIndicator));

                // The echo prints a real newline before the start marker, while the echoed command
                // line only contains the two characters backslash and n. Expecting newline plus
                // marker therefore skips the echoed command and starts reading at the tool's own
                // output.
                await SshConnection.Instance.ExpectFromShellStreamAsync(this.shellStream, $"\n{SshConnection.Instance.ShellStreamStartIndicator}", TimeSpan.FromMilliseconds(1000));
                // Waits up to 5 s for the first "[y/n]" question. The result holds everything read
                // before it and is used as the question text.
                string result = await SshConnection.Instance.ExpectFromShellStreamAsync(this.shellStream, this.textYesNo, TimeSpan.FromMilliseconds(5000));
                result = result.Trim();

                //cis-ctl question (y/n)
                PART_Message.Text = result.TrimEnd(textYesNo.ToCharArray()).Trim();

                // If no question arrived, the tool's output is shown as it is. The finally block
                // still closes the dialog, the stream and the temp directory.
                if (result.EndsWith(this.textYesNo))
                {
                    PART_Message.Text = result.TrimEnd(textYesNo.ToCharArray()).Trim();
                    this.PART_AffirmativeButton.Visibility = Visibility.Visible;
                    this.PART_NegativeButton.Visibility = Visibility.Visible;

                    //##### Task to wait for user input of y/n question
                    while (yesNo == null)
                        await Task.Delay(50);

                    //##### Wait for user feedback
                    if (yesNo == true)
                    {
                        //##### Opens progress dialog
                        this.progressDialogController = await MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait...");

                        //Only a zip image file is uploaded and installed.
                        if (await ZipHelper.IsZipFileAsync(this.imageFilePath, (progress) => { this.progressDialogController.SetMessage(progress); }))
                        {
                            //##### Upload de datei des gegebenen Imagepfades in das Zielverzeichnis vom remote-Host (Deviceintern)
                            if (await SshConnection.Instance.UploadFileAsync(new FileInfo(this.imageFilePath), $"{tempDirectory.FullName}", (progress) => { this.progressDialogController.SetMessage(progress); }))
                            {
                                // The handler is attached before "yes" is written, so no progress
                                // line or follow-up question is lost. This point is reached only
                                // for a zip image that uploaded successfully; otherwise the
                                // question stays unanswered and the finally block closes the
                                // stream.
                                this.shellStream.DataReceived += this.ShellStream_DataReceived;
                                this.shellStream.WriteLine("yes");

                                // wait for cis-ctl process being finished
                                while (this.shellStream != null)
                                    await Task.Delay(50);
                            }

                        }
                    }
                    else
                    {
                        // Declining the first question sends "no" and falls through to the finally
                        // block.
                        this.shellStream.WriteLine("no");
                    }
                }
                else
                {
                    this.PART_Message.Text = result;
                }
            }
            finally
            {
                // close progress dialog window
                if (this.progressDialogController != null && this.progressDialogController.IsOpen)
                    await this.progressDialogController.CloseAsync();

                // close dialog
                this.CloseRequested?.Invoke(this, EventArgs.Empty);

                // close shellstream
                SshConnection.Instance.CloseShellStream(ref this.shellStream);

                // delete temp directory
                await tempDirectory.RemoveAsync();
            }
        }

        /// <summary>
        /// Das ShellStream-"DataReceived"-Ereignis analysieren um bei "y" zu installieren, und bei "n" die Installation zu verhindern
        /// </summary>
        private async void ShellStream_DataReceived(object sender, ShellDataEventArgs e)
        {
            // Only one invocation runs at a time; unread data stays buffered for the next event.
            if (this.handlingData || this.shellStream == null)
                return;
            this.handlingData = true;

            // Reads everything buffered on the stream rather than only this event's chunk.
            // Terminal control characters and Linux line endings are normalised before any
            // matching.
            string readLine = this.shellStream.Read();
            readLine = LinuxHelper.RemoveTerminalCharacters(readLine);
            readLine = LinuxHelper.ConvertLinuxLineEnding(readLine);

            // Empty reads are ignored. Text from the end marker on is cut away before parsing.
            if (!string.IsNullOrEmpty(readLine))
            {
                // *schneidet den Bereich ab dem End-Indicator ab
                bool processFinished = readLine.Contains(SshConnection.Instance.ShellStreamEndIndicator);
                if (processFinished)
                    readLine = readLine.Substring(0, readLine.IndexOf(SshConnection.Instance.ShellStreamEndIndicator));

                //*findet prozessstände * Beispiel: [ 85.1%]
                var outputMatch = Regex.Match(readLine, @"(.*)\[([0-9]{1,3}).[0-9]%\]");

                // Update progress
                if (outputMatch.Success)
                {
                    // Example: "Copying [85.1%]" is shown as "Copying: 85%". Only the integer part
                    // is captured.
                    this.progressDialogController.SetMessage($"{outputMatch.Groups[1].Value.Trim()}: {outputMatch.Groups[2].Value.Trim()}%");
                    // A progress line discards collected text, so a question is detected only in
                    // output after the last progress line.
                    this.resultText = string.Empty;
                }
                else
                {
                    // Output is accumulated because a question can arrive split over several
                    // events.
                    this.resultText += readLine;

                    //*überprüft die richtige antwort der frage [y/n], beispiel: update without warning: installieren? [y/n] 
                    if (this.resultText.Contains(this.textYesNo))
                    {
                        // The progress dialog is closed so the question and the buttons are
                        // visible.
                        await this.progressDialogController.CloseAsync();

                        // Resets the earlier answer, so the loop below waits for a new click
                        // instead of reusing the first "yes".
                        this.yesNo = null;

                        // The handler can run off the UI thread, so the controls are set through
                        // the Dispatcher.
                        this.Dispatcher.Invoke(() => PART_Message.Text = resultText.Trim().TrimEnd(textYesNo.ToCharArray()).Trim());
                        this.Dispatcher.Invoke(() => this.PART_AffirmativeButton.Visibility = Visibility.Visible);
                        this.Dispatcher.Invoke(() => this.PART_NegativeButton.Visibility = Visibility.Visible);

                        //##### Task to wait for user input of y/n question
                        while (yesNo == null)
                            await Task.Delay(50);

                        //##### Wait for user feedback
                        if (yesNo == true)
                        {
                            this.progressDialogController = await this.Dispatcher.Invoke(() => MetroDialogHelper.ShowDialogToShowProgressAsync("", "Please wait..."));
                            this.shellStream.WriteLine("yes");
                            // Clearing the collected text stops the same question from being
                            // detected again on the next event.
                            this.resultText = string.Empty;
                        }
                        else
                        {
                            // bei "no" den ShellStream schließen
                            this.shellStream.WriteLine("no");
                            // Closing the stream also ends the wait loop in
                            // RunCisCtlSystemResetAsync, which waits for shellStream to become
                            // null.
                            SshConnection.Instance.CloseShellStream(ref this.shellStream);
                        }
                    }
                    else if (!string.IsNullOrEmpty(this.resultText.Trim()))
                    {
                        // Strips the echoed answer. Example: "yes\nFormatting" becomes
                        // "Formatting"; TrimStart removes any leading 'y', 'e' or 's'.
                        this.progressDialogController.SetMessage(this.resultText.Trim().TrimStart("yes".ToCharArray()).Trim());
                    }
                }

                // The end marker closes the stream, which ends the wait loop in
                // RunCisCtlSystemResetAsync.
                if (processFinished)
                    SshConnection.Instance.CloseShellStream(ref this.shellStream);
            }

            this.handlingData = false;
        }
        #endregion //Async Tasks
    }
}
