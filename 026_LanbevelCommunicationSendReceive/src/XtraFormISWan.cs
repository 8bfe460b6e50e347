/*
 * Lists the WAN regions reported by the communication layer in a grid and lets the user connect to
 * one or disconnect. A query or connect sets WorkingOn, which locks the buttons and turns Close
 * into Cancel. It then subscribes the form to the ISWanMsgs events and starts the request on
 * isWan. The handlers move onto the UI thread and update row states in tableISWan; OnFinished
 * unsubscribes and resets WorkingOn. PasswordText caches each IS number's password and returns a
 * numbered label for it. On close, the current region is copied into ConnectedWANRegion and the
 * grid layout is saved.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using Lanbevel.Utils.Misc;

using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.UserSkins;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

using CCT = Lanbevel.Communication.CommunicationCCT;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
  public class XtraFormISWan : DevExpress.XtraEditors.XtraForm, ITextTranslation
  {
    #region private variables
    private static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("Communication");
    private ISWan isWan;
    /// <summary>
    /// Set only in FormClosing: a copy of currentWANRegion taken on close, or null if no region was
    /// current then.
    /// </summary>
    private ISWanRegion connectedWANRegion;
    /// <summary>
    /// Region the message layer reports as connected. It is read at construction, before each query
    /// and after each finished IS, and cleared on disconnect; OnWanRegion compares region numbers
    /// against it.
    /// </summary>
    private IWANRegion currentWANRegion;
    private DataSetISWan.ISWanDataTable tableISWan;
    /// <summary>
    /// Maps a password value to its display label. Zero is seeded as the no-password entry, so
    /// Count starts at 1 and the first other value is labelled "Password 1".
    /// </summary>
    private Dictionary<UInt16, String> passwords;
    /// <summary>
    /// Last password value reported per IS number; cleared at the start of each region query.
    /// </summary>
    private Dictionary<byte, UInt16> isPasswords;
    /// <summary>
    /// Whether Connect and Disconnect may be enabled once idle; EnableControls ANDs these with its
    /// enable argument.
    /// </summary>
    private bool connectEnabled;
    private bool disconnectEnabled;
    /// <summary>
    /// Operation in progress; None means idle. Set it through the WorkingOn property so the buttons
    /// follow.
    /// </summary>
    private WorkingOn workingOn;
    #endregion
    #region constructor/destructor
    public XtraFormISWan(ISWan isWan)
    {
      InitializeComponent();

      MultiLang.Translate(this);

      this.Text = MultiLang.Text("XtraFormISBase.Wan.Caption");

      this.isWan = isWan;
      DataSetISWan dataSetISWan = new DataSetISWan();
      tableISWan = dataSetISWan.ISWan;
      // The grid is bound to the typed table, so rows added or changed through tableISWan show up
      // in the grid.
      gridControlISs.DataSource = tableISWan;
      passwords = new Dictionary<UInt16, string>();
      passwords.Add(0, MultiLang.Text("NoPassword"));
      isPasswords = new Dictionary<byte, UInt16>();

      currentWANRegion = isWan.MessageLayer.WANMsgs.ConnectedWANRegion;

      // This replaces the caption assigned a few lines above, so this key gives the visible title.
      Text = MultiLang.Text("XtraFormISWan.Text");
      btnConnect.Text = MultiLang.Text("XtraFormISWan.btnConnect.Text");
      btnDisconnect.Text = MultiLang.Text("XtraFormISWan.btnDisconnect.Text");
      bttnClose.Text = MultiLang.Text("XtraFormISWan.bttnClose.Text");
      bttnQueryNetwork.Text = MultiLang.Text("XtraFormISWan.bttnQueryNetwork.Text");
      gridColName.Caption = MultiLang.Text("XtraFormISWan.gridColName.Caption");
      gridColNumberOfISs.Caption = MultiLang.Text("XtraFormISWan.gridColNumberOfISs.Caption");
      gridColPassword.Caption = MultiLang.Text("XtraFormISWan.gridColPassword.Caption");
      gridColRegionNr.Caption = MultiLang.Text("XtraFormISWan.gridColRegionNr.Caption");
      gridColState.Caption = MultiLang.Text("XtraFormISWan.gridColState.Caption");
      gridColWanISNr.Caption = MultiLang.Text("XtraFormISWan.gridColWanISNr.Caption");
      lblProgressFull.Text = MultiLang.Text("XtraFormISWan.lblProgressFull.Text");
    }
    #endregion
    #region Translation-Methods
    public string StateText(CCT.State state)
    {
      // Builds the language key from the enum name, e.g. State.Connected gives
      // "CCT.States.Connected". The style conditions and SetState use this same text, so the grid
      // comparisons match.
      return MultiLang.Text("CCT.States." + state.ToString());
    }

    /// <summary>
    /// Records the latest password for the IS number, replacing a different stored value, then
    /// returns its label. Example: IS 3 reports 0, then 7; the cache holds 7 and the label is the
    /// one GetPasswordText assigns to 7.
    /// </summary>
    public string PasswordText(IISNr isNr, UInt16 password)
    {
      UInt16 knownPassword;

      if (isPasswords.TryGetValue(isNr.Number, out knownPassword))
      {
        if (knownPassword != password)
        {
          isPasswords.Remove(isNr.Number);
          isPasswords.Add(isNr.Number, password);
        }
      }
      else
      {
        isPasswords.Add(isNr.Number, password);
      }
      return GetPasswordText(password);
    }

    /// <summary>
    /// TryGetValue sets result to 0 on a miss, so an unknown IS number reads as 0, the no-password
    /// value.
    /// </summary>
    public UInt16 Password(IISNr isNr)
    {
      UInt16 result = 0;
      isPasswords.TryGetValue(isNr.Number, out result);
      return result;
    }

    #endregion
    #region internal properties
    internal IWANRegion CurrentWANRegion
    {
      get { return currentWANRegion; }
    }

    internal ISWanRegion ConnectedWANRegion
    {
      get { return connectedWANRegion; }
    }

    private WorkingOn WorkingOn
    {
      get { return workingOn; }
      // Any value other than None disables the controls; None re-enables them, limited by
      // connectEnabled and disconnectEnabled.
      set
      {
        workingOn = value;
        if (workingOn != WorkingOn.None)
        {
          EnableControls(false);
        }
        else
        {
          EnableControls(true);
        }
      }
    }
    #endregion
    #region Form-Events
    private void XtraFormISWan_Load(object sender, EventArgs e)
    {
      // Turns off the DevExpress data controller's cross-thread access detection for the grid.
      DevExpress.Data.CurrencyDataController.DisableThreadingProblemsDetection = true;

      SkinManager.EnableFormSkins();
      // Registers the assembly holding the skin that the designer names for this form.
      SkinManager.Default.RegisterAssembly(typeof(LanbevelBlack).Assembly);
      StyleConditions();
      // Starts the first region query, so the form opens busy with its buttons disabled.
      GetWanRegions();
      lblCaption.Text = MultiLang.Text("CCT.WANRegionsLabelCaption");
      RestoreLayout();
    }

    private void XtraFormISWan_FormClosing(object sender, FormClosingEventArgs e)
    {
      // While an operation runs, closing is refused and the operation is cancelled; the form can
      // close after OnFinished resets WorkingOn.
      if (WorkingOn != WorkingOn.None)
      {
        isWan.ISWanMsgs.Cancel();
        e.Cancel = true;
      }
      else
      {
        connectedWANRegion = null;

        // Hands the region that was current at close to the caller through ConnectedWANRegion.
        if (currentWANRegion != null)
          connectedWANRegion = new ISWanRegion(currentWANRegion);

        SaveLayout();
      }
    }
    #endregion
    #region Private Methods

    #region init methods
    private void StyleConditions()
    {
      // Conditions compare the translated text in the StateText column, not the enum. Disconnected
      // and TimesyncErr rows turn gray, Failure red and Connected green; other states keep the
      // default look.
      StyleFormatCondition condition = new StyleFormatCondition(FormatConditionEnum.Equal, gridColState, null, StateText(CCT.State.Disconnected));
      condition.Appearance.BackColor = Color.LightGray;
      condition.ApplyToRow = true;
      gridViewISs.FormatConditions.Add(condition);
      condition = new StyleFormatCondition(FormatConditionEnum.Equal, gridColState, null, StateText(CCT.State.TimesyncErr));
      condition.Appearance.BackColor = Color.LightGray;
      condition.ApplyToRow = true;
      gridViewISs.FormatConditions.Add(condition);

      condition = new StyleFormatCondition(FormatConditionEnum.Equal, gridColState, null, StateText(CCT.State.Failure));
      condition.Appearance.BackColor = Color.Red;
      condition.ApplyToRow = true;
      gridViewISs.FormatConditions.Add(condition);

      condition = new StyleFormatCondition(FormatConditionEnum.Equal, gridColState, null, StateText(CCT.State.Connected));
      condition.Appearance.BackColor = Color.Green;
      condition.ApplyToRow = true;
      gridViewISs.FormatConditions.Add(condition);
    }

    /// <summary>
    /// Re-enters itself through Invoke when called off the UI thread. bttnClose is the form's
    /// CancelButton and carries DialogResult.Cancel, so while busy its "cancel" caption leads to
    /// FormClosing, which cancels the operation.
    /// </summary>
    private void EnableControls(bool enable)
    {
      if (InvokeRequired)
      {
        EnableControlsDelegate enableControlesDelegate = new EnableControlsDelegate(EnableControls);
        Invoke(enableControlesDelegate, new object[] { enable });
      }
      else
      {
        bttnQueryNetwork.Enabled = enable;
        btnConnect.Enabled = enable && connectEnabled;
        btnDisconnect.Enabled = enable && disconnectEnabled;
        if (enable)
        {
          bttnClose.Text = MultiLang.Text("XtraFormISWan.bttnClose.Text");
        }
        else
        {
          bttnClose.Text = MultiLang.Text("XtraFormISWan.bttnCancel.Text");
        }
      }
    }
    #endregion
    #region bttn methods
    private void bttnQueryNetwork_Click(object sender, EventArgs e)
    {
      GetWanRegions();
    }

    private void btnConnect_Click(object sender, EventArgs e)
    {
      // Does nothing unless a data row with a region is focused.
      WANRegionRow region = GetSelectedRegion();
      if (region == null || region.Region == null)
      {
        return;
      }
      // Controls are locked and handlers subscribed before the request starts, so no early event
      // is missed and no second click can start another request.
      WorkingOn = WorkingOn.Connect;
      RegisterOnEvents();
      isWan.ConnectToRegion(region.Region);
    }

    private void btnDisconnect_Click(object sender, EventArgs e)
    {
      // Runs without WorkingOn or event subscription, so the grid is updated right away here
      // rather than by handlers.
      isWan.DisconnectWAN();
      currentWANRegion = null;
      // Demotes each Connected row to RegionAvailable locally.
      foreach (IWANRegion region in GetRegions(CCT.State.Connected))
      {
        SetState(region.WanISNr, CCT.State.RegionAvailable);
      }
      disconnectEnabled = false;
      connectEnabled = true;
      // Refreshes the Connect button for the focused row now that no region is connected.
      UpdateSelectedRow();
    }
    #endregion

    #region gridView-Events

    private void gridViewISs_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      UpdateSelectedRow();
    }
    #endregion

    #region helper methodes
    /// <summary>
    /// Scans the whole table and compares each row's stored int state with the enum value.
    /// </summary>
    protected IList<IWANRegion> GetRegions(CCT.State state)
    {
      IList<IWANRegion> regions = new List<IWANRegion>();
      foreach (DataSetISWan.ISWanRow row in tableISWan)
      {
        if (row.State == (int)state)
        {
          WANRegionRow region = row.GetRegion(this);
          regions.Add(region.Region);
        }
      }
      return regions;
    }

    private WANRegionRow GetSelectedRegion()
    {
      // Group rows and an invalid handle are not data rows, so these cases return null.
      if (gridViewISs.IsDataRow(gridViewISs.FocusedRowHandle))
      {
        DataSetISWan.ISWanRow row = (DataSetISWan.ISWanRow)gridViewISs.GetDataRow(gridViewISs.FocusedRowHandle);
        if (row != null)
        {
          return row.GetRegion(this);
        }
      }
      return null;
    }

    private void GetWanRegions()
    {
      // Both caches are emptied because the table is refilled row by row from OnWanRegion; the
      // passwords label map is kept, so labels stay the same across queries.
      tableISWan.Clear();
      isPasswords.Clear();
      // Disconnect stays off until OnWanRegion finds the current region in the new list.
      disconnectEnabled = false;
      WorkingOn = WorkingOn.GetRegions;
      RegisterOnEvents();
      // Refreshed before the request, so OnWanRegion compares incoming regions with the current
      // connection.
      currentWANRegion = isWan.MessageLayer.WANMsgs.ConnectedWANRegion;
      isWan.GetWANRegions();
    }

    /// <summary>
    /// Each call adds another set of handlers, and OnFinished removes one set. Every started
    /// operation must reach OnFinished once, or the handlers pile up and run more than once per
    /// event.
    /// </summary>
    private void RegisterOnEvents()
    {
      IISWanMsgs isWanMsgs = isWan.ISWanMsgs;
      isWanMsgs.OnCommunicationError += new CommunicationErrorEventHandler(isWanMsgs_OnCommunicationError);
      isWanMsgs.OnFinished += new FinishedEventHandler(isWanMsgs_OnFinished);
      isWanMsgs.OnProgress += new ProgressEventHandler(isWanMsgs_OnProgress);
      isWanMsgs.OnISFail += new ISEventHandler(isWanMsgs_OnISFail);
      isWanMsgs.OnISFinished += new ISFinishedEventHandler(isWanMsgs_OnISFinished);
      isWanMsgs.OnRequestPassword += new RequestPasswdEventHandler(isWanMsgs_OnRequestPassword);
      isWanMsgs.OnISFailPassword += new ISPwdFailureEventHandler(isWanMsgs_OnISFailPassword);
      isWanMsgs.OnWanRegion += new WanRegionEventHandler(isWanMsgs_OnWanRegion);
      isWanMsgs.OnWanRegionDisconnected += new WanRegionEventHandler(isWanMsgs_OnWanRegionDisconnected);
    }

    private void UnregisterOnEvents()
    {
      IISWanMsgs isWanMsgs = isWan.ISWanMsgs;
      // Removing a newly built delegate works because delegates compare equal by target and
      // method.
      isWanMsgs.OnCommunicationError -= new CommunicationErrorEventHandler(isWanMsgs_OnCommunicationError);
      isWanMsgs.OnFinished -= new FinishedEventHandler(isWanMsgs_OnFinished);
      isWanMsgs.OnProgress -= new ProgressEventHandler(isWanMsgs_OnProgress);
      isWanMsgs.OnISFail -= new ISEventHandler(isWanMsgs_OnISFail);
      isWanMsgs.OnISFinished -= new ISFinishedEventHandler(isWanMsgs_OnISFinished);
      isWanMsgs.OnRequestPassword -= new RequestPasswdEventHandler(isWanMsgs_OnRequestPassword);
      isWanMsgs.OnISFailPassword -= new ISPwdFailureEventHandler(isWanMsgs_OnISFailPassword);
      isWanMsgs.OnWanRegion -= new WanRegionEventHandler(isWanMsgs_OnWanRegion);
      isWanMsgs.OnWanRegionDisconnected -= new WanRegionEventHandler(isWanMsgs_OnWanRegionDisconnected);
    }

    private void SetProgress(byte value)
    {
      if (InvokeRequired)
      {
        SetProgressDelegate setProgressDelegate = new SetProgressDelegate(SetProgress);
        Invoke(setProgressDelegate, new object[] { value });
      }
      else
      {
        // Receives 0 to 100 from the handlers; OnFinished forces 100 or 0.
        progressFull.Position = value;
      }
    }

    private void SetFail(IISNr isNr)
    {
      SetState(isNr, CCT.State.Failure);
    }

    private void SetState(IISNr isNr, CCT.State state)
    {
      // Passes the translated text along with the state so the stored text matches the style
      // conditions.
      tableISWan.SetState(isNr, state, StateText(state));
    }

    private void UpdateSelectedRow()
    {
      // Ignored while busy; OnFinished calls it again after a successful run.
      if (WorkingOn != WorkingOn.None)
      {
        return;
      }
      WANRegionRow region = GetSelectedRegion();
      if (region == null)
      {
        return;
      }
      // Connect is disabled only for a region already connected; disconnectEnabled is not touched
      // here.
      if (region.State == CCT.State.Connected)
      {
        connectEnabled = false;
      }
      else
      {
        connectEnabled = true;
      }
      EnableControls(true);
    }

    private string GetPasswordText(UInt16 password)
    {
      String pwdText;
      // New values are numbered by dictionary size. From {0}, value 7 becomes "Password 1" and
      // then value 9 becomes "Password 2".
      if (!passwords.TryGetValue(password, out pwdText))
      {
        pwdText = MultiLang.Text("Password") + " " + passwords.Count.ToString();
        passwords.Add(password, pwdText);
      }
      return pwdText;
    }

    private const string LAYOUT_FILE = "GUICfgISWan.xml";

    private void SaveLayout()
    {
      string layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, LAYOUT_FILE);
      gridViewISs.SaveLayoutToXml(layoutFile);
    }

    private void RestoreLayout()
    {
      string layoutFile = Path.Combine(ApplicationEnvironment.ApplicationLocalAppDataPath, LAYOUT_FILE);
      // Skipped when no layout has been saved yet.
      if (File.Exists(layoutFile))
      {
        gridViewISs.RestoreLayoutFromXml(layoutFile);
      }
    }
    #endregion

    #region isWanMsgs-Events
    /// <summary>
    /// When called off the UI thread, SafeInvokeHelper runs this same method on the UI thread
    /// through reflection and returns its result. On the UI thread, the result of isWan.Reconnect
    /// is cast to the response.
    /// </summary>
    private CommunicationErrorResponse isWanMsgs_OnCommunicationError(IISNr isNr)
    {
      if (InvokeRequired)
      {
        return SafeInvokeHelper.Invoke<CommunicationErrorResponse>(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
      }
      return (CommunicationErrorResponse)isWan.Reconnect(isNr);
    }

    private void isWanMsgs_OnISFailPassword(IISNr isNr, PasswordError error)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, error });
      }
      else
      {
        SetFail(isNr);
      }
    }

    /// <summary>
    /// Shows a modal password dialog on the UI thread; any result but OK returns null.
    /// </summary>
    private IPasswd isWanMsgs_OnRequestPassword(IISNr isNr, bool isRetry)
    {
      if (InvokeRequired)
      {
        return SafeInvokeHelper.Invoke<IPasswd>(this, MethodBase.GetCurrentMethod(), new object[] { isNr, isRetry });
      }
      else
      {
        XtraFormPasswordRequest passwordRequest = new XtraFormPasswordRequest(isNr, isRetry);
        IPasswd password = null;
        if (passwordRequest.ShowDialog(this) == DialogResult.OK)
        {
          password = passwordRequest.Password;
        }
        return password;
      }
    }

    /// <summary>
    /// Only isNr is used: its row becomes Connected and the current region is re-read. Exceptions,
    /// including those from the cross-thread invoke, are logged and not rethrown.
    /// </summary>
    private void isWanMsgs_OnISFinished(IISNr isNr, byte percentFinished, bool restartNeeded, bool progressValue, UInt16 safeMode, bool restartNeededValidatedByManagedRestart, ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
    {
      try
      {
        if (InvokeRequired)
        {
          SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, percentFinished, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType });
        }
        else
        {
          SetState(isNr, CCT.State.Connected);
          currentWANRegion = isWan.MessageLayer.WANMsgs.ConnectedWANRegion;
        }
      }
      catch (Exception e)
      {
        Logger.Error("Exception in methode \"isWanMsgs_OnISFinished\"!", e);
      }
    }

    /// <summary>
    /// Each reported region adds a row. Only the row whose region number matches currentWANRegion
    /// is marked connected, and that also enables Disconnect. Example: current region 2, reports 1,
    /// 2, 3: only region 2 is connected.
    /// </summary>
    private void isWanMsgs_OnWanRegion(IWANRegion wanRegion)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { wanRegion });
      }
      else
      {
        bool connected = false;
        if ((currentWANRegion != null) && (currentWANRegion.RegionNr == wanRegion.RegionNr))
        {
          connected = true;
          disconnectEnabled = true;
        }
        tableISWan.AddWanRegion(wanRegion, this, connected);
      }
    }

    private void isWanMsgs_OnWanRegionDisconnected(IWANRegion wanRegion)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { wanRegion });
      }
      else
      {
        // Returns the region's row to RegionAvailable.
        SetState(wanRegion.WanISNr, CCT.State.RegionAvailable);
      }
    }

    private void isWanMsgs_OnISFail(IISNr isNr)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
      }
      else
      {
        // Marks the row Failure, which the grid shows in red.
        SetFail(isNr);
      }
    }

    private void isWanMsgs_OnProgress(byte value)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { value });
      }
      else
      {
        SetProgress(value);
      }
    }

    /// <summary>
    /// Unsubscribes first, so later events no longer reach the form.
    /// </summary>
    private void isWanMsgs_OnFinished(bool successful)
    {
      if (InvokeRequired)
      {
        SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { successful });
      }
      else
      {
        UnregisterOnEvents();
        // Checked before WorkingOn is reset, since that check is the only way to tell a connect
        // from a query. A successful query leaves disconnectEnabled as OnWanRegion set it.
        if (successful && WorkingOn == WorkingOn.Connect)
        {
          disconnectEnabled = true;
        }
        WorkingOn = WorkingOn.None;
        if (successful)
        {
          SetProgress(100);
          // Recomputes Connect for the focused row now that WorkingOn is None.
          UpdateSelectedRow();
        }
        else
        {
          SetProgress(0);
        }
      }
    }
    #endregion
    #endregion
    #region Falls nicht im Helper
    protected override void Dispose(bool disposing)
    {
      // Disposes the designer's component container, which owns lookAndFeel.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Designer generated code

    /// <summary>
    /// Erforderliche Methode für die Designerunterstützung.
    /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(XtraFormISWan));
      this.gridControlISs = new DevExpress.XtraGrid.GridControl();
      this.gridViewISs = new DevExpress.XtraGrid.Views.Grid.GridView();
      this.gridColState = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColRegionNr = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColName = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColWanISNr = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColNumberOfISs = new DevExpress.XtraGrid.Columns.GridColumn();
      this.gridColPassword = new DevExpress.XtraGrid.Columns.GridColumn();
      this.bttnQueryNetwork = new DevExpress.XtraEditors.SimpleButton();
      this.progressFull = new DevExpress.XtraEditors.ProgressBarControl();
      this.bttnClose = new DevExpress.XtraEditors.SimpleButton();
      this.lblProgressFull = new DevExpress.XtraEditors.LabelControl();
      this.lookAndFeel = new DevExpress.LookAndFeel.DefaultLookAndFeel(this.components);
      this.btnConnect = new DevExpress.XtraEditors.SimpleButton();
      this.btnDisconnect = new DevExpress.XtraEditors.SimpleButton();
      this.lblCaption = new DevExpress.XtraEditors.LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // gridControlISs
      // 
      resources.ApplyResources(this.gridControlISs, "gridControlISs");
      this.gridControlISs.MainView = this.gridViewISs;
      this.gridControlISs.Name = "gridControlISs";
      this.gridControlISs.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridViewISs});
      // 
      // gridViewISs
      // 
      this.gridViewISs.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.gridColState,
            this.gridColRegionNr,
            this.gridColName,
            this.gridColWanISNr,
            this.gridColNumberOfISs,
            this.gridColPassword});
      this.gridViewISs.GridControl = this.gridControlISs;
      this.gridViewISs.Name = "gridViewISs";
      this.gridViewISs.OptionsBehavior.Editable = false;
      this.gridViewISs.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.gridViewISs_FocusedRowChanged);
      // 
      // gridColState
      // 
      resources.ApplyResources(this.gridColState, "gridColState");
      this.gridColState.FieldName = "StateText";
      this.gridColState.Name = "gridColState";
      // 
      // gridColRegionNr
      // 
      resources.ApplyResources(this.gridColRegionNr, "gridColRegionNr");
      this.gridColRegionNr.FieldName = "RegionNr";
      this.gridColRegionNr.Name = "gridColRegionNr";
      // 
      // gridColName
      // 
      resources.ApplyResources(this.gridColName, "gridColName");
      this.gridColName.FieldName = "Name";
      this.gridColName.Name = "gridColName";
      // 
      // gridColWanISNr
      // 
      resources.ApplyResources(this.gridColWanISNr, "gridColWanISNr");
      this.gridColWanISNr.FieldName = "WanISNr";
      this.gridColWanISNr.Name = "gridColWanISNr";
      // 
      // gridColNumberOfISs
      // 
      resources.ApplyResources(this.gridColNumberOfISs, "gridColNumberOfISs");
      this.gridColNumberOfISs.FieldName = "NumberOfISs";
      this.gridColNumberOfISs.Name = "gridColNumberOfISs";
      // 
      // gridColPassword
      // 
      resources.ApplyResources(this.gridColPassword, "gridColPassword");
      this.gridColPassword.FieldName = "Password";
      this.gridColPassword.Name = "gridColPassword";
      // 
      // bttnQueryNetwork
      // 
      resources.ApplyResources(this.bttnQueryNetwork, "bttnQueryNetwork");
      this.bttnQueryNetwork.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("bttnQueryNetwork.Appearance.Font")));
      this.bttnQueryNetwork.Appearance.Options.UseFont = true;
      this.bttnQueryNetwork.Name = "bttnQueryNetwork";
      this.bttnQueryNetwork.Click += new System.EventHandler(this.bttnQueryNetwork_Click);
      // 
      // progressFull
      // 
      resources.ApplyResources(this.progressFull, "progressFull");
      this.progressFull.Name = "progressFull";
      this.progressFull.Properties.ProgressViewStyle = DevExpress.XtraEditors.Controls.ProgressViewStyle.Broken;
      this.progressFull.Properties.ShowTitle = true;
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
      // btnConnect
      // 
      resources.ApplyResources(this.btnConnect, "btnConnect");
      this.btnConnect.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnConnect.Appearance.Font")));
      this.btnConnect.Appearance.Options.UseFont = true;
      this.btnConnect.Name = "btnConnect";
      this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
      // 
      // btnDisconnect
      // 
      resources.ApplyResources(this.btnDisconnect, "btnDisconnect");
      this.btnDisconnect.Appearance.Font = ((System.Drawing.Font)(resources.GetObject("btnDisconnect.Appearance.Font")));
      this.btnDisconnect.Appearance.Options.UseFont = true;
      this.btnDisconnect.Name = "btnDisconnect";
      this.btnDisconnect.Click += new System.EventHandler(this.btnDisconnect_Click);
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
      // XtraFormISWan
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.bttnClose;
      this.Controls.Add(this.lblCaption);
      this.Controls.Add(this.btnDisconnect);
      this.Controls.Add(this.btnConnect);
      this.Controls.Add(this.lblProgressFull);
      this.Controls.Add(this.bttnClose);
      this.Controls.Add(this.progressFull);
      this.Controls.Add(this.bttnQueryNetwork);
      this.Controls.Add(this.gridControlISs);
      this.LookAndFeel.SkinName = "Lanbevel_Black_Skin";
      this.LookAndFeel.UseDefaultLookAndFeel = false;
      this.MinimizeBox = false;
      this.Name = "XtraFormISWan";
      this.ShowIcon = false;
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.XtraFormISWan_FormClosing);
      this.Load += new System.EventHandler(this.XtraFormISWan_Load);
      ((System.ComponentModel.ISupportInitialize)(this.gridControlISs)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gridViewISs)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.progressFull.Properties)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion Designer generated code

    private DevExpress.XtraGrid.GridControl gridControlISs;
    private DevExpress.XtraGrid.Views.Grid.GridView gridViewISs;
    private DevExpress.XtraEditors.SimpleButton bttnQueryNetwork;
    private DevExpress.XtraEditors.ProgressBarControl progressFull;
    private DevExpress.XtraEditors.SimpleButton bttnClose;
    private DevExpress.XtraEditors.LabelControl lblProgressFull;
    private DevExpress.LookAndFeel.DefaultLookAndFeel lookAndFeel;
    private DevExpress.XtraGrid.Columns.GridColumn gridColState;
    private DevExpress.XtraGrid.Columns.GridColumn gridColRegionNr;
    private DevExpress.XtraGrid.Columns.GridColumn gridColName;
    private DevExpress.XtraGrid.Columns.GridColumn gridColWanISNr;
    private DevExpress.XtraGrid.Columns.GridColumn gridColNumberOfISs;
    private DevExpress.XtraGrid.Columns.GridColumn gridColPassword;
    private DevExpress.XtraEditors.SimpleButton btnConnect;
    private DevExpress.XtraEditors.SimpleButton btnDisconnect;
    private DevExpress.XtraEditors.LabelControl lblCaption;
    private IContainer components;

    #endregion
    #region delegates
    /// <summary>
    /// Used by EnableControls and SetProgress to re-enter themselves through Invoke.
    /// </summary>
    private delegate void EnableControlsDelegate(bool enable);

    private delegate void SetProgressDelegate(byte value);

    private delegate void OnWanRegionDelegate(IWANRegion wanRegion);

    private delegate IPasswd RequestPasswordDelegate(IISNr isNr);

    #endregion
  }
}
