#pragma warning disable 1591

using System;
using System.Data;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Reflection;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Common.Defines;
using Lanbevel.Utils;
using Lanbevel.Utils.Misc;
using Lanbevel.MultiLanguage;
using Lanbevel.Common.DataTypes;
using log4net;

namespace Lanbevel.Communication.CommunicationCCT
{
   /// <summary>
   /// Zusammenfassung für XtraFormISBase.
   /// </summary>
   public class XtraFormISBase : DevExpress.XtraEditors.XtraForm
   {
      /// <summary>
      /// Logger for writing log messages.
      /// </summary>
      protected static readonly ILog Logger = LogManager.GetLogger("Communication");

      /// <summary>
      /// Text for layout xml file
      /// </summary>
      private string layoutFile = "GUICfgSendReceiveISBase.xml";

      private IISBase isBase;
      private IAddInBaseISEvents addInMsgs;
      private IPasswordCheck pwdCheck;
      private DataSetISBase.ISBaseDataTable tableISBase;
      private IDictionary<byte, string> intercomServerPasswords;
      private string fileName;
      private string fileNameWithoutPath;
      private CCTStorage storage;
      private bool saveStorage;
      private bool selectNewISs;
      private ErrorInfo errorInfo;
      private State defaultISState;
      private System.Timers.Timer timerResetProgress;
      private bool working;
      private bool showPassword;

      private System.ComponentModel.IContainer components;
      private DevExpress.XtraGrid.GridControl gridControlISs;
      private DevExpress.XtraEditors.SimpleButton bttnQueryNetwork;
      private DevExpress.XtraEditors.SimpleButton bttnClose;
      private DevExpress.XtraGrid.Views.Grid.GridView gridViewISs;
      private DevExpress.XtraEditors.LabelControl lblProgressFull;
      private DevExpress.XtraGrid.Columns.GridColumn gridColProgress;
      private DevExpress.XtraGrid.Columns.GridColumn gridColState;
      private DevExpress.XtraGrid.Columns.GridColumn gridColBlockNr;
      private DevExpress.XtraGrid.Columns.GridColumn gridColISNr;
      private DevExpress.XtraGrid.Columns.GridColumn gridColName;
      private DevExpress.XtraGrid.Columns.GridColumn gridColVersion;
      private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
      private DevExpress.XtraEditors.Repository.RepositoryItemProgressBar repositoryItemProgress;
      private DevExpress.XtraEditors.ProgressBarControl progressFull;
      private DevExpress.XtraGrid.Columns.GridColumn gridColModified;
      private DevExpress.XtraEditors.SimpleButton btnErrorInfo;
      private ISOverviewControl isOverviewControl;
      private DevExpress.XtraGrid.Columns.GridColumn gridColISType;
      private DevExpress.XtraEditors.LabelControl lblCaption;

      #region Protected Properties

      /// <summary>
      /// Enum to determine the current gui instance that is of type XtraForm.
      /// </summary>
      private enum CurrentFormType
      {
         XtraFormISPassword = 0, /**<XtraFormISPassword instance is up.*/
         XtraFormISRestart,      /**<XtraFormISRestart instance is up.*/
         XtraFormISReceive,      /**<XtraFormISReceive instance is up.*/
         XtraFormISSend,         /**<XtraFormISSend instance is up.*/
         XtraUnknownForm         /**<Unknown gui instance is up.*/
      };


      /// <summary>
      /// Returns the type of gui instance that is of type XtraFrom.
      /// </summary>
      /// <returns>Type of gui instance that is of type XtraForm.</returns>
      private CurrentFormType GetTypeOfCurrentForm()
      {
         try
         {
            if (String.CompareOrdinal(this.Name, "XtraFormISSend") == 0)
            {
               return CurrentFormType.XtraFormISSend;
            }

            if (String.CompareOrdinal(this.Name, "XtraFormISReceive") == 0)
            {
               return CurrentFormType.XtraFormISReceive;
            }

            if (String.CompareOrdinal(this.Name, "XtraFormISRestart") == 0)
            {
               return CurrentFormType.XtraFormISRestart;
            }

            if (String.CompareOrdinal(this.Name, "XtraFormISPassword") == 0)
            {
               return CurrentFormType.XtraFormISPassword;
            }
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"GetTypeOfCurrentForm\"!", ex);
         }

         return CurrentFormType.XtraUnknownForm;

      }


      /// <summary>
      /// Gets the type of restart host.
      /// </summary>
      /// <value>
      /// The current type of the restart host.
      /// </value>
      public RestartHost CurrentRestartHost
      {
         get;
         set;
      }

      /// <summary>
      /// Interface element of CCT Library for doing the communication to intercom servers.
      /// </summary>
      protected IOnlineIntercomServers onlineOnlineIntercomServers = null;

      /// <summary>
      /// Interface element of CCT Library for doing the communication to intercom servers.
      /// </summary>
      protected IISRestartInternal IsRestartInternal { get; set; }

      /// <summary>
      /// Gets and sets the current storage.
      /// </summary>
      /// <value>The  current storage.</value>
      protected CCTStorage Storage
      {
         get { return storage; }
         set { storage = value; }
      }
      /// <summary>
      /// Gets or sets a value indicating whether [save storage].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [save storage]; otherwise, <c>false</c>.
      /// </value>
      public bool SaveStorage
      {
         get { return saveStorage; }
         protected set { saveStorage = value; }
      }

      /// <summary>
      /// Event class for callback _OnISInfo_ and 
      /// Event class for callback _OnISProgress_ and
      /// Event class for callback _OnProgress_ and
      /// Event class for callback _OnISFail_ and
      /// Event class for callback _OnISFinished_ and
      /// Event class for callback _OnISContinue_ and
      /// Event class for callback _OnISWarning_ and
      /// Event class for callback _OnISOk_.
      /// </summary>
      protected IAddInBaseISEvents BaseMsgs
      {
         set { addInMsgs = value; }
      }
      /// <summary>
      /// This class is necessary for UI that the password can would have been changed.
      /// It offers events to set a new password and he can say that an intercom server failed
      /// because of a wrong password.
      /// </summary>
      protected IPasswordCheck PasswordCheck
      {
         set { pwdCheck = value; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the current gui instance of type XtraForm is working or not.
      /// </summary>
      /// <value>
      ///   <c>true</c> if the current gui instance of type is working; otherwise, <c>false</c>.
      /// </value>
      protected bool Working
      {
         set
         {
            working = value;
            if (working)
            {
               this.EnableControls(false);
               timerResetProgress.Stop();
            }
            else
            {
               this.EnableControls(true);
               timerResetProgress.Start();
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether the password or the version should be shown or not.
      /// </summary>
      /// <value>
      ///   <c>true</c> if the password has to be shown; otherwise, <c>false</c>.
      /// </value>
      protected bool ShowPassword
      {
         set { showPassword = value; }
      }

      /// <summary>
      /// Sets a value indicating whether the modified column has to be shown or not.
      /// </summary>
      /// <value>
      ///   <c>true</c> if the modified column has to be shown; otherwise, <c>false</c>.
      /// </value>
      protected bool ShowModified
      {
         set { gridColModified.Visible = value; }
      }

      /// <summary>
      /// Gets or sets a value of work column of ISOverviewControl
      /// that represent devicestate or more detailedly devicestate context.
      /// </summary>
      /// <value>
      /// Work column value.
      /// </value>
      protected WorkColumnCaption ISOverviewWorkColumnCaption
      {
         get
         {
            return this.isOverviewControl.WorkColumnCaption;
         }
         set
         {
            this.isOverviewControl.WorkColumnCaption = value;
         }
      }   
      
      /// <summary>
      /// Gets or sets a value of of flag showOfflineColumn 
      /// that represent whether to show each intercom server offline state or not.
      /// </summary>
      /// <value>
      /// Show offline column.
      /// </value>
      protected bool ISOverviewShowOfflineColumn
      {
         get
         {
            return this.isOverviewControl.ShowOfflineColumn;
         }
         set
         {
            this.isOverviewControl.ShowOfflineColumn = value;
         }
      }
      
      /// <summary>
      /// Gets the cancel button control of type SimpleButton.
      /// </summary>
      /// <value>
      /// Cancel button control.
      /// </value>
      protected SimpleButton CloseButton
      {
         get
         {
             return this.bttnClose;
         }
      }   
      
      /// <summary>
      /// Gets or sets the caption text of label control.
      /// </summary>
      /// <value>
      /// Caption text of label control.
      /// </value>
      protected string CaptionText
      {
         get { return this.lblCaption.Text; }
         set { this.lblCaption.Text=value; }
      }        
      #endregion
   
      /// <summary>
      /// Protected constructor for XtraFormISBase
      /// </summary>
      protected XtraFormISBase()
      {
         this.MinimumSize = new Size(1024, 710);
         InitializeComponent();
         // The designer wires XtraFormISBase_Load into Load; this parameterless constructor
         // removes it again, so a form built this way never loads a file, queries servers or
         // restores the grid layout.
         this.Load -= this.XtraFormISBase_Load;

         this.CurrentRestartHost = RestartHost.Unknown;
      }

      /// <summary>
      /// Protected object oriented constructor. This function forwards to the PreCreate function.
      /// </summary>
      /// <param name="isBase">
      /// Contains the CCT library interface and the CCT status flags. See CallbackISClass.
      /// </param>
      protected XtraFormISBase(IISBase isBase)
      {
         // IsRestartInternal is only set when the passed object also implements
         // IISRestartInternal; otherwise it stays null and null is handed to PreCreate.
         if (isBase is IISRestartInternal)
         {
            this.IsRestartInternal = isBase as IISRestartInternal;
         }

         // This constructor always turns on automatic selection of new intercom servers.
         this.PreCreate(isBase, true, IsRestartInternal);
      }

      /// <summary>
      /// Protected object oriented constructor. This function forwards to the PreCreate function.
      /// </summary>
      /// <param name="isBase">
      /// Contains the CCT library interface and the CCT status flags. See CallbackISClass.
      /// </param>
      /// <param name="selectNewISs">
      /// Should Reached and New Intercom-Servers automatically selected?
      /// False, if you want to restart the predefined ISList.
      /// </param>
      protected XtraFormISBase(IISBase isBase, bool selectNewISs)
      {
         // No restart callback object is passed here, so PreCreate resets IsRestartInternal to
         // null.
         PreCreate(isBase, selectNewISs, null);
      }

      /// <summary>
      /// Protected object oriented constructor. This function forwards to the PreCreate function.
      /// </summary>
      /// <param name="isBase">
      /// Contains the CCT library interface and the CCT status flags. See CallbackISClass.
      /// </param>
      /// <param name="selectNewISs">
      /// Should Reached and New Intercom-Servers automatically selected?
      /// False, if you want to restart the predefined ISList.
      /// </param>
      /// <param name="isRestartInternal">
      /// Callback object to get informations. This value is only valid if type of isBase is IISRestartInternal.
      /// </param>
      protected XtraFormISBase(IISBase isBase, bool selectNewISs, IISRestartInternal isRestartInternal)
      {
         PreCreate(isBase, selectNewISs, isRestartInternal);
      }

      /// <summary>
      /// Determine if ISType Column should be displayed.
      /// </summary>
      /// <param name="show">Show ISType column if true</param>
      protected void ShowISTypeColumn(bool show)
      {
          this.gridColISType.Visible = show;
          // A hidden column gets MaxWidth 0 so it takes no space; 90 is the width limit when it is
          // shown.
          int maxWidth = show ? 90 : 0;
          this.gridColISType.MaxWidth = maxWidth;
      }

      /// <summary>
      /// Before constructor gets the form created.
      /// </summary>
      /// <param name="isBase">
      /// Contains the CCT library interface and the CCT status flags. See CallbackISClass class.
      /// </param>
      /// <param name="selectNewISs">
      /// Should Reached and New new Intercom-Servers automatically selected?
      /// False, if you want to restart the predefined ISList.
      /// </param>
      /// <param name="isRestartInternal">
      /// Callback object to get informations. This value is only valid if type of isBase is IISRestartInternal.
      /// </param>
      private void PreCreate(IISBase isBase, bool selectNewISs, IISRestartInternal isRestartInternal)
      {
         // Any exception during setup is only logged, so the form can come up with the table,
         // password dictionary, error info or timer still null, and later members that use them
         // will throw.
         try
         {
            // PreCreate must run InitializeComponent itself, because the constructors that call it
            // do not go through the parameterless constructor.
            InitializeComponent();
            MultiLang.Translate(this);

            this.gridColProgress.Caption      = MultiLang.Text("CCT.Progress");
            this.gridColState.Caption         = MultiLang.Text("CCT.State");
            this.gridColBlockNr.Caption       = MultiLang.Text("gridColBlockNr");
            this.gridColISNr.Caption          = MultiLang.Text("CCT.ISNr");
            this.gridColISType.Caption        = MultiLang.Text("CCT.ISType");
            this.gridColName.Caption          = MultiLang.Text("CCT.Naming");
            this.gridColVersion.Caption       = MultiLang.Text("CCT.SWVers");
            this.gridColModified.Caption      = MultiLang.Text("CCT.States.Modified");
                                              
            this.btnErrorInfo.Text            = MultiLang.Text("XtraFormISBase.btnErrorInfo.Text");
            this.bttnClose.Text               = MultiLang.Text("XtraFormISBase.bttnClose.Text");
            this.bttnQueryNetwork.Text        = MultiLang.Text("XtraFormISBase.bttnQueryNetwork.Text");
            // These captions overwrite the ones set just above, so the later keys decide the text
            // shown for those columns.
            this.gridColBlockNr.Caption       = MultiLang.Text("XtraFormISBase.gridColBlockNr.Caption");
            this.gridColISNr.Caption          = MultiLang.Text("XtraFormISBase.gridColISNr.Caption");
            this.gridColModified.Caption      = MultiLang.Text("XtraFormISBase.gridColModified.Caption");
            this.gridColName.Caption          = MultiLang.Text("XtraFormISBase.gridColName.Caption");
            this.gridColProgress.Caption      = MultiLang.Text("XtraFormISBase.gridColProgress.Caption");
            this.gridColState.Caption         = MultiLang.Text("XtraFormISBase.gridColState.Caption");
            this.gridColVersion.Caption       = MultiLang.Text("XtraFormISBase.gridColVersion.Caption");
            this.lblProgressFull.Text         = MultiLang.Text("XtraFormISBase.lblProgressFull.Text");

            this.IsRestartInternal  = isRestartInternal;            
            this.isBase             = isBase;
            this.saveStorage        = false;
            // ShowModified writes straight into gridColModified, so it can only be set after
            // InitializeComponent has created that column.
            this.ShowModified       = false;
            this.selectNewISs       = selectNewISs;
            // FileNameWithoutPath starts empty because Load appends it to the window title
            // whenever stored servers exist.
            this.FileNameWithoutPath = string.Empty;

            DataSetISBase dataSetISBase = new DataSetISBase();
            this.tableISBase            = dataSetISBase.ISBase;
            // The grid is bound to this table, and every state, progress and info update goes
            // through it.
            this.SetGridDataSource(this.gridControlISs, this.tableISBase);
            this.intercomServerPasswords = new Dictionary<byte, string>();
            this.errorInfo = new ErrorInfo();

            // The timer is only created here; setting Working on an instance built by the
            // parameterless constructor would fail because the timer is null.
            this.timerResetProgress = new System.Timers.Timer(2000.0);
            // The elapsed handler only stops the timer, and it runs on a thread-pool thread rather
            // than the UI thread.
            this.timerResetProgress.Elapsed += new ElapsedEventHandler(timerResetProgress_Elapsed);

            this.CurrentRestartHost = RestartHost.Unknown;
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"PreCreate\"!", ex);
         }
      }

      /// <summary>
      /// Sets the given datatable object to the given datagrid control
      /// </summary>
      /// <param name="gridControl">The datagrid control to set the datatable for the datasource</param>
      /// <param name="dataTable">The datatable to set the datasource to the data grid</param>
      protected void SetGridDataSource(GridControl gridControl, DataTable dataTable)
      {
         gridControl.DataSource = dataTable;
      }

      /// <summary>
      /// Gets and sets the file name of the CCT File.
      /// </summary>
      /// <value>The  file name of the CCT File.</value>
      public string FileName
      {
         get { return fileName; }
         set { fileName = value; }
      }

      /// <summary>
      /// Gets or sets the file name without path.
      /// </summary>
      /// <value>
      /// The  file name without path.
      /// </value>
      public string FileNameWithoutPath
      {
         get { return fileNameWithoutPath; }
         set { fileNameWithoutPath = value; }
      }

      /// <summary>
      /// Gets and sets the default value of the intercom server state.
      /// </summary>
      /// <value>The default value of the intercom server state. See State enumeration.</value>
      protected State DefaultISState
      {
         get
         {
            return defaultISState;
         }
         set
         {
            defaultISState = value;
         }
      }

      /// <summary>
      /// Gets or sets the layout XML file.
      /// </summary>
      /// <value>
      /// The layout XML file.
      /// </value>
      protected string LayoutFile
      {
         get { return this.layoutFile; }
         set { this.layoutFile = value; }
      }        

      /// <summary>
      /// Gets or sets a value indicating whether [show error info].
      /// </summary>
      /// <value>
      ///   <c>true</c> if [show error info]; otherwise, <c>false</c>.
      /// </value>
      protected bool ShowErrorInfo
      {
         get
         {
            return this.btnErrorInfo.Visible;
         }
         set
         {
            this.SetShowErrorInfo(value);
         }
      }

      /// <summary>
      /// This delegate is necessary to call SetShowErrorInfo function synchonisiert.
      /// An event function is called in an other thread.
      /// </summary>
      private delegate void ShowErrorInfoDelegate(bool show);
      /// <summary>
      /// Set error info button visible = true
      /// </summary>
      /// <param name="show">Button visible = true, invisible = false</param>
      private void SetShowErrorInfo(bool show)
      {
         if (this.InvokeRequired)
         {
            ShowErrorInfoDelegate d = this.SetShowErrorInfo;

            // The call blocks the library thread until the UI thread has changed the button.
            this.Invoke(d, new object[] { show });
         }
         else
         {
            // The button is only shown when showing is requested, showing is allowed and at least
            // one error was collected; any other request to show does nothing.
            if (show == true && this.errorInfo.AllowShowErrorInfoButton == true && !this.errorInfo.IsEmpty())
            {
               this.btnErrorInfo.Visible = show;
            }
            else if (show == false)
            {
               // Hiding the button also clears the collected errors, so the next run starts with
               // an empty error list.
               this.btnErrorInfo.Visible = show;
               this.errorInfo.Clear();
            }
         }
      }

      #region Event functions

      /// <summary>
      /// Event method: This event function is called from CCT library
      /// to reconnect to an intercom server.
      /// </summary>
      /// <param name="isNr">
      /// Intercom server number to reconnect to.
      /// </param>
      private CommunicationErrorResponse addInMsgs_OnCommunicationReConnect(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               // Marshals the call to the UI thread through reflection on this same method and
               // returns the reconnect result to the library.
               return SafeInvokeHelper.Invoke<CommunicationErrorResponse>(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
            }

            return (CommunicationErrorResponse)this.isBase.Reconnect(isNr);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnCommunicationReConnect\"!", ex);
         }
         // Unknown is returned only when an exception was logged.
         return CommunicationErrorResponse.Unknown;
      }

      /// <summary>
      /// Handles communication errors by trying a reconnect, the same way as a reconnect request,
      /// but without catching exceptions.
      /// </summary>
      private CommunicationErrorResponse addInMsgs_OnCommunicationError(IISNr isNr)
      {
         if (this.InvokeRequired)
         {
            return SafeInvokeHelper.Invoke<CommunicationErrorResponse>(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
         }
         
         return (CommunicationErrorResponse)this.isBase.Reconnect(isNr);
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// it should find to recognize the progress within each intercom server.
      /// </summary>
      /// <param name="isNr">
      /// Intercom server number.
      /// </param>
      /// <param name="value">
      /// value Unsigned byte, e.g. for intercom server number i.
      /// </param>
      private void addInMsgs_OnISProgress(IISNr isNr, byte value)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { isNr, value });
         }
         else
         {
            this.SetISProgress(isNr, value);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// and starts when the connection between intercom server i and CCT is alive.
      /// </summary>
      /// <param name="isNr">
      /// Intercom server number.
      /// </param>
      private void addInMsgs_OnISContinue(IISNr isNr)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { isNr });
         }
         else
         {
            // Only a Failure state is undone, and the row gets back the state it had before the
            // failure; any other state is left alone.
            if (this.GetState(isNr) == State.Failure)
            {
               // Last state was fail, but now connection is ok, so set the last state
               this.SetState(isNr, GetLastState(isNr));
            }
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// </summary>
      /// <param name="isNr">
      /// Intercom server number.
      /// </param>
      private void addInMsgs_OnISWarning(IISNr isNr)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { isNr });
         }
         else
         {
            this.SetState(isNr, State.Warning);            
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// </summary>
      /// <param name="value">
      /// Unsigned byte value.
      /// </param>
      private void addInMsgs_OnProgress(byte value)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { value });
         }
         else
         {
            this.SetProgress(value);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// if CCT has got any intercom server information. These include the number of the intercom server,
      /// the version information, the changed value for the intercom server,
      /// the error value if the work can not done, a comment and the number of the block.
      /// </summary>
      /// <param name="isNr">
      /// Contains the intercom server number. See ISNr class.
      /// </param>
      /// <param name="blockNr">
      /// Contains the block number. See BlockNr class.
      /// </param>
      /// <param name="versInfos">
      /// Contains the intercom server versions informations. 
      /// See VersionInfos class or IList&lt;VersionInfo&gt;.
      /// </param>
      /// <param name="comment">
      /// Contains informationen about a possible error/warning during the work.
      /// </param>
      private void addInMsgs_OnISInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { isNr, blockNr, versInfos, comment });
         }
         else
         {
            this.SetInfo(isNr, blockNr, versInfos, comment);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that downloading to the connected intercom server has been failed.
      /// </summary>
      /// <param name="isNr">
      /// Contains the intercom server number that should be failed. See ISNr class.
      /// </param>
      private void addInMsgs_OnISFail(IISNr isNr)
      {
         if (this.InvokeRequired)
         {
            SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
               new object[] { isNr });
         }
         else
         {
            this.SetFail(isNr);
         }
      }

      private delegate void SetProgressDelegate(byte value);

		 /// <summary>
		 /// Decides the final row state once a server is done. Rows already in a failure, offline,
		 /// password or not-downloadable state keep that state and get no progress update.
		 /// </summary>
		 private void addInMsgs_OnISFinished(IISNr isNr, byte progress, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, Lanbevel.Communication.MessageLayer.ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, progress, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType });
            }
            else
            {
               // The overall progress bar is only moved when the library says the progress value
               // is meaningful.
               if (progressValue)
               {
                  this.SetProgress(progress);
               }

               State tableState = this.tableISBase.GetState(isNr);

               if (tableState != State.Failure && tableState != State.Offline && tableState != State.PasswordInputCanceled && tableState != State.WrongPassword && tableState != State.NotDownloadAble && tableState != State.SisMasterDataNotReceived)
               {
                  this.SetISProgress(isNr, 100);
		
                  // The managed restart outcome is only shown when the form was opened by a known
                  // host other than the restart form; otherwise the plain restart logic below is
                  // used.
                  if (restartNeededValidatedByManagedRestart && this.CurrentRestartHost != RestartHost.RestartForm && this.CurrentRestartHost != RestartHost.Unknown)
                  {
                     if (restartNeeded)
                     {
                        // The server changed its configuration and must still restart, so the row
                        // is marked for restart as well as getting the state.
                        this.SetState(isNr, State.ManagedRestartConfigChanged);
                        this.SetRestartNeeded(isNr, true);
                     }
                     else if (configState == ManagedRestartConfigState.ConfigChangedByClientRestart)
                     {
                        this.SetState(isNr, State.Ok);
                     }
                     else
                     {
                        this.SetState(isNr, (configState == ManagedRestartConfigState.ConfigHasNotChanged ? State.ManagedRestartNoConfigChanged : State.ManagedRestartConfigChangedNoRestart));
                     }
                  }
                  else
                  {
                     // A restart need already recorded for this row counts too, so an earlier need
                     // is not lost when a later call reports none.
                     if (restartNeeded || this.GetRestartNeeded(isNr))
                     {
                        this.SetState(isNr, State.Ok);

                        // A manual restart does not set the restart flag here, although the row
                        // still shows Ok.
                        if (isManualRestart == false)
                        {
                           this.SetRestartNeeded(isNr, true);
                        }
                     }
                     else if (safeMode > 1)
                     {
                        this.SetState(isNr, State.SafeMode);
                     }
                     else
                     {
                        // Any form other than the send form, restart and password forms included,
                        // shows Receiving.
                        this.SetState(isNr, GetTypeOfCurrentForm() == CurrentFormType.XtraFormISSend ? State.Sending : State.Receiving);
                     }
                  }
               }
            }
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnISFinished\"!", ex);
         }
      }

      /// <summary>
      /// Event mehotod: This event function is called from the CCT Library
      /// and starts when restart confirmation request arrives at icom server
      /// </summary>
      /// <param name="isNr">Intercom serveer number</param>
      /// <param name="counter">Time cycle in seconds</param>
      private void addInMsgs_OnManagedRestartWaitForRestart(IISNr isNr, ushort counter)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, counter });
            }
            else
            {
               // The counter is the number of seconds to wait and is added to the state text, e.g.
               // 30 gives the state name followed by ": 30" and the short seconds unit.
               this.SetState(isNr, State.ManagedRestartConfigChanged, counter);               
            }
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartWaitForRestart\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that the restart has been canceled.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      private void addInMsgs_OnManagedRestartRestartCanceled(IISNr isNr)
      {
         // This and the next three handlers switch to the UI thread before they write to the grid
         // table.
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
               return;
            }
            this.SetISProgress(isNr, 100);
            this.SetState(isNr, State.ManagedRestartRestartCanceled);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartRestartCanceled\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that the configuration has not changed.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      private void addInMsgs_OnManagedRestartConfigHasNotChanged(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
               return;
            }
            this.SetISProgress(isNr, 100);
            this.SetState(isNr, State.ManagedRestartNoConfigChanged);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartConfigHasNotChanged\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that the configuration has changed.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      private void addInMsgs_OnManagedRestartConfigHasChanged(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
               return;
            }
            this.SetISProgress(isNr, 100);
            this.SetState(isNr, State.ManagedRestartConfigChanged);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartConfigHasChanged\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that the intercom server is restarting.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      private void addInMsgs_OnManagedRestartRestarting(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
               return;
            }
            this.SetState(isNr, State.ManagedRestartRestarting);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartRestarting\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// </summary>
      /// <param name="isNr"></param>
      private void addInMsgs_OnManagedRestartConfigChangedWithoutRestart(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
            }
            else
            {
               this.SetISProgress(isNr, 100);
               this.SetState(isNr, State.ManagedRestartConfigChangedNoRestart);
            }
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartConfigChangedWithoutRestart\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// </summary>
      /// <param name="isNr"></param>
      private void addInMsgs_OnManagedRestartConfigChangedByClientRestart(IISNr isNr)
      {
         // A configuration changed by a client restart is shown exactly like a successful
         // transfer.
         this.addInMsgs_OnISOk(isNr);
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to signal that downloading to the connected intercom server has been done.
      /// </summary>
      /// <param name="isNr">
      /// Contains the intercom server number that should be done. See ISNr class.
      /// </param>
      private void addInMsgs_OnISOk(IISNr isNr)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
            }
            else
            {
               this.SetISProgress(isNr, 100);
               this.SetState(isNr, State.Ok);
            }
         }
         catch (Exception ex)
         {
           Logger.Error ("Exception in methode \"addInMsgs_OnISOk\"!", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// when reset on fail state is called and the intercom server password is wrong.
      /// </summary>
      /// <param name="isNr">
      /// Contains the intercom server number. See ISNr class.
      /// </param>
      /// <param name="error">
      /// Contains the password error.
      /// </param>
      private void pwdCheck_OnISFailPassword(IISNr isNr, PasswordError error)
      {
         try
         {
            if (this.InvokeRequired)
            {
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, error });
            }
            else
            {
               // The null check runs after the call has been moved to the UI thread, because the
               // invoke itself does not need isNr.
               if (isNr == null)
               {
                  Logger.Error("Methode \"pwdCheck_OnISFailPassword\": \"isNr\" is null!");
                  return;
               }
               // A status says that the last password was wrong ->
               // Reset the intercom server password with the given error
               if (this.intercomServerPasswords.ContainsKey(isNr.Number) == true)
               {
                  this.intercomServerPasswords.Remove(isNr.Number);
               }

               if (error == PasswordError.Wrong)
               {
                  SetState(isNr, State.WrongPassword);
                  AddErrorInfo(isNr, this.StateText(State.WrongPassword));
               }
               else if (error == PasswordError.InputCanceled)
               {
                  SetState(isNr, State.PasswordInputCanceled);
                  AddErrorInfo(isNr, this.StateText(State.PasswordInputCanceled));
               }
               else
               {
                  // Any other password error is treated as a normal failure, which resets the row
                  // progress to 0.
                  this.SetFail(isNr);
               }
            }
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"pwdCheck_OnISFailPassword\"", ex);
         }
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to get the intercom server password from the user.
      /// </summary>
      /// <param name="isNr">
      /// Contains the intercom server number for which the password function is called. See ISNr class.
      /// </param>
      /// <param name="isRetry">
      /// Set to false, if it is the first call of the password function. Set to true otherwise.
      /// </param>
      private IPasswd pwdCheck_OnRequestPassword(IISNr isNr, bool isRetry)
      {
         try
         {
            if (this.InvokeRequired)
            {
               // The password dialog must be shown on the UI thread; the library thread waits for
               // the returned password.
               return SafeInvokeHelper.Invoke<IPasswd>(this, MethodBase.GetCurrentMethod(), new object[] { isNr, isRetry });
            }

            XtraFormPasswordRequest pwdForm = new XtraFormPasswordRequest(isNr, isRetry);
            // Null means the user cancelled the dialog or an exception occurred.
            IPasswd pwd = null;
            if (pwdForm.ShowDialog(this) == DialogResult.OK)
            {
               pwd = pwdForm.Password;
            }
            return pwd;
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"pwdCheck_OnRequestPassword\"", ex);
         }
         return null;
      }

      /// <summary>
      /// Event method: This event function is called from the CCT Library
      /// to set the password to an intercom server. 
      /// </summary>
      /// <param name="intercomServer">
      /// Contains the intercom server number and the intercom server password.
      /// </param>
      private void pwdCheck_OnISPassword(IISPasswd intercomServer)
      {
         try
         {
            if (this.InvokeRequired)
            {
               // Returns right away because the UI-thread call already stored the password.
               SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { intercomServer });
               return;
            }
            // New password
            if (this.intercomServerPasswords.ContainsKey(intercomServer.Number.Number) == true)
            {
               this.intercomServerPasswords.Remove(intercomServer.Number.Number);
            }

            // "0000" is stored when the library sends no password object.
            string password = "0000";
            if (intercomServer.Password != null)
            {
               password = intercomServer.Password.Password;
            }
            this.intercomServerPasswords.Add(intercomServer.Number.Number, password);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"pwdCheck_OnISPassword\"", ex);
         }
      }

      /// <summary>
      /// This function is called if the btnGetIntercomServers 
      /// button is pressed to query the network for intercom servers.
      /// </summary>
      private void bttnQueryNetwork_Click(object sender, System.EventArgs e)
      {
         // The old error list is cleared before a new network query.
         this.ShowErrorInfo = false;
         this.UpdateOnlineISs();
      }

      #endregion

      /// <summary>
      /// Gets the selected intercom servers
      /// </summary>
      /// <returns>A list of the selected intercom servers</returns>
      protected IList<IISNr> GetIntercomServers(State state)
      {
         IList<IISNr> intercomServersInState = new List<IISNr>();

         // Only the exact state given is matched; rows in other states are left out.
         foreach (DataSetISBase.ISBaseRow row in this.tableISBase)
         {
            if (row.State == (int)state)
            {
               intercomServersInState.Add(new ISNr(row.ISNr));
            }
         }

         return intercomServersInState;
      }
      /// <summary>
      /// This function is called to get selected intercom servers from their data grid.
      /// </summary>
      /// <returns>
      /// Its returns a list with intercom server numbers. 
      /// See IList[ISNr] and ISNr class.
      /// </returns>
      protected List<IISNr> GetSelectedIntercomServers()
      {
         return GetSelectedIntercomServers(false);
      }
      /// <summary>
      /// This function is called to get selected intercom servers from their data grid.
      /// </summary>
      /// <returns>
      /// Its returns a list with intercom server numbers. See IList[ISNr] and ISNr class.
      /// </returns>
      protected List<IISNr> GetSelectedIntercomServers(bool ignoreNewISs)
      {
         int[] selectedRows = this.gridViewISs.GetSelectedRows();
         List<IISNr> isList = new List<IISNr>();

         // Searching and select child rows of selected group rows
         SelectChildRows(selectedRows);

         // Again to get
         selectedRows = this.gridViewISs.GetSelectedRows();

         // If no rows are selected -> select all except offline and keine_update_moeglich and new
         if (selectedRows.Length == 0)
         {
            foreach (DataSetISBase.ISBaseRow row in tableISBase)
            {
               State state = (State)row.State;
               switch (state)
               {
                  case State.Offline:
                  case State.NotDownloadAble:
                     break;
                  default:
                     if (!ignoreNewISs || state != State.New)
                     {
                        isList.Add(new ISNr(row.ISNr));
                     }
                     break;
               }
            }
         }
         else
         {
            // Only selected row
            for (int i = 0; i < selectedRows.Length; i++)
            {
               // Group rows can still be in the selection and are skipped because they have no
               // data row.
               if (this.gridViewISs.IsDataRow(selectedRows[i]))
               {
                  DataSetISBase.ISBaseRow row = (DataSetISBase.ISBaseRow)this.gridViewISs.GetDataRow(selectedRows[i]);
                  switch ((State)row.State)
                  {
                     // An explicit selection also skips offline and not-downloadable servers, but
                     // keeps new ones whatever ignoreNewISs says.
                     case State.Offline:
                     case State.NotDownloadAble:
                        break;
                     default:
                        isList.Add(new ISNr(row.ISNr));
                        break;
                  }
               }
            }
         }
         return isList;
      }

      /// <summary>
      /// Sets the password
      /// </summary>
      /// <param name="isNr">Intercom server number in which the password get set</param>
      /// <returns>Set password</returns>
      protected string GetISPassword(IISNr isNr)
      {
         // Returns null when no password has been stored for this server.
         string password = null;
         this.intercomServerPasswords.TryGetValue(isNr.Number, out password);
         return password;
      }

      /// <summary>
      /// Sets the progress bar for a given intercom server number
      /// </summary>
      /// <param name="isNr">Number of intercom server for which you border the progress bar for</param>
      /// <param name="value">Length of progress</param>
      protected void SetISProgress(IISNr isNr, byte value)
      {
         this.tableISBase.SetISProgress(isNr, value);
      }

      /// <summary>
      /// Sets the information of the intercom server
      /// </summary>
      /// <param name="isNr">Number of intercom server in which the information are to set</param>
      /// <param name="blockNr">Number of block</param>
      /// <param name="versInfos">Information of intercom server (version)</param>
      /// <param name="comment">Error message if exists</param>
      protected void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
      {
         this.tableISBase.SetInfo(isNr, blockNr, versInfos, comment);
      }
  
      /// <summary>
      /// Sets the information of the intercom server
      /// </summary>
      /// <param name="isNr">Number of intercom server in which the information are to set</param>
      /// <param name="blockNr">Number of block</param>
      /// <param name="text">Overview information of intercom server (station name/SIS Version/SIS Serial number)</param>
      /// <param name="comment">Error message if exists</param>
      protected void SetInfo(IISNr isNr, IBlockNr blockNr, string text, string comment)
      {
         this.tableISBase.SetInfo(isNr, blockNr, text, comment);
      }      

      /// <summary>
      /// Gets the state of an intercom server specified by the intercom server number
      /// </summary>
      /// <param name="isNr">Intercom server number in which you need the state of</param>
      /// <returns>Returns the current state of the intercom server.</returns>
      protected State GetState(IISNr isNr)
      {
         return this.tableISBase.GetState(isNr);
      }

      /// <summary>
      /// Gets the last state of an intercom server specified by the intercom server number
      /// </summary>
      /// <param name="isNr">Intercom server number in which you need the last state of</param>
      /// <returns>Returns the last state of the intercom server.</returns>
      protected State GetLastState(IISNr isNr)
      {
         return this.tableISBase.GetLastState(isNr);
      }

      /// <summary>
      /// Sets the state of the intercom server
      /// </summary>
      /// <param name="isNr">Intercom server number in which state should be set</param>
      /// <param name="state">Set state to intercom server</param>
      protected void SetState(IISNr isNr, State state)
      {
         // A Failure does not replace a wrong password or cancelled password state in the table,
         // so the more precise reason stays visible; the overview control is still set to Failure.
         bool show = true;
         if (state == State.Failure)
         {
            State lastState = this.GetState(isNr);
            if (lastState == State.PasswordInputCanceled || lastState == State.WrongPassword)
            {
               show = false;
            }
         }
         if (show)
         {
            this.tableISBase.SetState(isNr, state, this.StateText(state));
         }
         this.SetISOverview(isNr, state);
      }

      /// <summary>
      /// Sets the state of the intercom server
      /// </summary>
      /// <param name="isNr">Intercom server number in which state should be set</param>
      /// <param name="state">Set state to intercom server</param>
      protected void SetState(IISNr isNr, State state, ushort counter)
      {
         // Same rule as the other overload, but the state text includes the counter in seconds.
         bool show = true;
         if (state == State.Failure)
         {
            State lastState = this.GetState(isNr);
            if (lastState == State.PasswordInputCanceled || lastState == State.WrongPassword)
            {
               show = false;
            }
         }
         if (show)
         {
            this.tableISBase.SetState(isNr, state, this.StateTextWithCounter(state, counter));
         }
         this.SetISOverview(isNr, state);
      }

      /// <summary>
      /// Set the information about, that a IS needs a restart.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      /// <param name="needed">True, need a restart.</param>
      protected void SetRestartNeeded(IISNr isNr, bool needed)
      {
         this.tableISBase.SetRestartNeeded(isNr, needed);
      }

      /// <summary>
      /// Get the information about that is IS a restart.
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      /// <returns>True, if the IS need a restart. Otherwise false.</returns>
      protected bool GetRestartNeeded(IISNr isNr)
      {
         return this.tableISBase.GetRestartNeeded(isNr);
      }
      /// <summary>
      /// Sets the state of the intercom server to Fail
      /// </summary>
      /// <param name="isNr">Intercom server number in which state should be fail</param>
      protected void SetFail(IISNr isNr)
      {
         this.SetState(isNr, State.Failure);
         // SetState already updated the overview; this sets Failure again even when the table kept
         // a password state.
         this.SetISOverview(isNr, State.Failure);
         // A failed server's progress goes back to 0.
         this.tableISBase.SetISProgress(isNr, 0);
      }

      /// <summary>
      /// Sets the progress 
      /// </summary>
      /// <param name="value">Wanted length of progress.</param>
      protected void SetProgress(byte value)
      {
         if (this.InvokeRequired)
         {
            SetProgressDelegate d = this.SetProgress;
            this.Invoke(d, new object[] { value });
         }
         else
         {
            // Position takes the byte as is; the bar's range is not set in this class.
            this.progressFull.Position = value;
         }
      }

      /// <summary>
      /// Updates the OnlineISs table. Query a network for intercom servers
      /// </summary>
      protected void UpdateOnlineISs()
      {
         // The library may return null, and then UpdateISs leaves the table unchanged.
         IOnlineIntercomServers isOnlineIntercomServers = isBase.GetOnlineIntercomServers();

         // Update list 
         this.UpdateISs(isOnlineIntercomServers);

         // Select reached and new ISs
         this.SelectNewOrReachedISs();
      }

      /// <summary>
      /// Sets an error string in the gridOutput window.
      /// </summary>
      /// <param name="isNr">Intercom server which produces an error</param>
      /// <param name="errorText">Error description</param>
      protected void AddErrorInfo(IISNr isNr, string errorText)
      {
         this.errorInfo.Add(isNr, errorText);
      }

      /// <summary>
      /// Sets value for ISOverview.
      /// </summary>
      /// <param name="value">TypeValue, which should be set.</param>
      protected void SetISOverview(ITypeValueDetail value)
      {
         this.isOverviewControl.SetTypeValue(value);
      }

      /// <summary>
      /// Sets type of ISOverview
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      /// <param name="type">Type of ISOverview</param>
      protected void SetISType(IISNr isNr, IntercomServerTypes type)
      {
          this.tableISBase.SetISType(isNr, type);
      }
      /// <summary>
      /// Sets state of ISOverview
      /// </summary>
      /// <param name="isNr">Intercom server number</param>
      /// <param name="state">Type of ISOverview</param>
      protected void SetISOverview(IISNr isNr, State state)
      {
         // States not listed here, including the managed restart and data-sent states, show as Ok
         // in the overview.
         TypeValueState client = TypeValueState.Ok;
         switch (state)
         {
            case State.Connected:
               client = TypeValueState.Reached;
               break;
            case State.Modified:
               client = TypeValueState.Ok;
               break;
            case State.New:
               client = TypeValueState.Reached;
               break;
            case State.Offline:
            case State.NotDownloadAble:
               client = TypeValueState.Offline;
               break;
            case State.Ok:
               client = TypeValueState.Ok;
               break;
            case State.Reached:
               client = TypeValueState.Reached;
               break;
            case State.Receiving:
            case State.Sending:
            case State.SisMasterDataNotReceived:
               client = TypeValueState.Work;
               break;
            case State.WrongPassword:
            case State.PasswordInputCanceled:
            case State.Failure:
               client = TypeValueState.Failure;
               break;
            case State.Warning:
            case State.WrongISVersion:
            case State.WrongISType:
            case State.SafeMode:
               client = TypeValueState.Warning;
               break;
         }
         this.isOverviewControl.SetTypeValue(new TypeValue(isNr, client));
      }

      /// <summary>
      /// Delegate to enable or disable ui controls
      /// </summary>
      private delegate void EnableControlsDelegate(bool enable);

      /// <summary>
      /// Enable or disable ui elements of the form.
      /// </summary>
      /// <param name="enable"></param>
      /// Values:
      /// true, enable UI elements of the form.
      /// false, disable UI elements of the form.
      protected virtual void EnableControls(bool enable)
      {
         if (this.InvokeRequired)
         {
            EnableControlsDelegate d = this.EnableControls;
		   	this.Invoke(d, new object[] {enable});
         }
         else
         {
            // Only the query button is disabled while working; the close button stays active and
            // its text changes to the cancel text, because closing during work cancels the run.
            this.bttnQueryNetwork.Enabled       = enable;
            if (enable)
            {
               this.bttnClose.Text = MultiLang.Text("XtraFormISBase.bttnClose.Text");
            }
            else
            {
               this.bttnClose.Text = MultiLang.Text("XtraFormISBase.bttnCancel.Text");
            }
         }
      }

      protected delegate void SetFocusDelegate();  

      protected void FocusToClose()
      {
         if (this.InvokeRequired)
         {
            SetFocusDelegate d = this.FocusToClose;
            this.Invoke(d);
         }
         else
         {
            this.bttnClose.Focus();
         }
      }

      /// <summary>
      /// Registers all Events of passed object. The  
      /// messages are handled by the functions in this class.
      /// </summary>
      protected virtual void RegisterOnEvents()
      {
         // Both event sources are optional and are only wired up when a subclass has set them
         // through BaseMsgs or PasswordCheck.
         if (this.addInMsgs != null)
         {
            // Callback from the CCT library
            this.addInMsgs.OnCommunicationReConnect += this.addInMsgs_OnCommunicationReConnect;
            ((IAddInBase)this.addInMsgs).OnCommunicationError += this.addInMsgs_OnCommunicationError;
            this.addInMsgs.OnISInfo += this.addInMsgs_OnISInfo;
            this.addInMsgs.OnISProgress += this.addInMsgs_OnISProgress;
            this.addInMsgs.OnISDataSended += this.addInMsgs_OnISDataSended;
            ((IAddInBase)this.addInMsgs).OnProgress += this.addInMsgs_OnProgress;
            this.addInMsgs.OnISFail += this.addInMsgs_OnISFail;
            this.addInMsgs.OnISFinished += this.addInMsgs_OnISFinished;
            this.addInMsgs.OnISContinue += this.addInMsgs_OnISContinue;
            this.addInMsgs.OnISWarning += this.addInMsgs_OnISWarning;
            this.addInMsgs.OnISOk += this.addInMsgs_OnISOk;

            // Callback to inform additional restart process
            this.addInMsgs.OnManagedRestartWaitForRestart += this.addInMsgs_OnManagedRestartWaitForRestart;
            this.addInMsgs.OnManagedRestartConfigChangedByClientRestart += this.addInMsgs_OnManagedRestartConfigChangedByClientRestart;
            this.addInMsgs.OnManagedRestartConfigChangedWithoutRestart += this.addInMsgs_OnManagedRestartConfigChangedWithoutRestart;
            this.addInMsgs.OnManagedRestartConfigHasNotChanged += this.addInMsgs_OnManagedRestartConfigHasNotChanged;
            this.addInMsgs.OnManagedRestartConfigHasChanged += this.addInMsgs_OnManagedRestartConfigHasChanged;
            this.addInMsgs.OnManagedRestartRestartCanceled += this.addInMsgs_OnManagedRestartRestartCanceled;
						this.addInMsgs.OnManagedRestartRestarting += this.addInMsgs_OnManagedRestartRestarting;
			   	// This handler is added here and removed again in UnregisterOnEvents.
			   	this.addInMsgs.OnManagedRestartWaitForRestartInfo += addInMsgs_OnManagedRestartWaitForRestartInfo;
               
         }
         if (this.pwdCheck != null)
         {
            // Callback from all XtraForm instances after connection to intercom server is established
            this.pwdCheck.OnISFailPassword += this.pwdCheck_OnISFailPassword;
            this.pwdCheck.OnRequestPassword += this.pwdCheck_OnRequestPassword;
            this.pwdCheck.OnISPassword += this.pwdCheck_OnISPassword;
         }
      }

	 private void addInMsgs_OnManagedRestartWaitForRestartInfo(IISNr isNr)
	 {
		 try
		 {
			 if (this.InvokeRequired)
			 {
				 SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
			 }
			 else
			 {
				 this.SetState(isNr, State.ManagedRestartWaitForRestartInfo);
			 }
		 }
		 catch (Exception ex)
		 {
			 Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartWaitForRestartInfo\"!", ex);
		 }
	 }

	 private void addInMsgs_OnISDataSended(IISNr isNr, byte value)
	 {
		 try
		 {
			 if (this.InvokeRequired)
			 {
				 SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, value });
			 }
			 else
			 {
				 // Sent data is shown as a full bar whatever value the library reports.
				 this.SetISProgress(isNr, 100);
				 this.SetState(isNr, State.ISDataSended);
			 }
		 }
		 catch (Exception ex)
		 {
			 Logger.Error("Exception in methode \"addInMsgs_OnISDataSended\"!", ex);
		 }
	 }

      /// <summary>
      /// Removes all Events of this class.
      /// </summary>
      protected virtual void UnregisterOnEvents()
      {
         if (this.addInMsgs != null)
         {
            // Callback from the CCT library
            this.addInMsgs.OnCommunicationReConnect -= this.addInMsgs_OnCommunicationReConnect;
            ((IAddInBase)this.addInMsgs).OnCommunicationError -= this.addInMsgs_OnCommunicationError;
            this.addInMsgs.OnISInfo -= this.addInMsgs_OnISInfo;
            this.addInMsgs.OnISProgress -= this.addInMsgs_OnISProgress;
            this.addInMsgs.OnISDataSended -= this.addInMsgs_OnISDataSended;
            ((IAddInBase)this.addInMsgs).OnProgress -= this.addInMsgs_OnProgress;
            this.addInMsgs.OnISFail -= this.addInMsgs_OnISFail;
            this.addInMsgs.OnISFinished -= this.addInMsgs_OnISFinished;
            this.addInMsgs.OnISContinue -= this.addInMsgs_OnISContinue;
            this.addInMsgs.OnISWarning -= this.addInMsgs_OnISWarning;
            this.addInMsgs.OnISOk -= this.addInMsgs_OnISOk;

            // Callback to inform additional restart process
            this.addInMsgs.OnManagedRestartWaitForRestart -= this.addInMsgs_OnManagedRestartWaitForRestart;
            this.addInMsgs.OnManagedRestartConfigChangedByClientRestart -= this.addInMsgs_OnManagedRestartConfigChangedByClientRestart;
            this.addInMsgs.OnManagedRestartConfigChangedWithoutRestart -= this.addInMsgs_OnManagedRestartConfigChangedWithoutRestart;
            this.addInMsgs.OnManagedRestartConfigHasNotChanged -= this.addInMsgs_OnManagedRestartConfigHasNotChanged;
            this.addInMsgs.OnManagedRestartConfigHasChanged -= this.addInMsgs_OnManagedRestartConfigHasChanged;
            this.addInMsgs.OnManagedRestartRestartCanceled -= this.addInMsgs_OnManagedRestartRestartCanceled;
            this.addInMsgs.OnManagedRestartRestarting -= this.addInMsgs_OnManagedRestartRestarting;
            this.addInMsgs.OnManagedRestartWaitForRestartInfo -= addInMsgs_OnManagedRestartWaitForRestartInfo;
         }
         if (this.pwdCheck != null)
         {
            // Callback from all XtraForm instances after connection to intercom server is established
            this.pwdCheck.OnISFailPassword -= this.pwdCheck_OnISFailPassword;
            this.pwdCheck.OnRequestPassword -= this.pwdCheck_OnRequestPassword;
            this.pwdCheck.OnISPassword -= this.pwdCheck_OnISPassword;
         }
      }

      /// <summary>
      /// Gets the text of the state which should displayed in the intercom server list
      /// </summary>
      /// <param name="state">The state of the intercom server</param>
      /// <returns>Text which should be displayed in the intercom server list</returns>
      protected string StateText(State state)
      {
         // The state name is used as part of the translation key, so renaming a State value
         // changes which text is found.
         return MultiLang.Text("CCT.States." + state.ToString());
      }

      protected string StateTextWithCounter(State state, ushort counter)
      {
         // Example: a counter of 30 gives the translated state name, ": 30 " and the short seconds
         // unit.
         return MultiLang.Text("CCT.States." + state) + ": " + counter + " " + MultiLang.Text("TimeUnit.SecondsShort");
      }

      private void timerResetProgress_Elapsed(object sender, ElapsedEventArgs e)
      {
         timerResetProgress.Stop();
      }

      private void btnErrorInfo_Click(object sender, EventArgs e)
      {
         this.errorInfo.Show();
      }

      private void SelectChildRows(int[] selectedRows)
      {
         for (int i = 0; i < selectedRows.Length; i++)
         {
            int rowID = selectedRows[i];
            if (this.gridViewISs.IsGroupRow(rowID))
            {
               SelectChildRows(rowID);
            }
         }
      }

      /// <summary>
      /// Selects all rows of the data grid that are child rows of this row.
      /// Is called recursively for all child group rows of this row.
      /// </summary>
      /// <param name="rowHandle">The group row which child rows to select.</param>
      private void SelectChildRows(int rowHandle)
      {
         // Nested groups are walked recursively so that only data rows end up selected.
         for (int i = 0; i < this.gridViewISs.GetChildRowCount(rowHandle); i++)
         {
            int childRowHandle = this.gridViewISs.GetChildRowHandle(rowHandle, i);
            if (this.gridViewISs.IsGroupRow(childRowHandle))
            {
               SelectChildRows(childRowHandle);
            }
            else
            {
               this.gridViewISs.SelectRow(childRowHandle);
            }
         }
      }

      /// <summary>
      /// Adds the online intercom server to the list of intercom servers
      /// </summary>
      /// <param name="onlineIS">Add this intercom server to list</param>
      private void AddOnlineISToTable(IOnlineIntercomServer onlineIS)
      {
         // New online servers get the state set by the subclass through DefaultISState.
         State state = this.DefaultISState;
         this.tableISBase.AddISRow(onlineIS.ISNr, null,
            "", state, this.StateText(state), string.Empty, IntercomServerTypes.Unknown);
         this.SetISOverview(onlineIS.ISNr, state);
      }

      /// <summary>
      /// Style conditions to the data grid view, so that the intercom servers get different colors when they are in
      /// different states
      /// </summary>
      private void StyleConditions()
      {
         StyleFormatCondition condition;

         // Offline
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.Offline));
         condition.Appearance.BackColor = Color.LightGray;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // Failure
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.Failure));
         condition.Appearance.BackColor = Color.Red;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // WrongPassword
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.WrongPassword));
         condition.Appearance.BackColor = Color.Red;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // PasswordInputCanceled
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.PasswordInputCanceled));
         condition.Appearance.BackColor = Color.Red;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // Warning
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.Warning));
         condition.Appearance.BackColor = Color.Yellow;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // Wrong IS Version
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.WrongISVersion));
         condition.Appearance.BackColor = Color.Orange;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // Safe mode
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.SafeMode));
         condition.Appearance.BackColor = Color.Magenta;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);

         // Wrong IS Type (e.g. mix of SCenter with IPxxx)
         condition = new StyleFormatCondition(DevExpress.XtraGrid.FormatConditionEnum.Equal, this.gridColState, null, this.StateText(State.WrongISType));
         condition.Appearance.BackColor = Color.Orange;
         condition.ApplyToRow = true;
         this.gridViewISs.FormatConditions.Add(condition);
      }

      /// <summary>
      /// Selects the new or reached intercom servers
      /// </summary>
      private void SelectNewOrReachedISs()
      {
         // Selection changes are batched between BeginSelection and EndSelection so the grid
         // redraws once.
         this.gridViewISs.ClearSelection();
         this.gridViewISs.BeginSelection();

         // First find any modified servers.
         bool modified = false;
         for (int i = 0; i < this.gridViewISs.RowCount; i++)
         {
            if (this.gridViewISs.IsDataRow(i))
            {
               DataSetISBase.ISBaseRow row = (DataSetISBase.ISBaseRow)this.gridViewISs.GetDataRow(i);
               if (row.State == (int)State.Modified)
               {
                  modified = true;
                  break;
               }
            }
         }
         for (int i = 0; i < this.gridViewISs.RowCount; i++)
         {
            if (this.gridViewISs.IsDataRow(i))
            {
               DataSetISBase.ISBaseRow row = (DataSetISBase.ISBaseRow)this.gridViewISs.GetDataRow(i);
               State state = (State)row.State;
               if (modified)
               {
                  // Select all modified ISs
                  if (state == State.Modified)
                  {
                     this.gridViewISs.SelectRow(i);
                  }
               }
               else
               {
                  // Select the reached IS and all new intercom servers if selecNewISs is true
                  if (state == State.Reached || (state == State.New && this.selectNewISs))
                  {
                     this.gridViewISs.SelectRow(i);
                  }
               }
            }
         }
         this.gridViewISs.EndSelection();
      }

      /// <summary>
      /// Selects the given intercom servers
      /// </summary>
      /// <param name="isList">List of intercom servers to be selected</param>
      protected void SelectIsForRestart(IList<IISNr> isList)
      {
         try
         {
            this.gridViewISs.ClearSelection();
            this.gridViewISs.BeginSelection();

            for (int i = 0; i < this.gridViewISs.RowCount; i++)
            {
               if (this.gridViewISs.IsDataRow(i))
               {
                  DataSetISBase.ISBaseRow row = (DataSetISBase.ISBaseRow)this.gridViewISs.GetDataRow(i);
                  for (int j = 0; j < isList.Count; j++)
                  {
                     // A server is selected when its number appears anywhere in the list.
                     if (row.ISNr == isList[j].Number)
                     {
                        this.gridViewISs.SelectRow(i);
                        break;
                     }
                  }
               }
            }

         }
         catch (Exception ex)
         {
            Logger.Error("Exception in methode \"SelectIsForRestart\"", ex);
         }
         finally
         {
            this.gridViewISs.EndSelection();
         }
      }

      /// <summary>
      /// Updates the ISs
      /// </summary>
      /// <param name="onlineISs">List of online intercom servers</param>
      private void UpdateISs(IOnlineIntercomServers onlineISs)
      {
         if (onlineISs == null)
         {
            return;
         }

         // Foreach online intercom server, check if it is in list, if not add it
         foreach (IOnlineIntercomServer isOn in onlineISs)
         {
            if (isOn.IsOnline == true)
            {
               bool existsInList = false;
               foreach (DataSetISBase.ISBaseRow row in tableISBase)
               {
                  if (row.ISNr == isOn.ISNr.Number)
                  {
                     //Only for IS`s that are not loaded from a file modify status
                     if (row.State == (int)State.Offline || row.State == (int)State.Ok || row.State == (int)State.Failure)
                     {
                        tableISBase.SetState(isOn.ISNr, State.Reached, this.StateText(State.Reached));
                        this.SetISOverview(isOn.ISNr, State.Reached);
                     }
                     existsInList = true;
                     break;
                  }
               }
               if (existsInList == false)
               {
                  this.AddOnlineISToTable(isOn);
               }
            }
         }

         // Foreach intercom server in the list, check, if it is online, if not set to offline
         ISNr isNr = new ISNr();
         foreach (DataSetISBase.ISBaseRow row in tableISBase)
         {
            isNr.Number = row.ISNr;
            IOnlineIntercomServer isOn = onlineISs.GetAt(isNr);
            // Rows missing from the online list or marked not online become Offline, rows loaded
            // from a file included.
            if (isOn == null || isOn.IsOnline == false)
            {
               tableISBase.SetState(isNr, State.Offline, this.StateText(State.Offline));
               this.SetISOverview(isNr, State.Offline);
            }
         }
      }

      /// <summary>
      /// Saves the layout of the window. Layout file name from LayoutXMLFile class member.
      /// </summary>
      private void SaveLayout()
      {
         // The layout is kept per user in the local app data folder under the name in LayoutFile,
         // so subclasses that set another name keep separate layouts.
         string path = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFile);
         this.gridViewISs.SaveLayoutToXml(path);
      }

      /// <summary>
      /// Restores the layout of the window. Layout file name from LayoutXMLFile class member.
      /// </summary>
      private void RestoreLayout()
      {
         string path = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFile);
         // On first start there is no layout file and the designer layout is used.
         if (File.Exists(path) == true)
         {
            this.gridViewISs.RestoreLayoutFromXml(path);
         }
      }

      /// <summary>
      /// Clean up any resources being used.
      /// </summary>
      /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
      protected override void Dispose(bool disposing)
      {
         if (disposing && (components != null))
         {
            components.Dispose();
         }

         base.Dispose(disposing);
      }

      /// <summary>
      /// Required method for Designer support - do not modify
      /// the contents of this method with the code editor.
      /// </summary>
      private void InitializeComponent()
      {
         ComponentResourceManager resources = new ComponentResourceManager(typeof(XtraFormISBase));
         this.gridControlISs = new DevExpress.XtraGrid.GridControl();
         this.gridViewISs = new DevExpress.XtraGrid.Views.Grid.GridView();
         this.gridColProgress = new DevExpress.XtraGrid.Columns.GridColumn();
         this.repositoryItemProgress = new DevExpress.XtraEditors.Repository.RepositoryItemProgressBar();
         this.gridColState = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColBlockNr = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColISNr = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColISType = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColVersion = new DevExpress.XtraGrid.Columns.GridColumn();
         this.gridColModified = new DevExpress.XtraGrid.Columns.GridColumn();
         this.bttnQueryNetwork = new DevExpress.XtraEditors.SimpleButton();
         this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
         this.lblProgressFull = new DevExpress.XtraEditors.LabelControl();
         this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel();
         this.progressFull = new DevExpress.XtraEditors.ProgressBarControl();
         this.btnErrorInfo = new DevExpress.XtraEditors.SimpleButton();
         this.isOverviewControl = new Lanbevel.Communication.CommunicationCCT.ISOverviewControl();
         this.lblCaption = new DevExpress.XtraEditors.LabelControl();
         ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgress)).BeginInit();
         ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
         this.SuspendLayout();
         // 
         // gridControlISs
         // 
         resources.ApplyResources(this.gridControlISs, "gridControlISs");
         this.gridControlISs.MainView = this.gridViewISs;
         this.gridControlISs.Name = "gridControlISs";
         this.gridControlISs.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemProgress});
         this.gridControlISs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISs});
         // 
         // gridViewISs
         // 
         this.gridViewISs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColProgress,
            this.gridColState,
            this.gridColBlockNr,
            this.gridColISNr,
            this.gridColISType,
            this.gridColName,
            this.gridColVersion,
            this.gridColModified});
         this.gridViewISs.CustomizationFormBounds = new System.Drawing.Rectangle(855, 674, 216, 183);
         this.gridViewISs.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.RowFocus;
         this.gridViewISs.GridControl = this.gridControlISs;
         this.gridViewISs.Name = "gridViewISs";
         this.gridViewISs.OptionsBehavior.AutoExpandAllGroups = true;
         this.gridViewISs.OptionsBehavior.Editable = false;
         this.gridViewISs.OptionsSelection.EnableAppearanceFocusedCell = false;
         this.gridViewISs.OptionsSelection.MultiSelect = true;
         // 
         // gridColProgress
         // 
         resources.ApplyResources(this.gridColProgress, "gridColProgress");
         this.gridColProgress.ColumnEdit = this.repositoryItemProgress;
         this.gridColProgress.FieldName = "Progress";
         this.gridColProgress.Name = "gridColProgress";
         // 
         // repositoryItemProgress
         // 
         this.repositoryItemProgress.Name = "repositoryItemProgress";
         this.repositoryItemProgress.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
         this.repositoryItemProgress.ShowTitle = true;
         // 
         // gridColState
         // 
         resources.ApplyResources(this.gridColState, "gridColState");
         this.gridColState.FieldName = "StateText";
         this.gridColState.Name = "gridColState";
         // 
         // gridColBlockNr
         // 
         this.gridColBlockNr.AppearanceCell.Options.UseTextOptions = true;
         this.gridColBlockNr.AppearanceCell.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
         resources.ApplyResources(this.gridColBlockNr, "gridColBlockNr");
         this.gridColBlockNr.FieldName = "BlockNr";
         this.gridColBlockNr.Name = "gridColBlockNr";
         // 
         // gridColISNr
         // 
         resources.ApplyResources(this.gridColISNr, "gridColISNr");
         this.gridColISNr.FieldName = "ISNr";
         this.gridColISNr.Name = "gridColISNr";
         // 
         // gridColISType
         // 
         resources.ApplyResources(this.gridColISType, "gridColISType");
         this.gridColISType.FieldName = "ISType";
         this.gridColISType.Name = "gridColISType";
         this.gridColISType.OptionsColumn.AllowShowHide = false;
         // 
         // gridColName
         // 
         resources.ApplyResources(this.gridColName, "gridColName");
         this.gridColName.FieldName = "Name";
         this.gridColName.Name = "gridColName";
         // 
         // gridColVersion
         // 
         resources.ApplyResources(this.gridColVersion, "gridColVersion");
         this.gridColVersion.FieldName = "VersionPassword";
         this.gridColVersion.Name = "gridColVersion";
         // 
         // gridColModified
         // 
         resources.ApplyResources(this.gridColModified, "gridColModified");
         this.gridColModified.FieldName = "Modified";
         this.gridColModified.Name = "gridColModified";
         // 
         // bttnQueryNetwork
         // 
         resources.ApplyResources(this.bttnQueryNetwork, "bttnQueryNetwork");
         this.bttnQueryNetwork.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnQueryNetwork.Appearance.Font")));
         this.bttnQueryNetwork.Appearance.Options.UseFont = true;
         this.bttnQueryNetwork.Name = "bttnQueryNetwork";
         this.bttnQueryNetwork.Click += new System.EventHandler(this.bttnQueryNetwork_Click);
         // 
         // bttnClose
         // 
         resources.ApplyResources(this.bttnClose, "bttnClose");
         this.bttnClose.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnClose.Appearance.Font")));
         this.bttnClose.Appearance.Options.UseFont = true;
         this.bttnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         this.bttnClose.Name = "bttnClose";
         // 
         // lblProgressFull
         // 
         resources.ApplyResources(this.lblProgressFull, "lblProgressFull");
         this.lblProgressFull.Name = "lblProgressFull";
         // 
         // lookAndFeel
         // 
         this.lookAndFeel.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
         // 
         // progressFull
         // 
         resources.ApplyResources(this.progressFull, "progressFull");
         this.progressFull.Name = "progressFull";
         this.progressFull.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Solid;
         this.progressFull.Properties.ShowTitle = true;
         // 
         // btnErrorInfo
         // 
         resources.ApplyResources(this.btnErrorInfo, "btnErrorInfo");
         this.btnErrorInfo.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnErrorInfo.Appearance.Font")));
         this.btnErrorInfo.Appearance.Options.UseFont = true;
         this.btnErrorInfo.Name = "btnErrorInfo";
         this.btnErrorInfo.Click += new System.EventHandler(this.btnErrorInfo_Click);
         // 
         // isOverviewControl
         // 
         resources.ApplyResources(this.isOverviewControl, "isOverviewControl");
         this.isOverviewControl.ISOnly = true;
         this.isOverviewControl.Name = "isOverviewControl";
         this.isOverviewControl.ShowOfflineColumn = true;
         this.isOverviewControl.ShowPreparedColumn = false;
         this.isOverviewControl.ShowSelectedColumn = false;
         this.isOverviewControl.WorkColumnCaption = Lanbevel.Communication.CommunicationCCT.WorkColumnCaption.Downloading;
         // 
         // lblCaption
         // 
         resources.ApplyResources(this.lblCaption, "lblCaption");
         this.lblCaption.Appearance.BackColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.BackColor")));
         this.lblCaption.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("lblCaption.Appearance.Font")));
         this.lblCaption.Appearance.ForeColor = ((System.Drawing.Color)(resources.GetObject("lblCaption.Appearance.ForeColor")));
         this.lblCaption.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
         this.lblCaption.Name = "lblCaption";
         // 
         // XtraFormISBase
         // 
         this.CancelButton = this.bttnClose;
         resources.ApplyResources(this, "$this");
         this.Controls.Add(this.lblCaption);
         this.Controls.Add(this.isOverviewControl);
         this.Controls.Add(this.btnErrorInfo);
         this.Controls.Add(this.progressFull);
         this.Controls.Add(this.lblProgressFull);
         this.Controls.Add(this.bttnClose);
         this.Controls.Add(this.bttnQueryNetwork);
         this.Controls.Add(this.gridControlISs);
         this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
         this.LookAndFeel.UseDefaultLookAndFeel = false;
         this.MinimizeBox = false;
         this.Name = "XtraFormISBase";
         this.ShowIcon = false;
         this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISBase_FormClosing);
         this.Load += new System.EventHandler(this.XtraFormISBase_Load);
         ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.repositoryItemProgress)).EndInit();
         ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
         this.ResumeLayout(false);
         this.PerformLayout();

      }
      #region Events

      /// <summary>
      /// Eventhandler of the XtraFormISBase Load event. Initializes the dialog, i.e. loads the CCTFile if
      /// the user has selected a file. Loads the style conditions for the GridControl. Restores the dialog
      /// layout.
      /// </summary>
      private void XtraFormISBase_Load(object sender, System.EventArgs e)
      {
         try
         {
            // Neccessary, if different colors should possible
            DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

            // BeginUpdate is paired with EndUpdate below; an exception in between leaves the grid
            // locked.
            gridControlISs.BeginUpdate();

            DevExpress.Skins.SkinManager.EnableFormSkins();
            DevExpress.Skins.SkinManager.Default.RegisterAssembly(typeof(DevExpress.UserSkins.LanbevelBlack).Assembly);

            if (showPassword)
            {
               gridColVersion.Caption = MultiLang.Text("XtraFormISBase.gridColPassword.Caption");
            }

            StyleConditions();

            // Load CCT file, if file name is set
            if (fileName != null && File.Exists(fileName))
            {
               CCTFile cctFile = new CCTFile(isBase.SettingsCCT.CCTVersion);
               // A file that fails to load closes the form before any server is listed.
               if (false == cctFile.Load(fileName))
               {
                  XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("XtraFormISBase.FileOpenError"), MultiLang.Text("Failure"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                  Close();
                  return;
               }
               storage = cctFile.Storage;
            }
 
            // Add IOnlineIntercomServers to the gui
            IOnlineIntercomServers isOnlineIntercomServers = isBase.GetOnlineIntercomServers();
            // When the library has no online list, the list set by the subclass is used; it can
            // still be null, and then every stored server stays offline.
            if (isOnlineIntercomServers == null) // If intercom server not available from CCT-Library.
            {
               isOnlineIntercomServers = this.onlineOnlineIntercomServers; // this from customer-specific XtraForm instance.
               if (isOnlineIntercomServers == null)
                  Logger.Warn("GetOnlineIntercomServers returned null. Called from XtraFormISBase_Load.");
            }

            // BeginLoadData turns off notifications and constraints while rows are added, until
            // EndLoadData.
            this.tableISBase.BeginLoadData();
            this.tableISBase.Clear();
            if (storage != null && storage.IntercomServers != null)
            {
               this.Text += "  " + this.FileNameWithoutPath;

               foreach (StorageIntercomServer isStored in storage.IntercomServers)
               {
                  if (isStored == null)
                  {
                     continue;
                  }

                  // Stored servers without both version entries are skipped entirely.
                  if (isStored.Version == null && isStored.SISVersion == null)
                  {
                     continue;
                  }

                  string comment = "";
                  State state = State.Offline;
                  string versionInfo = String.Empty;

                  if (isStored.Comment != null)
                     comment = isStored.Comment;

                  IOnlineIntercomServer onlineIS = null;
                  if (isOnlineIntercomServers != null)
                     onlineIS = isOnlineIntercomServers.GetAt(isStored.Number);

                  if (onlineIS != null && onlineIS.IsOnline)
                  {
                     state = State.Reached;
                  }

                  // In password mode the version column shows the password, so no version text is
                  // built here.
                  if (showPassword == false)
                  {
                     if (isStored.Version != null)
                     {
                        if(isStored.Type == IntercomServerTypes.IPko)
                        {
                           // When the stored SIS version text is empty it is fetched from the
                           // library with the stored serial number, and written back into both
                           // version entries of the stored record.
                           if(isStored.Version.SISVersionString == String.Empty)
                           {
                                 // Convert.ToUInt32 throws when the serial number is not a valid
                                 // number, and the outer catch ends the whole load.
                                 uint serialNr = Convert.ToUInt32(isStored.SerialNr);
                                 string sisVersion = isBase.GetSisVersionObject(isStored.Number, serialNr);
                                 if (!String.IsNullOrEmpty(sisVersion))
                                 {
                                       versionInfo = sisVersion;
                                       isStored.Version.SISVersionString = sisVersion;
                                       if (isStored.SISVersion != null)
                                          isStored.SISVersion.SISVersionString = sisVersion;
                                 
                                 }
                                 else if (isStored.SISVersion != null && isStored.SISVersion.ToString() != String.Empty)
                                 {
                                       // If nothing could be fetched, both versions are joined
                                       // with " / ", e.g. "A / B".
                                       versionInfo =  isStored.Version.ToString() + " / " + isStored.SISVersion.ToString();
                                 }
                           }
                           else
                           {
                              versionInfo = isStored.Version.SISVersionString;  
                           }
                        }
                        else
                        {
                           
                              versionInfo = isStored.Version.ToString();
                        }
                        
                     }
                     else
                     {
                        // A server without a version record stops the whole load and closes the
                        // form.
                        XtraMessageBox.Show(this.lookAndFeel.LookAndFeel, MultiLang.Text("XtraFormISBase.WrongISVersion"), MultiLang.Text("Failure"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        Close();
                        return;
                     }
                  }

                  this.tableISBase.AddISRow(isStored.Number, isStored.BlockNr,
                     comment, state, StateText(state), versionInfo, isStored.Type);

                  this.SetISOverview(isStored.Number, state);
               }
            }
            this.tableISBase.EndLoadData();

            // Update the list with the online intercom servers
            UpdateISs(isOnlineIntercomServers);

            gridControlISs.EndUpdate();
            // Grouping by state makes the rows appear under group headers, which is why selections
            // have to expand groups.
            gridColState.Group();
            gridControlISs.ForceInitialize();

            // Select reached intercom servers
            SelectNewOrReachedISs();

            // Restore the layout of the dialog
            RestoreLayout();

            // Hide ISType column
            this.ShowISTypeColumn(false);
         }
         catch (Exception ex)
         {
            Logger.Error("Exception loading XtraFormISBase occured.", ex);
         }
      }

      /// <summary>
      /// Eventhandler of the FormClosing event of the XtraFormISBase Form.
      /// </summary>
      private void XtraFormISBase_FormClosing(object sender, FormClosingEventArgs e)
      {
         //Cancel if working
         if (this.working == true)
         {
            ((IAddInBase)this.addInMsgs).Cancel();
            e.Cancel = true;
            return;
         }

         // Saves the IS in a storage if the file name has not been set.
         if (this.SaveStorage == true && this.Storage != null && this.Storage.IntercomServers.Count > 0)
         {
            // Without a file name the user is asked for one; cancelling that dialog keeps the form
            // open and saves nothing.
            if (String.IsNullOrEmpty(this.FileName))
            {
               FileDialogSettings settings = new FileDialogSettings(true, "CCT");
               settings.AddFilter("CCT", "CCT-Files");

               string strFile;
               if (FileDialogs.SaveFileDialog(settings, out strFile) == false)
               {
                  e.Cancel = true;
                  return;
               }
               else
               {
                  this.FileName = strFile;
               }
            }

            timerResetProgress.Stop();

            CCTFile cctFile = new CCTFile(isBase.SettingsCCT.CCTVersion);
            cctFile.Storage = this.Storage;
            // The storage is written in the CCT version from the library settings.
            cctFile.Save(this.FileName, true);
         }

         // Save the state of the dialog
         SaveLayout();
      }
      #endregion
   }
   #pragma warning restore 1591
}
