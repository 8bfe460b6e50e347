/*
 * Shows a countdown dialog while a worker thread tries to connect to one ISNr through
 * IConnectMsgs. Load starts a one-second timer and the thread. The thread waits on runConnect or a
 * 5 s timeout, then on continueThread, and calls ConnectTo until it returns true. Stop pauses both
 * the timer and the thread, and closing signals terminateThread and waits for threadTerminated.
 */
using System;
using System.Threading;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;


namespace Lanbevel.Communication.CommunicationCCT
{
  public partial class XtraFormISWaitTillConnect : DevExpress.XtraEditors.XtraForm
  {
    /// <summary>
    /// With the 1000 ms timer interval this is a two-minute countdown; SetTimes also uses it as the
    /// progress denominator.
    /// </summary>
    const int SECONDS = 120;

    IISNr isNr;
    IConnectMsgs connectMsgs;

    int seconds;
    bool stopButton;
    /// <summary>
    /// Written by the worker thread, read on the UI thread in the timer tick and in FormClosing.
    /// </summary>
    bool connected;

    /// <summary>
    /// terminateThread ends the worker. continueThread gates it while paused, and it is
    /// manual-reset so it stays open until Stop resets it. threadTerminated tells FormClosing the
    /// worker has exited, and runConnect starts an attempt without waiting out the 5 s timeout.
    /// </summary>
    AutoResetEvent terminateThread;
    ManualResetEvent continueThread;
    AutoResetEvent threadTerminated;
    AutoResetEvent runConnect;

    /// <summary>
    /// True once a ConnectTo call on the worker thread has returned true.
    /// </summary>
    internal bool Connected
    {
      get { return connected; }
    }

    public XtraFormISWaitTillConnect(IISNr isNr, IConnectMsgs connectMsgs)
    {
      InitializeComponent();

      MultiLang.Translate(this);

      this.isNr = isNr;
      this.connectMsgs = connectMsgs;

      // True means the Stop button currently pauses; false means it resumes.
      stopButton = true;
      connected = false;

      // multilanguage support
      this.Text = MultiLang.Text("XtraFormISWaitTillConnect.Text");

      bttnCancel.Text = MultiLang.Text("XtraFormISWaitTillConnect.bttnCancel.Text");
      bttnStop.Text = MultiLang.Text("XtraFormISWaitTillConnect.bttnStop.Text");
      lblContdown.Text = MultiLang.Text("XtraFormISWaitTillConnect.lblContdown.Text");
      lblDescription.Text = MultiLang.Text("XtraFormISWaitTillConnect.lblDescription.Text");
      lblSeconds.Text = MultiLang.Text("XtraFormISWaitTillConnect.lblSeconds.Text");
    }

    private void XtraFormISWaitTillConnect_Load(object sender, EventArgs e)
    {
      DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

      DevExpress.Skins.SkinManager.EnableFormSkins();
      DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

      try
      {
        // Uses the translated description as a format string with the ISNr as argument; if
        // formatting throws, the text is left unchanged.
        lblDescription.Text = String.Format(lblDescription.Text, isNr.ToString());
      }
      catch (System.Exception) { }

      seconds = SECONDS;
      SetTimes();

      timerConnect.Start();

      terminateThread = new AutoResetEvent(false);
      continueThread = new ManualResetEvent(true);
      threadTerminated = new AutoResetEvent(false);
      // runConnect starts signalled so the first attempt runs at once, and continueThread starts
      // set so the thread is not paused.
      runConnect = new AutoResetEvent(true);

      // A new Thread is a foreground thread by default, so it has to exit through terminateThread
      // or a successful connect.
      Thread thread = new Thread(new ThreadStart(ConnectThread));
      thread.Start();
    }

    private void XtraFormISWaitTillConnect_FormClosing(object sender, FormClosingEventArgs e)
    {
      timerConnect.Stop();

      if (!connected)
        runConnect.Set();

      terminateThread.Set();

      // Blocks the UI thread until the worker exits, which includes waiting for a ConnectTo call
      // already in progress. If the thread ended after connecting, nothing has waited on
      // threadTerminated yet, so it is still signalled and this returns at once.
      threadTerminated.WaitOne();
    }

    private void timerConnect_Tick(object sender, EventArgs e)
    {
      seconds--;

      // Closes when the countdown reaches 0, 120 ticks after Load, or at the first tick after a
      // connection; for example, seconds going from 1 to 0 closes the form instead of showing 0.
      if (seconds <= 0 || connected)
      {
        timerConnect.Stop();
        this.Close();
      }
      else
        SetTimes();
    }

    private void bttnStop_Click(object sender, EventArgs e)
    {
      // Pausing resets continueThread, so the worker blocks before its next ConnectTo; an attempt
      // already running still finishes.
      if (stopButton)
      {
        bttnStop.Text = MultiLang.Text("XtraFormISWaitTillConnect.bttnStop.Continue.Text");

        timerConnect.Stop();
        continueThread.Reset();

        stopButton = false;
      }
      else
      {
        bttnStop.Text = MultiLang.Text("XtraFormISWaitTillConnect.bttnStop.Text");

        timerConnect.Start();
        // Makes the resumed thread try at once instead of after the 5 s wait.
        runConnect.Set();
        continueThread.Set();

        stopButton = true;
      }
    }

    private void bttnCancel_Click(object sender, EventArgs e)
    {
      this.Close();
    }

    private void SetTimes()
    {
      txtTime.Text = seconds.ToString();
      // Percent elapsed in integer arithmetic: seconds = 90 gives (120 - 90) * 100 / 120 = 25.
      progressTime.Position = (SECONDS - seconds) * 100 / SECONDS;
    }

    private void ConnectThread()
    {
      WaitHandle[] waitArray = new WaitHandle[] { terminateThread, runConnect };
      WaitHandle[] continueArray = new WaitHandle[] { terminateThread, continueThread };

      do
      {
        // A timeout returns WaitTimeout, which is not 0 and falls through to an attempt, so
        // attempts repeat about every 5 s.
        int waitResult = WaitHandle.WaitAny(waitArray, 5000, false);
        if (waitResult == 0)
        {
          threadTerminated.Set();
          return;
        }

        // Blocks while paused. WaitAny returns the lowest signalled index, so terminate (index 0)
        // wins when both handles are set.
        int continueResult = WaitHandle.WaitAny(continueArray);
        if (continueResult == 0)
        {
          threadTerminated.Set();
          return;
        }

        connected = connectMsgs.ConnectTo(isNr);
      }
      while (!connected);

      // Reached only after a successful connect; FormClosing later consumes this signal.
      threadTerminated.Set();
    }

  }

}
