/*
 * Plays a .wav, .g722 or .g722e file inside a DevExpress user control and shows playback progress
 * on a bar. LoadFile only records the path and resets the control; the file is read or decoded
 * when Play is pressed, and the g722 variants are written to a temporary wave file that becomes
 * the path handed to WSound. A System.Threading timer is created stopped, ticks every 100 ms on a
 * pool thread once started, and advances the bar through ShowStep. ShowStep runs on the UI thread
 * and calls Stop once the bar reaches the wave's duration.
 */
using System.ComponentModel;

namespace Lanbevel.Communication.PreAudioClient.Controls
{
    using System;
    using Lanbevel.Communication.PreAudioClient.Support;
    using Lanbevel.Communication.PreAudioClient.Tools.Audio;
    using DevExpress.XtraEditors;

    using log4net;
    using System.IO;
    using Lanbevel.MultiLanguage;

    public class PreAudioPlayerCtrl : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Path handed to WSound; after a g722 conversion it points to the temporary wave file
        /// instead of the source file.
        /// </summary>
        private string _currentFile = string.Empty;
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        private string _tempDir = string.Empty;
        private System.Threading.Timer _timer;
        /// <summary>
        /// Supplies the duration used by ShowStep. LoadFile does not clear it, so a file with an
        /// unmatched extension keeps the previous wave.
        /// </summary>
        private WaveFile _waveFile = null;

        public PreAudioPlayerCtrl()
        {
            InitializeComponent();
            System.Threading.TimerCallback showProgress = new System.Threading.TimerCallback(ShowStep);
            // A due time of Infinite keeps the timer idle until StartProgress calls Change(0,
            // 100).
            _timer = new System.Threading.Timer(showProgress, null, System.Threading.Timeout.Infinite, 100);
            this.groupControl.Text = MultiLang.Text("PreAudioPlayerCtrl.groupControl.Text");
        }

        public void Init(string tempDir)
        {
            _tempDir = tempDir;
        }

        /// <summary>
        /// Only records the path and caption and stops any playback; reading and decoding wait
        /// until Play.
        /// </summary>
        public void LoadFile(string file, string showName)
        {
            _currentFile = file;
            Stop();
            progressBarControl.Position = 0;
            groupControl.Text = showName;
        }


        private void LoadFileInternal()
        {
            try
            {
                string extensionName = System.IO.Path.GetExtension(_currentFile);
                // ToLower makes the extension checks case-insensitive. The g722 and g722e branches
                // differ only in the second argument passed to the decoder.
                if (extensionName.ToLower() == ".g722")
                {
                    System.IO.Stream stream = new System.IO.FileStream(_currentFile, System.IO.FileMode.Open);
                    _waveFile = AudioConverter.GetWaveFileFromG722(stream, 16000);
                    // The decoded audio goes to a new temp file. Because _currentFile is replaced,
                    // a later Play sees a .tmp extension, matches no branch and reuses the already
                    // decoded _waveFile.
                    var tempFile = System.IO.Path.GetTempFileName();
                    var fs = new System.IO.FileStream(tempFile, System.IO.FileMode.OpenOrCreate);
                    _waveFile.Write(fs);
                    fs.Close();
                    stream.Close();
                    _currentFile = tempFile;
                }
                else if (extensionName.ToLower() == ".g722e")
                {
                    System.IO.Stream stream = new System.IO.FileStream(_currentFile, System.IO.FileMode.Open);
                    _waveFile = AudioConverter.GetWaveFileFromG722(stream, 32000);
                    var tempFile = System.IO.Path.GetTempFileName();
                    var fs = new System.IO.FileStream(tempFile, System.IO.FileMode.OpenOrCreate);
                    _waveFile.Write(fs);
                    fs.Close();
                    stream.Close();
                    _currentFile = tempFile;
                }
                else if (extensionName.ToLower() == ".wav")
                {
                    _waveFile = new WaveFile(_currentFile);
                }

                if (_waveFile != null)
                {
                    // Maximum is in milliseconds, matching the 110 added per tick; a zero duration
                    // falls back to 100 so the bar still has a range.
                    progressBarControl.Properties.Maximum = (int) _waveFile.WaveDurationMilliSeconds;

                    if (_waveFile.WaveDurationMilliSeconds == 0)
                    {
                        progressBarControl.Properties.Maximum = 100;
                    }

                    progressBarControl.Properties.PercentView = true;
                    progressBarControl.Enabled = true;

                    _waveFile.Close();
                }
                else
                {
                    // With no supported extension and no earlier wave, the bar is disabled, but
                    // Play still starts the timer and the sound.
                    progressBarControl.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: PreAudioPlayerCtrl.LoadFileInternal", ex);
            }
        }

        private void cmdPlay_Click(object sender, EventArgs e)
        {
            Play();
        }

        private void cmdStop_Click(object sender, EventArgs e)
        {
            Stop();
        }

        delegate void ShowStepDelegate(object o);

        /// <summary>
        /// Called on a timer pool thread; Invoke re-enters on the UI thread, which owns the
        /// progress bar.
        /// </summary>
        private void ShowStep(object o)
        {
            if (InvokeRequired)
            {
                Invoke(new ShowStepDelegate(ShowStep), o);
            }
            else
            {
                // neue erhöhung von 100ms auf 110ms, damit der StopButton dann gelockt wird und die Ausgabe nicht endlos weiterläuft
                progressBarControl.Position = progressBarControl.Position + 110;
                // Playback stops after ceil(duration/110) ticks: for 1000 ms, the first tick fires
                // at once and the tenth tick reaches 1000 or more. A zero duration stops on the
                // first tick.
                if (_waveFile != null && (progressBarControl.Position >= (int) _waveFile.WaveDurationMilliSeconds))
                {
                    Console.WriteLine("Tick");
                    progressBarControl.Position = progressBarControl.Properties.Maximum;
                    Stop();
                }
            }
        }

        private void StartProgress()
        {
            ResetProgress();

            // A due time of 0 fires the first tick immediately, then every 100 ms.
            _timer.Change(0, 100);
        }

        private void ResetProgress()
        {
            progressBarControl.Position = 0;
        }

        /// <summary>
        /// The file is loaded again on every Play. Errors there are logged inside LoadFileInternal,
        /// and playback is still attempted.
        /// </summary>
        private void Play()
        {
            try
            {
                LoadFileInternal();

                // Progress
                StartProgress();
                WSound.Play(_currentFile, 1);
            }
            catch (Exception ex)
            {
                Logger.Error("PreAudioClientCtrl :: PreAudioPlayerCtrl.Play()", ex);
            }
        }

        private void Stop()
        {
            if (_timer != null)
            {
                // The timer is halted first so no further ticks advance the bar; then the sound
                // stops and the bar returns to zero.
                _timer.Change(System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            }

            WSound.StopPlay();
            ResetProgress();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Designer generierter Code

        /// <summary>
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private DevExpress.XtraEditors.PanelControl panelControl5;
        private DevExpress.XtraEditors.SimpleButton cmdPlay;
        /// <summary>
        /// Its Position and Maximum are counted in milliseconds of the loaded wave, while
        /// PercentView shows them as a percentage.
        /// </summary>
        private DevExpress.XtraEditors.ProgressBarControl progressBarControl;
        private DevExpress.XtraEditors.SimpleButton cmdStop;
        private DevExpress.XtraEditors.GroupControl groupControl;

        /// <summary>
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PreAudioPlayerCtrl));
            this.panelControl5 = new DevExpress.XtraEditors.PanelControl();
            this.cmdPlay = new DevExpress.XtraEditors.SimpleButton();
            this.progressBarControl = new DevExpress.XtraEditors.ProgressBarControl();
            this.cmdStop = new DevExpress.XtraEditors.SimpleButton();
            this.groupControl = new DevExpress.XtraEditors.GroupControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).BeginInit();
            this.panelControl5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).BeginInit();
            this.groupControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelControl5
            // 
            this.panelControl5.Controls.Add(this.cmdPlay);
            this.panelControl5.Controls.Add(this.progressBarControl);
            this.panelControl5.Controls.Add(this.cmdStop);
            resources.ApplyResources(this.panelControl5, "panelControl5");
            this.panelControl5.Name = "panelControl5";
            // 
            // cmdPlay
            // 
            this.cmdPlay.Image = global::Lanbevel.Communication.PreAudioClient.Properties.Resources.PlayHS;
            resources.ApplyResources(this.cmdPlay, "cmdPlay");
            this.cmdPlay.Name = "cmdPlay";
            this.cmdPlay.Click += new System.EventHandler(this.cmdPlay_Click);
            // 
            // progressBarControl
            // 
            resources.ApplyResources(this.progressBarControl, "progressBarControl");
            this.progressBarControl.Name = "progressBarControl";
            // 
            // cmdStop
            // 
            this.cmdStop.Image = global::Lanbevel.Communication.PreAudioClient.Properties.Resources.StopHS;
            resources.ApplyResources(this.cmdStop, "cmdStop");
            this.cmdStop.Name = "cmdStop";
            this.cmdStop.Click += new System.EventHandler(this.cmdStop_Click);
            // 
            // groupControl
            // 
            this.groupControl.AppearanceCaption.Font = ((System.Drawing.Font)(resources.GetObject("groupControl.AppearanceCaption.Font")));
            this.groupControl.AppearanceCaption.Options.UseFont = true;
            this.groupControl.CaptionLocation = DevExpress.Utils.Locations.Bottom;
            this.groupControl.Controls.Add(this.panelControl5);
            resources.ApplyResources(this.groupControl, "groupControl");
            this.groupControl.Name = "groupControl";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupControl);
            this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "PreAudioPlayerCtrl";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl5)).EndInit();
            this.panelControl5.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.progressBarControl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl)).EndInit();
            this.groupControl.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
