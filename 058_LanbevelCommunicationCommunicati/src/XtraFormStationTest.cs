/*
 * Runs a test between two stations whose call numbers are typed into two text boxes. Button clicks
 * and volume spin steps go through HandleCommand, which subscribes to the station-test message
 * events and then passes the command to the StationTest object. The backend answers through
 * OnSwitchState, which switches state at once or after a delay held by TransitionTimer, and
 * through OnFinished, which drops the subscriptions. SwitchState keeps dlgState and oldState and
 * sets the controls' enabled flags and texts for each state. A click first moves to
 * TransmisionProgressing, so oldState then holds the state from before the click. Handlers that
 * may run on other threads re-invoke themselves on the UI thread through SafeInvokeHelper.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Timers;
using Reflect = System.Reflection;
using log4net;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils;
using Lanbevel.Common;
using DevExpress.UserSkins;
using DevExpress.Skins;
using DevExpress.XtraEditors.Controls;
using DevExpress.Utils;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
    public partial class XtraFormStationTest : DevExpress.XtraEditors.XtraForm
    {
        #region Fields

        /// <summary>
        /// Backend used to look up stations and process commands; stationTestMsgs is its message
        /// source, taken from it in the constructor.
        /// </summary>
        StationTest isStationTest;
        IStationTestMsgs stationTestMsgs;

        // clients
        IStationTestData srcClient = null;
        /// <summary>
        /// Cached station data. Each is looked up again only when the typed call number no longer
        /// matches the cached one.
        /// </summary>
        IStationTestData destClient = null;

        // states
        STStates dlgState;
        /// <summary>
        /// dlgState is the current state; oldState is the state before the last SwitchState call.
        /// Click handlers read oldState after switching to TransmisionProgressing to decide whether
        /// to start or stop.
        /// </summary>
        STStates oldState;

        // Reset simplex levels
        byte destVolumeSimplexOnStart;
        /// <summary>
        /// Squelch-level values of the destination, captured when it is freshly looked up;
        /// AdaptAudioSettings writes them back only when called with true.
        /// </summary>
        byte destVolumeExSimplexOnStart;

        /// <summary>
        /// Delays a state switch when the backend asks for one with a timeout.
        /// </summary>
        TransitionTimer timerTransitionProgress;
        private static readonly ILog Logger = LogManager.GetLogger("Communication");
        #endregion
        #region Inner classes

        #region TransitionTimer
        /// <summary>
        /// A System.Timers.Timer that also carries the state to apply when it elapses. Its Elapsed
        /// event is raised on a thread-pool thread unless a SynchronizingObject is set, so the
        /// handler relies on SwitchState marshalling to the UI thread.
        /// </summary>
        public class TransitionTimer : System.Timers.Timer
        {
            /// <summary>
            /// State that comes after the transition state
            /// </summary>
            public STStates State { get; set; }

            public TransitionTimer() : base() { }

            public TransitionTimer(double interval) : base(interval) { }

        }
        #endregion

        #endregion

        #region Constructors
        
        /// <summary>
        /// Builds the controls only; isStationTest and stationTestMsgs stay null, so the command
        /// paths need the other constructor.
        /// </summary>
        public XtraFormStationTest()
        {
            InitializeComponent();
        }

        public XtraFormStationTest(StationTest stationTest)
        {
            InitializeComponent();
            MultiLang.Translate(this);

            isStationTest = stationTest;

            // Starting in Disabled makes the first conversation click send CallSet with true,
            // because oldState is then Disabled.
            dlgState = STStates.Disabled;

            // Add In Messages
            stationTestMsgs = isStationTest.ISStationTestMsgs;

            // Timer progress switch state
            timerTransitionProgress = new TransitionTimer(2000);
            // The 2000 ms interval is replaced by the backend's timeout before each start in
            // stationTestMsgs_OnSwitchState.
            timerTransitionProgress.Elapsed += new ElapsedEventHandler(timerTransitionProgress_Elapsed);

            // Test tone and volume remain locked until SwitchState reaches Enabled or TestTone.
            simpleButtonTestTone.Enabled = false;
            spinEditVolume.Enabled = false;

            // multi languages texts
            this.Text = MultiLang.Text("XtraFormStationTest.Text");
            groupControlTest.Text = MultiLang.Text("XtraFormStationTest.groupControlTest.Text");
            labelControlHead.Text = MultiLang.Text("XtraFormStationTest.labelControlHead.Text");
            labelControlOwnStation.Text = MultiLang.Text("XtraFormStationTest.labelControlOwnStation.Text");
            labelControlTestStation.Text = MultiLang.Text("XtraFormStationTest.labelControlTestStation.Text");
            labelControlVolume.Text = MultiLang.Text("XtraFormStationTest.labelControlVolume.Text");
            simpleButtonConversation.Text = MultiLang.Text("XtraFormStationTest.simpleButtonConversation.Text");
            simpleButtonTestTone.Text = MultiLang.Text("XtraFormStationTest.simpleButtonTestTone.Text");
            // The source call number box is prefilled from the language resources.
            this.textEditSourceCallNr.EditValue = MultiLang.Text("XtraFormStationTest.textEditSourceCallNr.EditValue");
        }

        #endregion

        #region Event registration

        /// <summary>
        /// Runs at the start of each HandleCommand, so backend state changes and the finish notice
        /// reach this form while a command is under way.
        /// </summary>
        protected virtual void RegisterEvents()
        {
            stationTestMsgs.OnSwitchState += new STSwitchStateEventHandler(stationTestMsgs_OnSwitchState);
            stationTestMsgs.OnFinished += new FinishedEventHandler(stationTestMsgs_OnFinished);
        }

        /// <summary>
        /// Removing with new delegate instances works because delegate equality compares target and
        /// method.
        /// </summary>
        protected virtual void UnregisterEvents()
        {
            stationTestMsgs.OnSwitchState -= new STSwitchStateEventHandler(stationTestMsgs_OnSwitchState);
            stationTestMsgs.OnFinished -= new FinishedEventHandler(stationTestMsgs_OnFinished);
        }

        #endregion

        #region Event handlers
        /// <summary>
        /// A positive timeout delays the switch: a timeout of 500 sets a 500 ms interval and the
        /// state is applied when the timer elapses. Zero or a negative timeout switches at once.
        /// Exceptions are logged here and not rethrown.
        /// </summary>
        private void stationTestMsgs_OnSwitchState(STStates state, int timeout)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Re-runs this same method on the UI thread with the same arguments.
                    SafeInvokeHelper.Invoke(this, System.Reflection.MethodBase.GetCurrentMethod(), state, timeout);
                }
                else
                {
                    // Timer for progress delay of state switching
                    if (timeout > 0)
                    {
                        timerTransitionProgress.Interval = timeout;
                        timerTransitionProgress.State = state;
                        timerTransitionProgress.Start();
                    }
                    else
                    {
                        SwitchState(state);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error("stationTestMsgs_OnSwitchState", ex);
            }
        }

        /// <summary>
        /// The success flag is not used; finishing only ends the event subscriptions.
        /// </summary>
        private void stationTestMsgs_OnFinished(bool successful)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, System.Reflection.MethodBase.GetCurrentMethod(), successful);
            } 
            else
            {
                // unregister client events
                this.UnregisterEvents();
            }
        }

        /// <summary>
        /// Checks run in order and each runs only if the earlier ones passed, so only the first
        /// problem gets a tooltip. The UI is locked through TransmisionProgressing first; on any
        /// error oldState, the state before the click, is restored.
        /// </summary>
        private void btnConversation_Click(object sender, EventArgs e)
        {
            try
            {
                bool error = false;

                // Transition state switching in progress
                SwitchState(STStates.TransmisionProgressing);

                // A text that yields CallNrDigits.Zero is treated as no call number.
                ICallNr tmpSrcCallNr = new CallNr(this.textEditSourceCallNr.Text);
                ICallNr tmpDestCallNr = new CallNr(this.textEditDestCallNr.Text);

                if (tmpSrcCallNr.Digits == CallNrDigits.Zero)
                {
                    // no CallNr found!
                    ShowToolTip(this.textEditSourceCallNr, MultiLang.Text("toolTip.ClientNotFound.Text"));
                    error = true;
                }

                if (!error && (tmpDestCallNr.Digits == CallNrDigits.Zero))
                {
                    // no destCallNr found!
                    ShowToolTip(this.textEditDestCallNr, MultiLang.Text("toolTip.ClientNotFound.Text"));
                    error = true;
                }

                // Source and destination must differ; equal numbers are rejected on the
                // destination box.
                if (!error && (tmpSrcCallNr.CompareTo(tmpDestCallNr) == 0))
                {
                    ShowToolTip(this.textEditDestCallNr, MultiLang.Text("toolTip.ClientSame.Text"));
                    error = true;
                }

                if (!error)
                {
                    // Looks up again only when nothing is cached or the typed number changed, so
                    // repeated clicks with the same number reuse the cached client.
                    if ((srcClient == null) || (srcClient.CallNr.CompareTo(tmpSrcCallNr) != 0))
                    {
                        // source callnr has changed!
                        srcClient = isStationTest.GetStationInfo(tmpSrcCallNr);
                    }

                    if (srcClient == null)
                    {
                        // client not found in the list!
                        ShowToolTip(this.textEditSourceCallNr, MultiLang.Text("toolTip.ClientNotFound.Text"));
                        error = true;
                    }
                }

                if (!error)
                {
                    // The squelch values are captured only on a fresh lookup, so the first values
                    // for a destination survive repeated conversations with it.
                    if ((destClient == null) || (destClient.CallNr.CompareTo(tmpDestCallNr) != 0))
                    {
                        // destination callnr has changed!
                        destClient = isStationTest.GetStationInfo(tmpDestCallNr);

                        if (destClient != null)
                        {
                            destVolumeSimplexOnStart = destClient.Volumes[(int)Indices.SquelchLevel];
                            destVolumeExSimplexOnStart = destClient.VolumesEx[(int)Indices.SquelchLevel];
                        }
                    }

                    if (destClient == null)
                    {
                        // client not found in the list!
                        ShowToolTip(this.textEditDestCallNr, MultiLang.Text("toolTip.ClientNotFound.Text"));
                        error = true;
                    }
                }

                if (error)
                {
                    // restore old state
                    SwitchState(oldState);
                }
                else
                {
                    // true starts a conversation when the form was idle (Disabled); any other
                    // previous state sends false to cancel it.
                    HandleCommand(STCommands.CallSet, oldState == STStates.Disabled);
                }
            }
            catch(Exception ex)
            {
                Logger.Error("Exception in StationTest.btnConversation_Click", ex);
                throw ex;
            }
        }

        /// <summary>
        /// Toggles the tone: false when the previous state was TestTone (stop), true otherwise
        /// (start). It uses the cached clients from the last conversation click and does no
        /// validation.
        /// </summary>
        private void btnTestTone_Click(object sender, EventArgs e)
        {
            // Transition state switching in progress
            SwitchState(STStates.TransmisionProgressing);

            HandleCommand(STCommands.TestTone, oldState == STStates.TestTone ? false : true);
        }

        /// <summary>
        /// Meaning of value per command: CallSet start or cancel, TestTone on or off, Volume up or
        /// down. Subscribes to the backend events before sending so the answer is not missed.
        /// </summary>
        private void HandleCommand(STCommands cmd, bool value)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, System.Reflection.MethodBase.GetCurrentMethod());
            }
            else
            {
                try
                {
                    this.RegisterEvents();

                    switch (cmd)
                    {
                        case STCommands.CallSet:
                            isStationTest.ProcessConversation(srcClient, destClient, value);
                            break;

                        case STCommands.TestTone:
                            isStationTest.ProcessTestTone(srcClient, destClient, value);
                            break;

                        case STCommands.Volume:
                            isStationTest.ProcessVolume(srcClient, destClient, value);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in HandleSendMode", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// TransmisionProgressing locks all input; Disabled unlocks call number entry and resets
        /// volume; Enabled and TestTone lock the call numbers and unlock tone and volume. Any other
        /// state value only updates dlgState and oldState.
        /// </summary>
        private void SwitchState(STStates state)
        {
            if (InvokeRequired)
            {
                SafeInvokeHelper.Invoke(this, Reflect.MethodBase.GetCurrentMethod(), state);
            }
            else
            {
                try
                {
                    // oldState has to be saved before dlgState is overwritten, because the click
                    // handlers read it right after switching.
                    oldState = dlgState;
                    dlgState = state;

                    switch (dlgState)
                    {
                        case STStates.TransmisionProgressing:                          
                            this.textEditSourceCallNr.Enabled = false;
                            this.textEditDestCallNr.Enabled = false;
                            this.simpleButtonConversation.Enabled = false;
                            this.simpleButtonTestTone.Enabled = false;
                            this.spinEditVolume.Enabled = false;

                            // Leaving TestTone copies the destination's squelch level into its
                            // duplex levels through AdaptAudioSettings.
                            if (oldState == STStates.TestTone)
                            {
                                AdaptAudioSettings(this.destClient.CallNr, false);
                            }

                            break;

                        case STStates.Disabled:
                            this.textEditSourceCallNr.Enabled = true;
                            this.textEditDestCallNr.Enabled = true;
                            this.simpleButtonConversation.Enabled = true;

                            this.simpleButtonConversation.Text = MultiLang.Text("btn.BuildUpConv.Text");

                            this.simpleButtonTestTone.Enabled = false;
                            this.spinEditVolume.Enabled = false;

                            // Volume is reset to 0 for the next conversation.
                            this.spinEditVolume.Value = 0;

                            break;

                        case STStates.Enabled:
                        case STStates.TestTone:
                            // Shows 0 unless the backend refreshes the destination's level, in
                            // which case its ActVolume is shown.
                            this.spinEditVolume.Value = 0;
                            if (destClient != null && isStationTest.UpdateActConvLevel(destClient))
                            {
                                this.spinEditVolume.Value = destClient.ActVolume;
                            }

                            this.textEditSourceCallNr.Enabled = false;
                            this.textEditDestCallNr.Enabled = false;
                            this.simpleButtonConversation.Enabled = true;

                            // The tone button text flips between stop and start to match the state
                            // just entered.
                            if (dlgState == STStates.TestTone)
                            {
                                this.simpleButtonTestTone.Text = MultiLang.Text("btn.StopTestTone.Text");
                            }
                            else
                            {
                                this.simpleButtonTestTone.Text = MultiLang.Text("btn.StartTestTone.Text");
                            }

                            this.simpleButtonConversation.Text = MultiLang.Text("btn.CancelConv.Text");
                            this.simpleButtonTestTone.Enabled = true;

                            this.spinEditVolume.Enabled = true;

                            break;

                    }
                }
                catch (Exception ex)
                {
                    Logger.Error("Exception in SwitchState", ex);
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Enables form skins and registers the assembly that holds the LanbevelBlack skin, so the
        /// skin name set in the designer can be found. Focus starts in the source call number box.
        /// </summary>
        private void XtraFormStationTest_Load(object sender, EventArgs e)
        {
            SkinManager.EnableFormSkins();

            // LanbevelBlack
            SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);

            this.textEditSourceCallNr.Select();
        }

        /// <summary>
        /// Accepts only values from 0 to destClient.VolumeMax: with VolumeMax 10, a new value of 11
        /// is cancelled. In Enabled or TestTone, when the backend refreshes the level, the new
        /// value is replaced by destClient.ActVolume so the control shows the station's level. In
        /// other states an in-range value is kept as entered.
        /// </summary>
        private void spinEditVolume_EditValueChanging(object sender, DevExpress.XtraEditors.Controls.ChangingEventArgs e)
        {
            int volume = Convert.ToInt16(e.NewValue.ToString());

            if ((volume < 0) || (volume > destClient.VolumeMax))
            {
                e.Cancel = true;
            }
            else
            {
                switch (dlgState)
                {
                    case STStates.Enabled:
                    case STStates.TestTone:
                        if (destClient == null)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            if (isStationTest.UpdateActConvLevel(destClient))
                            {
                                e.NewValue = destClient.ActVolume;
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// While a conversation or test tone is active, closing sends CallSet false and is
        /// cancelled; a later close goes through once the state has left Enabled and TestTone. Any
        /// visible tooltip is hidden in every case.
        /// </summary>
        private void XtraFormStationTest_FormClosing(object sender, FormClosingEventArgs e)
        {
            switch (dlgState)
            {
                case STStates.Enabled:
                case STStates.TestTone:
                    // Disable own station first 
                    HandleCommand(STCommands.CallSet, false);

                    // And cancel formclosing
                    e.Cancel = true;

                    break;
            }

            toolTipController.HideHint();
        }

        /// <summary>
        /// Hides any shown hint first, so only one error balloon is visible at a time.
        /// </summary>
        void ShowToolTip(Control ctrl, string tipText)
        {
            toolTipController.HideHint();

            ToolTipControllerShowEventArgs p = new ToolTipControllerShowEventArgs();
            p.Title = MultiLang.Text("toolTip.ErrorTitle.Text");
            p.ToolTip = tipText;
            p.IconType = ToolTipIconType.Asterisk;
            p.ToolTipLocation = ToolTipLocation.BottomLeft;
            p.ShowBeak = true;

            toolTipController.ShowHint(p, ctrl);
        }

        /// <summary>
        /// Each spin step sends one Volume command, with true for up and false for down.
        /// </summary>
        private void spinEditVolume_Spin(object sender, SpinEventArgs e)
        {
            HandleCommand(STCommands.Volume, e.IsSpinUp);
        }
        #endregion 

        #region Timer
        /// <summary>
        /// Stopping makes the timer fire once per requested transition. The target state is read
        /// from the timer that raised the event.
        /// </summary>
        private void timerTransitionProgress_Elapsed(object sender, ElapsedEventArgs e)
        {
            timerTransitionProgress.Stop();

            STStates curEnum = ((TransitionTimer)sender).State;

            // switch state
            SwitchState(curEnum);
        }
        #endregion

        /// <summary>
        /// Does nothing for a Zero call number or when no audio data is returned. With true, the
        /// squelch values saved at lookup are written back; with false, the current squelch level
        /// is copied into both duplex levels, in Volumes and VolumesEx alike.
        /// </summary>
        private void AdaptAudioSettings(ICallNr callNr, bool setSimplexBacktoInitState)
        {
            if (callNr.Digits != CallNrDigits.Zero)
            {
                IClientAudioData audioData = isStationTest.ISAudioConfigMsgs.GetClientAudioData(destClient.CallNr);

                if (audioData != null)
                {
                    if (setSimplexBacktoInitState)
                    {
                        audioData.DeskData.Volumes[(int)Indices.SquelchLevel] = destVolumeSimplexOnStart;
                        audioData.DeskData.VolumesEx[(int)Indices.SquelchLevel] = destVolumeExSimplexOnStart;
                    }
                    else
                    {
                        // Duplex settings!
                        audioData.DeskData.Volumes[(int)(Indices.Duplex1Level)] = audioData.DeskData.GetVolume((int)Indices.SquelchLevel);
                        audioData.DeskData.VolumesEx[(int)(Indices.Duplex1Level)] = audioData.DeskData.GetVolumeEx((int)Indices.SquelchLevel);
                        audioData.DeskData.Volumes[(int)(Indices.Duplex2Level)] = audioData.DeskData.GetVolume((int)Indices.SquelchLevel);
                        audioData.DeskData.VolumesEx[(int)(Indices.Duplex2Level)] = audioData.DeskData.GetVolumeEx((int)Indices.SquelchLevel);
                    }

                    // The whole modified audio data is sent back for the destination.
                    isStationTest.ISAudioConfigMsgs.SetClientAudioData(destClient.CallNr, audioData);
                }
            }
        }

        
    }
}
