/*
 * Main window of a logger that shows messages exchanged over a serial port or a TCP connection in
 * tabbed data pages. The constructor sets up skins and dock panels and keeps the first
 * command-line argument; FormMainLoad then loads message definitions, the dock layout and
 * Settings.Current, configures the shared static serial and TCP objects with their data flow
 * suspended, subscribes to their events and opens the first data tab. Only at the end of
 * FormMainLoad does it start a background thread that re-opens the TCP link, so that thread never
 * runs before the settings it reads are loaded. Files dropped on the form or on any data tab, and
 * the command-line file, go through OpenFile. Connection status changes and editor history changes
 * update the status bar and the history list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lanbevel.ComLog.Connection;
using Lanbevel.ComLog.EventLog;
using Lanbevel.ComLog.Scripting;
using Lanbevel.Utils.Misc;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace Lanbevel.ComLog
{
  public partial class FormMain : DevExpress.XtraEditors.XtraForm
  {
    #region Constants

    // Extension of script files
    const string ScriptsExtension = ".clscript";

    #endregion

    #region fields

    private FormEventLog frmEventLog;
    
    /// <summary>
    /// Declared as uint, so it can hold this value, which is above int.MaxValue.
    /// </summary>
    private const uint maxLogCount = 4294967294;
    /// <summary>
    /// Remembers whether the last serial status was Open, Sending or Receiving, so that
    /// _serialIO_StatusChangedEvent can refresh the interface info only when that group is entered
    /// or left.
    /// </summary>
    private bool _LastStatusWasOpenReceivingSending = false;
    private FileSystemWatcher watchScriptsDir = null;
    
    /// <summary>
    /// Static because the static AutoReconnectThread loop reads it; the loop checks it once per
    /// pass, so setting it to true ends the thread within about one 2-second sleep.
    /// </summary>
    private static bool abortAutoReconnectThread;

    // Name of the file given in the command line to open at startup of the program
    private string fileToOpen = null;

    /// <summary>
    /// A field initializer can only reach static members, so _serialIO must be a static connection
    /// object shared by every part of the form.
    /// </summary>
    private EventLogHandler errorLogHandler = new EventLogHandler(_serialIO);
    private bool hideErrInLog = true;

    /// <summary>
    /// Indicates whether the command line contains a 'LOG EVENT' command; This is necessary to avoid the program from crashing at startup
    /// </summary>
    private bool isEventLogCmd;

    /// <summary>
    /// Built with the static AutoReconnectThread method, but started only near the end of
    /// FormMainLoad; a Thread object can be started only once.
    /// </summary>
    System.Threading.Thread threadAutoReconnect = new System.Threading.Thread(AutoReconnectThread);
    
    ulong rcvCount = 0;
    /// <summary>
    /// Starts at 1 so the tab opened by FormMainLoad is "New 1"; barButtonItem13_ItemClick
    /// increments it before use, so the first tab the user adds is "New 2".
    /// </summary>
    int newTabCounter = 1;

    BindingList<LogMessage> _activeDataLog = null;
    XtraMdiChild _ActiveDataForm = null;
    private BindingList<ScriptFile> _scriptFiles = new BindingList<ScriptFile>();    

    Thread _threadShowDetailAndHelp = null;

    /// <summary>
    /// Semicolon used as the field separator for CSV output.
    /// </summary>
    const char CsvDelim = ';';
    string _prevTempHtml = null;

    /// <summary>
    /// Taken from the clock when the form object is created, so it holds the hour at startup, not
    /// the hour of the first logged message.
    /// </summary>
    int _previousLogFileHour = DateTime.Now.Hour;
    string _CurrentLogFileName = string.Empty;
    
    StreamWriter _CurrentLogFile = null;
    long _CurrentLogFileMessageCount = 0;
    int _LogFileCount = 0;
    int _CurrentLogFileSubFileIndex = 0;
    
    FormHighlighting _formHighlighting = null;

    Script _CurrentScript = null;
    
    ScriptFile _CurrentScriptFile = null;
    int _CurrentScriptRowHandle = -1;
    
    private bool _IsFirstActivation = true;

    int _closeCount = 0;

    private FormProperties formProperties;
    private bool ConnectionStateTCPBeforePropertiesChange;
    private bool ConnectionStateSerialBeforePropertiesChange;
    private bool _disableBarCheckItemSuspendDataIO_CheckedChanged;
    private int _timerFlashPauseCount;

    /// <summary>
    /// Also gets the static _serialIO; its SaveOutput flag decides in AddMdiPage whether a new
    /// event log tab starts out marked as modified.
    /// </summary>
    private readonly EventLogHandler eventLogHandler = new EventLogHandler(_serialIO);

    /// <summary>
    /// Date format of the current culture, handed to the data tabs
    /// </summary>
    private string LocalDateFormat { get; set; }

    #endregion

    #region Controls

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraBars.BarManager barManager;
    private DevExpress.XtraBars.Bar barToolbar;
    private DevExpress.XtraBars.Bar bar3;
    private DevExpress.XtraBars.BarDockControl barDockControlTop;
    private DevExpress.XtraBars.BarDockControl barDockControlBottom;
    private DevExpress.XtraBars.BarDockControl barDockControlLeft;
    private DevExpress.XtraBars.BarDockControl barDockControlRight;
    private DevExpress.XtraBars.BarButtonItem barBILoadData;
    private DevExpress.XtraBars.BarButtonItem barBISaveData;
    private DevExpress.XtraBars.BarButtonItem barBIPrintData;
    private DevExpress.XtraBars.BarButtonItem barBIExportData;
    private DevExpress.XtraBars.BarButtonItem barBIClearData;
    private DevExpress.XtraBars.BarButtonItem barButtonItem6;
    private DevExpress.XtraBars.BarButtonItem barButtonItem9;
    private DevExpress.XtraBars.BarButtonItem barButtonItem10;
    private DevExpress.XtraBars.BarButtonItem barButtonItem8;
    private DevExpress.XtraBars.BarButtonItem barButtonItem11;
    private DevExpress.XtraBars.BarCheckItem barCheckItem1;
    private DevExpress.XtraBars.BarCheckItem barCheckItem2;
    private DevExpress.XtraBars.BarButtonItem barButtonItem12;
    private DevExpress.XtraBars.BarButtonItem barBIAddNewTab;
    private DevExpress.XtraTabbedMdi.XtraTabbedMdiManager xtraTabbedMdiManager;
    private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
    private DevExpress.XtraBars.Bar barMenu;
    private DevExpress.XtraBars.Docking.DockManager dockManager;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelDetails;
    private DevExpress.XtraBars.Docking.ControlContainer dockPanel1_Container;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelSend;
    private DevExpress.XtraBars.Docking.ControlContainer dockPanel2_Container;
    private DevExpress.XtraBars.BarStaticItem barStaticItemStatusInfo;
    private DevExpress.XtraEditors.ComboBoxEdit comboBoxEditSend;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelScripting;
    private DevExpress.XtraBars.Docking.ControlContainer dockPanel3_Container;
    private DevExpress.XtraBars.BarStaticItem barStaticItemConnectionInfo;
    private DevExpress.XtraBars.BarStaticItem barStaticItemPacketInfo;
    private DevExpress.XtraGrid.GridControl gridControlScripts;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewScripts;
    private DevExpress.XtraBars.BarButtonItem barButtonItem14;
    private DevExpress.XtraBars.BarButtonItem barButtonItem15;
    private DevExpress.XtraBars.BarSubItem barSubItem1;
    private DevExpress.XtraBars.BarSubItem barSubItem2;
    private DevExpress.XtraBars.BarButtonItem barButtonItem16;
    private DevExpress.XtraBars.BarButtonItem barButtonItem17;
    private DevExpress.XtraBars.BarButtonItem barButtonItem18;
    private DevExpress.XtraBars.BarButtonItem barButtonItem19;
    private DevExpress.XtraBars.BarMdiChildrenListItem barMdiChildrenListItem1;
    private DevExpress.XtraEditors.MemoEdit memoEditDetails;
    private System.Windows.Forms.ContextMenuStrip contextMenuTabs;
    private System.Windows.Forms.ToolStripMenuItem closeToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem closeAllButThisToolStripMenuItem;
    private System.Windows.Forms.ToolStripMenuItem closeAllToolStripMenuItem;
    private DevExpress.XtraBars.BarSubItem barSubItemMenuTest;
    private DevExpress.XtraBars.BarButtonItem barButtonItem20;
    private DevExpress.XtraBars.BarButtonItem barButtonItem21;
    private DevExpress.XtraEditors.SimpleButton buttonSend;
    private System.Windows.Forms.ImageList imageListDockManager;
    private DevExpress.XtraBars.BarButtonItem barButtonItem22;
    private System.Windows.Forms.ImageList imageListStatusInfo;
    private System.Windows.Forms.ImageList imageListConnectionInfo;
    private DevExpress.XtraBars.BarSubItem barSubItem4;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelRawData;
    private DevExpress.XtraBars.Docking.ControlContainer controlContainer1;
    private System.Windows.Forms.RichTextBox richTextBoxRawData;
    private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
    private DevExpress.XtraEditors.MemoEdit memoEdit1;
    private DevExpress.XtraBars.Bar bar1;
    private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl1;
    private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsOpenFolder;
    private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsOpenScriptWindow;
    private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl2;
    private ScriptDockPanel dockPanelScriptWindow;
    private DevExpress.XtraBars.Docking.ControlContainer controlContainer2;
    private DevExpress.XtraBars.Bar bar2;
    private DevExpress.XtraBars.BarButtonItem barButtonItem26;
    private DevExpress.XtraBars.BarButtonItem barButtonItem27;
    private DevExpress.XtraBars.BarButtonItem barButtonItem28;
    private DevExpress.XtraBars.BarButtonItem barButtonItem29;
    private DevExpress.XtraBars.Bar bar4;
    private DevExpress.XtraBars.BarButtonItem barButtonItemRawDataClear;
    private DevExpress.XtraBars.BarButtonItem barButtonItemRawDataCopy;
    private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl3;
    private DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit repositoryItemCheckEditCloseOnIdle;
    private DevExpress.XtraBars.BarCheckItem barCheckItem3;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn1;
    private DevExpress.XtraGrid.Columns.GridColumn colScriptButtonPlay;
    private DevExpress.XtraBars.BarButtonItem barButtonItemScriptsEditScript;
    private System.Windows.Forms.RichTextBox richTextBoxScriptWindow;
    private LineNumbers.LineNumbers_For_RichTextBox lineNumbers_For_RichTextBox1;
    private DevExpress.XtraBars.BarButtonItem barButtonItem24;
    private DevExpress.XtraBars.BarButtonItem barButtonItem25;
    private DevExpress.XtraBars.BarButtonItem barButtonItem30;
    private DevExpress.XtraBars.PopupMenu popupMenuExport;
    private DevExpress.XtraBars.BarButtonItem popupMenuExportExcel;
    private DevExpress.XtraBars.BarButtonItem popupMenuText;
    private DevExpress.XtraBars.BarButtonItem popupMenuPdf;
    private DevExpress.XtraBars.BarButtonItem popupMenuHtml;
    private DevExpress.XtraBars.BarButtonItem popupMenuExcelViaHtml;
    private DevExpress.XtraBars.BarStaticItem barStaticItem1;
    private DevExpress.Utils.ToolTipController toolTipController;
    private DevExpress.XtraBars.BarCheckItem barCheckItem4;
    private DevExpress.XtraBars.BarCheckItem barCheckItem5;
    private DevExpress.XtraBars.BarCheckItem barCILogToFile;
    private System.Windows.Forms.Timer timerUpdate;
    private DevExpress.XtraBars.BarCheckItem barCheckItemCloseWhenIdle;
    private System.Windows.Forms.ImageList imageListCloseWhenIdle;
    private DevExpress.XtraBars.BarStaticItem barStaticItem2;
    private DevExpress.XtraBars.Docking.AutoHideContainer hideContainerBottom;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelHelp;
    private DevExpress.XtraBars.Docking.ControlContainer controlContainer4;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit1;
    private DevExpress.XtraGrid.Columns.GridColumn gridColumn8;
    private DevExpress.XtraBars.BarButtonItem barButtonItem1;
    private System.Windows.Forms.Panel panel1;
    private DevExpress.XtraBars.BarButtonItem barButtonItem2;
    private DevExpress.XtraBars.BarButtonItem barButtonItem3;
    private DevExpress.XtraBars.BarButtonItem barButtonItemPreferences;
    private DevExpress.XtraBars.Docking.DockPanel panelContainer1;
    private DevExpress.XtraBars.Docking.DockPanel dockPanelHistory;
    private DevExpress.XtraBars.Docking.ControlContainer controlContainer3;
    private DevExpress.XtraEditors.ListBoxControl listBoxHistory;
    private DevExpress.XtraBars.BarButtonItem barButtonItemShowHistory;
    private DevExpress.XtraBars.BarButtonItem barButtonItemShowDetails;
    private DevExpress.XtraBars.BarCheckItem barCheckItem6;
    private DevExpress.XtraBars.BarButtonItem barButtonItemShowScripts;
    private DevExpress.XtraBars.BarButtonItem barButtonItem23;
    private DevExpress.XtraBars.BarButtonItem barButtonItem4;
    private DevExpress.XtraBars.BarSubItem barSubItem3;
    private DevExpress.XtraBars.BarButtonItem barButtonItemHelpHelp;
    private DevExpress.XtraBars.BarButtonItem barButtonItemHelpAbout;
    private DevExpress.XtraBars.BarButtonItem barButtonItemHelpFixBCOD;
    private DevExpress.XtraBars.BarSubItem barSubItem5;
    private DevExpress.XtraBars.BarButtonItem barButtonItemPrintSelectedRows;
    private DevExpress.XtraBars.PopupMenu popupMenuPrint;
    private DevExpress.XtraBars.BarButtonItem barButtonItemOpenLogsFolder;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraBars.BarCheckItem barCheckItemSuspendDataIO;
    private System.Windows.Forms.ImageList imageListButtonCapture;
    private System.Windows.Forms.Timer timerFlashPause;
    private DevExpress.XtraBars.BarButtonItem barButtonItemEditInterface;
    private DevExpress.XtraBars.BarSubItem barSubItemCI;
    private DevExpress.XtraBars.BarButtonItem barButtonItemHideCIMenu;
    private DevExpress.XtraBars.BarButtonItem barButtonItemErrorLog;
    private DevExpress.XtraBars.BarCheckItem barCheckShowDate;
    private DevExpress.XtraBars.BarCheckItem barCheckItemDisableChallengeResponse;
    private DevExpress.XtraGrid.Columns.GridColumn colScriptButtonStop;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEdit2;
    private Lanbevel.IcxEditor.UI.Editor icxEditor;
    private DevExpress.LookAndFeel.DefaultLookAndFeel defaultLookAndFeel;
    private DevExpress.XtraBars.BarCheckItem barCheckItemTCPAutoReconnect;
    private DevExpress.XtraBars.BarButtonItem barButtonItem5;
    private DevExpress.XtraBars.BarButtonItem barBISaveAll;
    private DevExpress.XtraBars.BarButtonItem barBISaveAllToolBar;
    private DevExpress.XtraBars.BarButtonItem barBICloseAll;
    private DevExpress.XtraBars.BarButtonItem barBICloseAllToolBar;

    #endregion

    #region Construction/disposal

    /// <summary>
    /// Receives the command-line arguments; only args[0] is kept, and it is opened later, in
    /// FormMainLoad, not here.
    /// </summary>
    public FormMain(string[] args)
    {
      // Enable the skins support.
      DevExpress.Skins.SkinManager.EnableFormSkins();

      // Register the UserSkins in the DevExpress skin Registator (and make it the Default skin).
      // Multiple skins can be registered and used in the application simultaneously.
      DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);
      
      // The skin assembly is registered before this call so that the controls created here can
      // already use the registered skins.
      InitializeComponent();

      // enlarge grfi of popop menu links to place more useful information
      SkinElement skinPopupBarEntrySelected = BarSkins.GetSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default.ActiveLookAndFeel)[BarSkins.SkinPopupMenuLinkSelected];
      // Widens the padding of the highlighted popup menu entry, mostly on the right (25) compared
      // with the left (6) and top and bottom (3 each); the ForceDefaultLookAndFeelChanged call
      // below makes controls that are already built use the changed skin element.
      skinPopupBarEntrySelected.ContentMargins.Bottom = 3;
      skinPopupBarEntrySelected.ContentMargins.Top = 3;
      skinPopupBarEntrySelected.ContentMargins.Left = 6;
      skinPopupBarEntrySelected.ContentMargins.Right = 25;
      LookAndFeelHelper.ForceDefaultLookAndFeelChanged();

      dockPanelRawData.Visibility = DockVisibility.Hidden;

      dockPanelScriptWindow.Visibility = DockVisibility.Hidden;
      // The script panel gets its text box and line-number control before Init is called, since
      // Init runs with what has been assigned to it.
      dockPanelScriptWindow.rtbScript = this.richTextBoxScriptWindow;
      dockPanelScriptWindow.lineNumbers = this.lineNumbers_For_RichTextBox1;
      dockPanelScriptWindow.Init();

      if (args != null && args.Length != 0)
      {
        // Any further arguments are ignored.
        fileToOpen = args[0];
      }

      AllowDrop = true;

      // Events to enable filedrop from windows-explorer
      DragEnter += FormMain_DragEnter;
      // The same two handlers are attached to each data tab in AddMdiPage, so dropping a file on a
      // tab has the same effect as dropping it on the form.
      DragDrop += FormMain_DragDrop;
    }

    /// <summary>
    /// Reconnects the TCP interface every 2 seconds while auto reconnect is enabled and TCP is the active interface
    /// </summary>
    private static void AutoReconnectThread()
    {
      // Runs on its own thread and loops until abortAutoReconnectThread is set, reading
      // Settings.Current and the static _tcpIO on every pass.
      while (!abortAutoReconnectThread)
      {
        // Both conditions are checked again on every pass, so turning auto-reconnect off or
        // switching to the serial interface pauses reconnecting without ending the thread.
        if (Settings.Current.Interfaces.Tcp.AutoReconnect
          && Settings.Current.Interfaces.ActiveInterface == Interfaces.Interface.Tcp)
        {
          try
          {
            // Only a dropped link is re-opened; while connected the pass does nothing but sleep.
            if (!_tcpIO.Connected)
            {
              OpenTcpIO();
            }
          }
          catch (Exception ex)
          {
            // The error is logged and the loop goes on, so a failed connect is simply tried again
            // on the next pass.
            Logger.Error("Exception in method \"AutoReconnectThread\": " + ex);
          }
        }
        // Sets the 2-second retry interval; it also bounds how long ending the thread takes.
        Thread.Sleep(2000);
      }
    }

    private void FormMain_DragEnter(object sender, DragEventArgs e)
    {
      if (e != null
        && e.Data != null
        && e.Data.GetDataPresent(DataFormats.FileDrop))
			{
        // Only drags that carry file paths get the Copy effect; for other data the effect is left
        // as it was.
        e.Effect = DragDropEffects.Copy;
      }
    }

    private void FormMain_DragDrop(object sender, DragEventArgs e)
    {
      if (e == null || e.Data == null)
      {
        return;
      }


      // FileDrop data is an array of paths; when that cast fails, nothing is opened.
      var fileList = e.Data.GetData(DataFormats.FileDrop) as string[];
      if (fileList != null)
      {
        foreach (var filepath in fileList)
        {
          // The open mode is asked for again for each dropped file, so each file can be opened in
          // its own way.
          string mode = GetOpenFileMode();
          // Choosing "Cancel" stops the whole drop, including all files after this one; files
          // already opened stay open.
          if(mode == "Cancel") { return; }
          OpenFile(filepath, mode);
        }
      }
    }

    /// <summary>
		/// Adds a new mdi page to the parent form. Containing an instance of the XtraMdiChild
		/// </summary>
		/// <param name="text">Title of the page</param>
		/// <param name="dataFromFile">if data was loaded from file, this will be set true</param>
		private void AddMdiPage(string text, bool dataFromFile = false)
    {
      try
      {
        // Each data tab is a new XtraMdiChild made a child of this form, so the tabbed MDI manager
        // shows it as a page.
        var dlgWindow = new XtraMdiChild();
        dlgWindow.MdiParent = this;
        dlgWindow.Text = text;
        // A new tab copies the current state of the scroll-to-end toolbar check, and
        // AddMdiPage_ScrollToEndChanged copies a tab's change back to that check, keeping the two
        // in step.
        dlgWindow.ScrollToEnd = barCheckItem2.Checked;
        if (dataFromFile)
        {
          dlgWindow.DataFromFile = true; 
        }
        
        // MaxEntries, the event and the saved layout are applied after Show, so the page is
        // already visible when they are set.
        dlgWindow.Show();
        dlgWindow.MaxEntries = Settings.Current.General.MaxLogEntriesPerGrid;
        dlgWindow.ScrollToEndChanged += AddMdiPage_ScrollToEndChanged;
        dlgWindow.RestoreLayout();

        // make data tabs accept file drops
        dlgWindow.AllowDrop = true;
        dlgWindow.DragEnter += FormMain_DragEnter;
        dlgWindow.DragDrop += FormMain_DragDrop;

        // Flag log event data tab
        if (dlgWindow.Text.EndsWith("*"))
        {
          // A title ending in "*" is what marks an event log page; if the handler does not save
          // its output, the page starts as modified.
          dlgWindow.IsLogEventPage = true;
          if (!eventLogHandler.SaveOutput) { dlgWindow.IsModified = true; }
        }
      }
      catch (Exception ex)
      {
        // Failures are only logged; the caller gets no sign that the tab may be missing or half
        // set up.
        Logger.Error("Exception in method \"AddMdiPage\": " + ex);
      }
    }

    void AddMdiPage_ScrollToEndChanged(object source, XtraMdiChild.ScrollToEndChangedEventArgs e)
    {
      // Mirrors the scroll-to-end state of a tab into the toolbar check, so new tabs created
      // afterwards start with the same setting.
      this.barCheckItem2.Checked = e.ScrollToEnd;
    }
    /// <summary>
    /// Handles creation of a new (empty) tab
    /// </summary>
    private void barButtonItem13_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Incremented before building the title, so numbers keep rising and are never reused, even
      // after tabs are closed.
      newTabCounter++;
      AddMdiPage("New " + newTabCounter); 
    }

    #endregion

    #region Business logic

    /// <summary>
    /// This method places a command in the input field of the icxEditor, compares it with the xml dictionaries message data base
    /// and sets its value to a text that can be read and understood more easily than the original command. This value will be 
    /// send to the device this program is connected to, when the send button will be clicked.
    /// </summary>
    /// <param name="cmd">The raw command</param>
    /// <param name="containsChecksum">flag determining if the checksum is already contained in the cmd</param>
    /// <param name="setFocus">Set to true, if the focus has to be set to the input field of the icxEditor</param>
    public void SetIcxEditorValue(string cmd, bool containsChecksum, bool setFocus)
    {
      // Spaces are removed only for finding the matching definition; DecodeData below still gets
      // the original cmd with its spaces.
      string cmdTemp = cmd.Replace(" ", string.Empty);
      if (containsChecksum)
      {
        // The checksum is taken to be the last two characters: "AB CD 12" becomes "ABCD12" and
        // then "ABCD" for the lookup.
        cmdTemp = cmdTemp.Substring(0, cmdTemp.Length - 2);
      }

      // Matching is done against the message storage at index 0, the same storage used for the
      // history items in FormMainLoad.
      var matchingMessage = Lanbevel.IcxMessageStorage.MessageDefinitionList
        .GetMatchingMessage(cmdTemp, Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage, false);

      string ICXText = string.Empty;
      Lanbevel.IcxMessageStorage.MessageDefinition.DecodeData(cmd, out ICXText, matchingMessage, containsChecksum);

      string ICXTextStriped = string.Empty;
      if (ICXText != null)
      {
        ICXTextStriped = ICXText.Trim();
      }
      else
      {
        // When decoding gives no text, the trimmed raw command is shown instead.
        ICXTextStriped = cmd.Trim();
      }
      if (containsChecksum)
      {
        // The last two characters are removed again from the shown text, so the editor displays
        // the command without its checksum, whether it was decoded or raw.
        ICXTextStriped = ICXTextStriped.Substring(0, ICXTextStriped.Length - 2);
      }
      icxEditor.Text = ICXTextStriped.Trim();

      if (setFocus)
      {
        // Moving the caret to the end after focusing lets the user go on typing after the inserted
        // command.
        icxEditor.Focus();
        icxEditor.CaretToEnd();
      }
    }

    # region Members and function to enable easter egg windows  CI
    string easterEggCIMenu = "LEHBOM";
    string easterEggString = "";
		private readonly object lockObject=new object();

    # endregion

    /// <summary>
    /// When this form loads, the data from the serial port has not been provided yet. But the logfile-function uses
    /// that information for the logfilename and wil break at startup if this is not provided yet.
    /// </summary>
    private void FormMainLoad(object sender, EventArgs e)
    {
      // Used only as a fallback; the next lines replace it with the short date pattern of the
      // current culture, for example "M/d/yyyy" under en-US.
      this.LocalDateFormat = "dd.MM.yyyy";
      System.Globalization.DateTimeFormatInfo currentDateTimeFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
      this.LocalDateFormat = currentDateTimeFormat.ShortDatePattern;

      // Sets a minimum display time of 3000 ms for the splash screen while loading goes on.
      SplashScreen.MinDisplayTime = 3000; // 3 seconds
      SplashScreen.ShowSplashScreen();
      Assembly assembly = Assembly.GetExecutingAssembly();
      SplashScreen.SetCopyright(((AssemblyCopyrightAttribute)(Attribute.GetCustomAttribute(assembly, typeof(AssemblyCopyrightAttribute)))).Copyright);
      SplashScreen.SetTrademark(((AssemblyTrademarkAttribute)(Attribute.GetCustomAttribute(assembly, typeof(AssemblyTrademarkAttribute)))).Trademark);
      SplashScreen.SetStatus("Loading...");
      // Lets the splash screen paint before the loading below blocks the UI thread.
      Application.DoEvents();

      string messagesDir = Path.Combine(ApplicationEnvironment.ApplicationCommonAppDataPath, "Messages");

      // Message definitions (*.xml) and help pages (*.xhtm*) are both read from the Messages
      // folder under the common application data path; the editor only uses them once
      // AttachToMessagesAndHelp succeeds.
      var xmlLogLanguage = icxEditor.LoadMessagesAndHelp(messagesDir, "*.xml", messagesDir, "*.xhtm*");

      if (icxEditor.AttachToMessagesAndHelp(xmlLogLanguage))
      {
        Logger.Debug("Successfully attached!");
      }

      // The dock layout lives in the per-user application data path; a missing or unreadable file
      // is only logged, and the designer layout stays in use.
      string layoutFile = Path.Combine(ApplicationEnvironment.ApplicationAppDataPath, "layout.xml");

      if (File.Exists(layoutFile))
      {
        Logger.Debug("Loading DockManager-Layout from: " + layoutFile);
        try
        {
          dockManager.RestoreLayoutFromXml(layoutFile);
        }
        catch (Exception ex)
        {
          Logger.Error("Error loading DockManager-Layout: " + ex.Message);
        }
      }
      else
      {
        Logger.Error(string.Format("Cannot load DockManager-Layout. File '{0}' does not exist", layoutFile));
      }

      // hide the test and CI menus
      barSubItemMenuTest.Visibility = BarItemVisibility.Never;
      // Both menus are hidden at startup and need some other action to become visible.
      barSubItemCI.Visibility = BarItemVisibility.Never;

      dockPanelRawData.Visibility = DockVisibility.Hidden;

      //Settings
      Settings.Load();

      barCILogToFile.Checked = Settings.Current.General.LogToFileActive;

      
      // Both connections are suspended before their events are subscribed, so no data can arrive
      // until the wiring and setup below are complete.
      _serialIO.SuspendDataIO();
      _tcpIO.SuspendDataIO();

      //The serial port object needs to be configured
      _serialIO.SetSerialParams(Settings.Current.Interfaces.Serial.SerialPort, Settings.Current.Interfaces.Serial.SerialParams);

      //Events for data received
      _serialIO.NewMsgEvent += SerialDataReceivedEventHandler;
      _serialIO.MsgSentEvent += SerialDataSentEventHandler;
      // Received, sent and raw data each have their own handler; raw data feeds the raw data
      // panel, which is hidden on startup.
      _serialIO.RawDataEvent += _serialIO_RawDataEvent;

      //Event when port status changes
      _serialIO.StatusChangedEvent += _serialIO_StatusChangedEvent;

      //Error event
      _serialIO.Error += _serialIO_Error;

      // The setting is read before the idle check below is set, and the same value is used further
      // down to set the check again and store it back.
      bool closeWhenIdle = Settings.Current.Interfaces.Serial.CloseWhenIdle;
      this.barCheckItemCloseWhenIdle.Checked = _serialIO.PortIdleTimeoutEnabled && Settings.Current.Interfaces.Serial.CloseWhenIdle;

      //tcpIO
      barCheckItemTCPAutoReconnect.Checked = Settings.Current.Interfaces.Tcp.AutoReconnect;
      // Sets the toolbar image to match the auto-reconnect state that was just loaded.
      SetBarCheckItemTCPAutoReconectImage();
      _tcpIO.Server = Settings.Current.Interfaces.Tcp.ServerAddress;
      _tcpIO.Port = Settings.Current.Interfaces.Tcp.ServerPort;
      // The server, port and password are copied here, before the reconnect thread is started at
      // the end of this method.
      _tcpIO.Password = Settings.Current.Interfaces.Tcp.Password;
      
      //Events for TCP object
      _tcpIO.ClientError += _tcpIO_ClientError;
      _tcpIO.NewDataReceived += TcpDataReceivedEventHandler;
      _tcpIO.NewDataSent += TcpDataSentEventHandler;
      _tcpIO.ConnectedChanged += _tcpIO_ConnectedChanged;

      // Sets the TCP send idle interval to 10 * 1000 = 10000.
      _tcpIO.SendIdleInterval = 10 * 1000;

      //xtraTabbedMdiManager Events
      if (xtraTabbedMdiManager != null)
      {
        this.xtraTabbedMdiManager.MouseUp += xtraTabbedMdiManager1_MouseUp;
        this.xtraTabbedMdiManager.SelectedPageChanged += xtraTabbedMdiManager_SelectedPageChanged;
        this.xtraTabbedMdiManager.PageRemoved += xtraTabbedMdiManager_PageRemoved;
        // The page-changing event is only reachable through the IXtraTab view info; it lets
        // ViewInfo_SelectedPageChanging block tab switches.
        var xtraTab = this.xtraTabbedMdiManager as DevExpress.XtraTab.IXtraTab;
        if(xtraTab != null)
        {
          xtraTab.ViewInfo.SelectedPageChanging += ViewInfo_SelectedPageChanging;
        }
        
      }

      // The first tab is added after the tab manager events are wired, so its selection goes
      // through xtraTabbedMdiManager_SelectedPageChanged.
      AddMdiPage("New " + newTabCounter);

      // The status bar shows "ready!" after the message, layout, settings and connection setup
      // above.
      SetStatusInfo("ready!", StatusE.OK);

      dockPanelRawData.Visibility = DockVisibility.Hidden;
      
      this.PopulateScripts();
      ShowCurrentInterfaceInfo();
      
      //IdelCloseing setting
      barCheckItemCloseWhenIdle.Checked = closeWhenIdle;
      // Writes the value read at the start of this section back into the settings, matching the
      // idle check that was just set.
      Settings.Current.Interfaces.Serial.CloseWhenIdle = closeWhenIdle;

      //Load size of the form (if it is saved in the settings, that is when StartupWidth property is not "-1")
      if (Settings.Current.General.StartupWidth != -1)
      {
        // A StartupWidth of -1 means no window geometry was saved; otherwise all four values are
        // restored.
        Left = Settings.Current.General.StartupLeft;
        Top = Settings.Current.General.StartupTop;
        Width = Settings.Current.General.StartupWidth;
        Height = Settings.Current.General.StartupHeight;

        //If the screen has been closed when it was on a second monitor, we want it to be opened back on the same place
        var intersect = Screen.AllScreens.Any(f => f.Bounds.IntersectsWith(this.Bounds));
        if (!intersect)
        {
          this.Location = new Point(100, 100); //We open window in a way it will be visible to the user on the main screen
        }
        
        //And maximized state
        if (Settings.Current.General.WindowState == FormWindowState.Maximized)
        {
          WindowState = FormWindowState.Maximized;
        }
        else
        {
          WindowState = FormWindowState.Normal;
        }
      }
      if (Settings.Current.General.CommandHistory != null)
      {
        // Loops to Length - 1, so every entry except the last is added before HistoryChanged is
        // subscribed and causes no list refresh; with three entries, indexes 0 and 1 are added
        // here.
        for (int i = 0; i < Settings.Current.General.CommandHistory.Length - 1; i++)
        {
          icxEditor.AddHistory(new Lanbevel.IcxEditor.UI.Editor.HistoryItem(DateTime.Now,
            Settings.Current.General.CommandHistory[i], Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage, false));
        }
      }
      // Register event handler after initial history entries have been added
      icxEditor.HistoryChanged += icxEditor_HistoryChanged;
      if (Settings.Current.General.CommandHistory != null && Settings.Current.General.CommandHistory.Length > 0)
      {
        // The last entry is added after subscribing, so one HistoryChanged event fills
        // listBoxHistory with the whole history; with three entries this adds index 2.
        icxEditor.AddHistory(new Lanbevel.IcxEditor.UI.Editor.HistoryItem(DateTime.Now,
          Settings.Current.General.CommandHistory[Settings.Current.General.CommandHistory.Length - 1],
          Lanbevel.IcxMessageStorage.ManageMessagesAndHelpStorages.GetMessageAndHelpStorage(0).MessageStorage, false));
      }

      var barLink = barCheckItemSuspendDataIO.Links[0] as BarItemLink;
      if (barLink != null)
      {
        // The hint for the suspend button is anchored at the bottom-right corner of its link,
        // moved 10 pixels up, and shown from there.
        Point point = new Point(barLink.Bounds.Right, barLink.Bounds.Bottom - 10);
        toolTipController.ShowHint(barCheckItemSuspendDataIO.Hint, "Info", DevExpress.Utils.ToolTipLocation.BottomLeft, barLink.LinkPointToScreen(point));
      }
      // Hands the culture date format to whichever data tab is active at this point.
      _ActiveDataForm.LocalDateFormat = this.LocalDateFormat;
      
      this.barCheckShowDate.Checked = Settings.Current.General.ShowDateActive;
      
      // Started only after the settings and the TCP parameters are in place, because the thread
      // reads both on every pass.
      threadAutoReconnect.Start();
      
      // The command-line file, if any, is opened with mode "Clear", after the first tab exists and
      // the connections are configured.
      this.OpenFile(this.fileToOpen, "Clear");
      
			#region  Check whether the COM-Log-Data should be suspended
			if (Settings.Current.General.SuspendDataIO)
			{
				// When data flow was suspended at the end of the last session, it is suspended
				// again, and the pause indicator flashes with a count of 8 on timerFlashPause.
				SuspendDataIO();
				this._timerFlashPauseCount = 8;
				this.timerFlashPause.Enabled = true;
			}
			else { barCheckItemSuspendDataIO.Checked = false; }

			#endregion

			//disable of easter egg function for LAST CI in CIMenu when interface is not "tcp"
			barButtonItemErrorLog.Enabled = (this.ActiveInterface == Interfaces.Interface.Tcp);
    }

    void ViewInfo_SelectedPageChanging(object sender, DevExpress.XtraTab.ViewInfo.ViewInfoTabPageChangingEventArgs e)
    {
      // Tab changes are blocked for as long as event log data is being read, which keeps the page
      // that is receiving that data selected.
      e.Cancel = this.ReadingEventLogData;
    }

    void _tcpIO_ConnectedChanged(object sender, TcpIO.ConnectedChangedEventArgs e)
    {
      // Any change in the TCP connection refreshes the interface info; there is no check for which
      // interface is active here.
      ShowCurrentInterfaceInfo();
    }

    /// <summary>
    /// event handler for mainform
    /// </summary>
    void icxEditor_HistoryChanged(object source, Lanbevel.IcxEditor.UI.Editor.HistoryChangedEventArgs e)
    {
      // Keeps the selected position while the list is rebuilt from the full history: with item 2
      // selected and 5 items after the change, item 2 stays selected.
      int index = listBoxHistory.SelectedIndex;
      listBoxHistory.Items.Clear();
      listBoxHistory.Items.AddRange(e.HistoryItems.ToArray());

      // An index of -1 (no selection) also passes this test, so having no selection is kept.
      if (index < listBoxHistory.Items.Count)
      {
        listBoxHistory.SelectedIndex = index;
      }
      else
      {
        // scroll to last added item
        if (listBoxHistory.Items.Count > 0)
        {
          // This runs only when the list got shorter than the old index, for example index 4 with
          // 3 items, which selects item 2, the last one.
          listBoxHistory.SelectedIndex = listBoxHistory.Items.Count - 1;
        }
      }
    }

    /// <summary>
    /// Sets the color of the status bitmap and the LastStatusWasOpenReceivingSending value
    /// </summary>
    void _serialIO_StatusChangedEvent(object source, SerialIO.StatusChangedEventArgs e)
    {
      // Serial status changes are ignored while TCP is the active interface, so the TCP interface
      // info is not overwritten.
      if(this.ActiveInterface != Interfaces.Interface.Serial) { return; }

      bool recentStatus = false;

      

      // Open, Sending and Receiving count as one connected state, so switching among them does not
      // count as a change.
      if (e.NewStatus == Lanbevel.ComLog.Connection.SerialIO.ComStatus.Open
        || e.NewStatus == Lanbevel.ComLog.Connection.SerialIO.ComStatus.Sending
        || e.NewStatus == Lanbevel.ComLog.Connection.SerialIO.ComStatus.Receiving)
      {
        if (!_LastStatusWasOpenReceivingSending)
        {
          // Marks a change from not connected to connected, for example Closed to Open.
          recentStatus = true;
        }

        _LastStatusWasOpenReceivingSending = true;
      }
      else
      {
        if (_LastStatusWasOpenReceivingSending)
        {
          // Marks a change from connected to not connected, for example Sending to Closed; Open to
          // Receiving sets neither flag.
          recentStatus = true;
        }

        _LastStatusWasOpenReceivingSending = false;
      }

      if (recentStatus)
      {
        // only refresh if there was a true change in status
        ShowCurrentInterfaceInfo();
      }
    }
    #endregion
  }
}
