/*
 * Connects this form's handlers to the two message objects, isFirmwareDLMsgs for downloads and
 * isRestartMsgs for restarts, and detaches them again. Each Unregister method removes the same
 * handlers its Register counterpart adds, so the form is detached cleanly. The file also enables
 * and disables controls by dialog state, opens the restart dialog when restart messages ask for
 * it, turns enum values into localized text, and builds the list of intercom servers to work on
 * from the grid selection. Handlers that touch controls from another thread first move to the UI
 * thread through InvokeRequired.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using log4net;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Utils;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.FirmwareDownload
{
  public partial class XtraFormISFirmwareDL
  {
    #region Message Layer
    /// <summary>
    /// Subscribes all download-message handlers, which are 37 in all. Each call adds another copy
    /// of every delegate, so calling this twice without UnregisterOnDownloadEvents in between makes
    /// every handler run twice per event.
    /// </summary>
    protected virtual void RegisterOnDownloadEvents()
    {
      // With no download message object nothing is subscribed, and the method returns quietly.
      if (isFirmwareDLMsgs != null)
      {
        // OnCommunicationError, OnISProgress, OnISFail and OnProgress are the same handlers that
        // RegisterOnRestartEvents attaches to isRestartMsgs, so download and restart messages
        // report through one path.
        isFirmwareDLMsgs.OnCommunicationError += new CommunicationErrorEventHandler(this.OnCommunicationError);
        isFirmwareDLMsgs.OnISInfo += new ISInfoEventHandler(this.isFirmwareDLMsgs_OnISInfo);
        isFirmwareDLMsgs.OnISProgress += new ISProgressEventHandler(this.OnISProgress);
        isFirmwareDLMsgs.OnISExecute += new ISEventHandler(this.isFirmwareDLMsgs_OnISExecute);
        isFirmwareDLMsgs.OnISFail += new ISEventHandler(this.OnISFail);
        isFirmwareDLMsgs.OnISFinished += new ISFinishedEventHandler(this.isFirmwareDLMsgs_OnISFinished);
        isFirmwareDLMsgs.OnDownloadData += new ISDownloadDataEventHandler(this.isFirmwareDLMsgs_OnDownloadData);
        isFirmwareDLMsgs.OnISContinue += new ISEventHandler(this.isFirmwareDLMsgs_OnISContinue);
        isFirmwareDLMsgs.OnISWarning += new ISEventHandler(this.isFirmwareDLMsgs_OnISWarning);
        // Handlers written without this. bind to the same instance, so they behave the same as the
        // ones written with it.
        isFirmwareDLMsgs.OnRequestPassword += new RequestPasswdEventHandler(isFirmwareDLMsgs_OnRequestPassword);
        isFirmwareDLMsgs.OnISFailPassword += new ISPwdFailureEventHandler(this.isFirmwareDLMsgs_OnISFailPassword);
        isFirmwareDLMsgs.OnISPassword += new ISPasswordEventHandler(isFirmwareDLMsgs_OnISPassword);
        isFirmwareDLMsgs.OnISSWVersion += new ISSWVersionEventHandler(this.isFirmwareDLMsgs_OnISSWVersion);
        isFirmwareDLMsgs.OnFinished += new FinishedEventHandler(this.isFirmwareDLMsgs_OnFinished);
        isFirmwareDLMsgs.OnProgress += new ProgressEventHandler(this.OnProgress);

        // These four events carry download errors, the item being worked on and state changes,
        // apart from the per-card, per-station and per-Sis groups that follow.
        isFirmwareDLMsgs.OnFirmwareDLError += new FirmwareDLErrorEventHandler(this.isFirmwareDLMsgs_OnFirmwareDLError);
        isFirmwareDLMsgs.OnWorkingOn += new WorkingOnEventHandler(isFirmwareDLMsgs_OnWorkingOn);
        isFirmwareDLMsgs.OnSetState += new SetStateEventHandler(isFirmwareDLMsgs_OnSetState);
        isFirmwareDLMsgs.OnSetSisState += new SetSisStateEventHandler(isFirmwareDLMsgs_OnSetSisState);

        isFirmwareDLMsgs.OnCardFailure += new CardEventHandler(isFirmwareDLMsgs_OnCardFailure);
        isFirmwareDLMsgs.OnCardFinished += new CardFinishedEventHandler(isFirmwareDLMsgs_OnCardFinished);
        isFirmwareDLMsgs.OnCardProgress += new CardProgressEventHandler(isFirmwareDLMsgs_OnCardProgress);
        isFirmwareDLMsgs.OnCardSWVersion += new CardSWVersionEventHandler(isFirmwareDLMsgs_OnCardSWVersion);
        isFirmwareDLMsgs.OnCardContinue += new CardEventHandler(isFirmwareDLMsgs_OnCardContinue);
        isFirmwareDLMsgs.OnCardWarning += new CardEventHandler(isFirmwareDLMsgs_OnCardWarning);

        isFirmwareDLMsgs.OnStationFailure += new StationEventHandler(isFirmwareDLMsgs_OnStationFailure);
        isFirmwareDLMsgs.OnStationFinished += new StationFinishedEventHandler(isFirmwareDLMsgs_OnStationFinished);
        isFirmwareDLMsgs.OnStationProgress += new StationProgressEventHandler(isFirmwareDLMsgs_OnStationProgress);
        isFirmwareDLMsgs.OnStationSWVersion += new StationSWVersionEventHandler(isFirmwareDLMsgs_OnStationSWVersion);
        isFirmwareDLMsgs.OnStationContinue += new StationEventHandler(isFirmwareDLMsgs_OnStationContinue);
        isFirmwareDLMsgs.OnStationWarning += new StationEventHandler(isFirmwareDLMsgs_OnStationWarning);

        isFirmwareDLMsgs.OnSisFailure += new SisFailureEventHandler(isFirmwareDLMsgs_OnSisFailure);
        isFirmwareDLMsgs.OnSisFinished += new SisEventHandler(isFirmwareDLMsgs_OnSisFinished);
        isFirmwareDLMsgs.OnSisProgress += new SisProgressEventHandler(isFirmwareDLMsgs_OnSisProgress);
        isFirmwareDLMsgs.OnSisContinue += new SisEventHandler(isFirmwareDLMsgs_OnSisContinue);
        isFirmwareDLMsgs.OnSisWarning += new SisEventHandler(isFirmwareDLMsgs_OnSisWarning);

        // The handler name here starts with a capital I, unlike the other handlers; it must keep
        // that exact spelling to match the removal in UnregisterOnDownloadEvents.
        isFirmwareDLMsgs.OnAuthorizationFailed += new AuthorizationFailedEventHandler(this.IsFirmwareDLMsgs_OnAuthorizationFailed);
      }
    }

    /// <summary>
    /// Subscribes the 20 restart-message handlers, with the same null guard and the same
    /// double-subscription rule as the download registration.
    /// </summary>
    protected virtual void RegisterOnRestartEvents()
    {
      if (isRestartMsgs != null)
      {
        isRestartMsgs.OnISFinished += new ISFinishedEventHandler(this.isRestartMsgs_OnISFinished);
        isRestartMsgs.OnRestartError += new RestartErrorEventHandler(this.isRestartMsgs_OnRestartError);
        isRestartMsgs.OnISSWVersion += new RestartISSWVersionEventHandler(this.isRestartMsgs_OnISSWVersion);
        isRestartMsgs.OnCardSWVersion += new RestartCardSWVersionEventHandler(this.isRestartMsgs_OnCardSWVersion);
        isRestartMsgs.OnStationSWVersion += new RestartStationSWVersionEventHandler(this.isRestartMsgs_OnStationSWVersion);
        isRestartMsgs.OnCardFinished += new RestartCardFinishedEventHandler(this.isRestartMsgs_OnCardFinished);
        isRestartMsgs.OnStationFinished += new RestartStationFinishedEventHandler(this.isRestartMsgs_OnStationFinished);
        isRestartMsgs.OnCommunicationError += new CommunicationErrorEventHandler(this.OnCommunicationError);
        isRestartMsgs.OnISFail += new ISEventHandler(this.OnISFail);
        isRestartMsgs.OnISProgress += new ISProgressEventHandler(this.OnISProgress);
        isRestartMsgs.OnProgress += new ProgressEventHandler(this.OnProgress);
        // A bare method group becomes the event's delegate type, which is the same as the explicit
        // new-delegate form used above.
        isRestartMsgs.OnManagedRestartRestarting += isRestartMsgs_OnManagedRestartRestarting;
        isRestartMsgs.OnManagedRestartWaitingForRestart += isRestartMsgs_OnManagedRestartWaitingForRestart;
        isRestartMsgs.OnManagedRestartWaitForRestart += isRestartMsgs_OnManagedRestartWaitForRestart;
        isRestartMsgs.OnManagedRestartConfigChangedWithoutRestart += isRestartMsgs_OnManagedRestartConfigChangedWithoutRestart;
        isRestartMsgs.OnManagedRestartRestartCanceled += isRestartMsgs_OnManagedRestartRestartCanceled;
        isRestartMsgs.OnManagedRestartConfigHasChanged += isRestartMsgs_OnManagedRestartConfigHasChanged;
        isRestartMsgs.OnStartRestartForm += isRestartMsgs_OnStartRestartForm;
        isRestartMsgs.OnManagedRestartRestartAfterCertainTime += isRestartMsgs_OnManagedRestartRestartAfterCertainTime;
        isRestartMsgs.OnManagedRestartWaitForRestartInfo += isRestartMsgs_OnManagedRestartWaitForRestartInfo;
      }
    }

    /// <summary>
    /// Removing a freshly built delegate works because delegate equality compares target and
    /// method. Removing a handler that was never added does nothing, so this method is harmless
    /// even if registration did not happen.
    /// </summary>
    protected virtual void UnregisterOnDownloadEvents()
    {
      if (isFirmwareDLMsgs != null)
      {
        isFirmwareDLMsgs.OnCommunicationError -= new CommunicationErrorEventHandler(this.OnCommunicationError);
        isFirmwareDLMsgs.OnISInfo -= new ISInfoEventHandler(this.isFirmwareDLMsgs_OnISInfo);
        isFirmwareDLMsgs.OnISProgress -= new ISProgressEventHandler(this.OnISProgress);
        isFirmwareDLMsgs.OnISExecute -= new ISEventHandler(this.isFirmwareDLMsgs_OnISExecute);
        isFirmwareDLMsgs.OnISFail -= new ISEventHandler(this.OnISFail);
        isFirmwareDLMsgs.OnISFinished -= new ISFinishedEventHandler(this.isFirmwareDLMsgs_OnISFinished);
        isFirmwareDLMsgs.OnDownloadData -= new ISDownloadDataEventHandler(this.isFirmwareDLMsgs_OnDownloadData);
        isFirmwareDLMsgs.OnISContinue -= new ISEventHandler(this.isFirmwareDLMsgs_OnISContinue);
        isFirmwareDLMsgs.OnISWarning -= new ISEventHandler(this.isFirmwareDLMsgs_OnISWarning);
        isFirmwareDLMsgs.OnRequestPassword -= new RequestPasswdEventHandler(isFirmwareDLMsgs_OnRequestPassword);
        isFirmwareDLMsgs.OnISFailPassword -= new ISPwdFailureEventHandler(this.isFirmwareDLMsgs_OnISFailPassword);
        isFirmwareDLMsgs.OnISPassword -= new ISPasswordEventHandler(isFirmwareDLMsgs_OnISPassword);
        isFirmwareDLMsgs.OnISSWVersion -= new ISSWVersionEventHandler(this.isFirmwareDLMsgs_OnISSWVersion);
        isFirmwareDLMsgs.OnFinished -= new FinishedEventHandler(this.isFirmwareDLMsgs_OnFinished);
        isFirmwareDLMsgs.OnProgress -= new ProgressEventHandler(this.OnProgress);

        isFirmwareDLMsgs.OnFirmwareDLError -= new FirmwareDLErrorEventHandler(this.isFirmwareDLMsgs_OnFirmwareDLError);
        isFirmwareDLMsgs.OnWorkingOn -= new WorkingOnEventHandler(isFirmwareDLMsgs_OnWorkingOn);
        isFirmwareDLMsgs.OnSetState -= new SetStateEventHandler(isFirmwareDLMsgs_OnSetState);
        isFirmwareDLMsgs.OnSetSisState -= new SetSisStateEventHandler(isFirmwareDLMsgs_OnSetSisState);

        isFirmwareDLMsgs.OnCardFailure -= new CardEventHandler(isFirmwareDLMsgs_OnCardFailure);
        isFirmwareDLMsgs.OnCardFinished -= new CardFinishedEventHandler(isFirmwareDLMsgs_OnCardFinished);
        isFirmwareDLMsgs.OnCardProgress -= new CardProgressEventHandler(isFirmwareDLMsgs_OnCardProgress);
        isFirmwareDLMsgs.OnCardSWVersion -= new CardSWVersionEventHandler(isFirmwareDLMsgs_OnCardSWVersion);
        isFirmwareDLMsgs.OnCardContinue -= new CardEventHandler(isFirmwareDLMsgs_OnCardContinue);
        isFirmwareDLMsgs.OnCardWarning -= new CardEventHandler(isFirmwareDLMsgs_OnCardWarning);

        isFirmwareDLMsgs.OnStationFailure -= new StationEventHandler(isFirmwareDLMsgs_OnStationFailure);
        isFirmwareDLMsgs.OnStationFinished -= new StationFinishedEventHandler(isFirmwareDLMsgs_OnStationFinished);
        isFirmwareDLMsgs.OnStationProgress -= new StationProgressEventHandler(isFirmwareDLMsgs_OnStationProgress);
        isFirmwareDLMsgs.OnStationSWVersion -= new StationSWVersionEventHandler(isFirmwareDLMsgs_OnStationSWVersion);
        isFirmwareDLMsgs.OnStationContinue -= new StationEventHandler(isFirmwareDLMsgs_OnStationContinue);
        isFirmwareDLMsgs.OnStationWarning -= new StationEventHandler(isFirmwareDLMsgs_OnStationWarning);

        isFirmwareDLMsgs.OnSisFailure -= new SisFailureEventHandler(isFirmwareDLMsgs_OnSisFailure);
        isFirmwareDLMsgs.OnSisFinished -= new SisEventHandler(isFirmwareDLMsgs_OnSisFinished);
        isFirmwareDLMsgs.OnSisProgress -= new SisProgressEventHandler(isFirmwareDLMsgs_OnSisProgress);
        isFirmwareDLMsgs.OnSisContinue -= new SisEventHandler(isFirmwareDLMsgs_OnSisContinue);
        isFirmwareDLMsgs.OnSisWarning -= new SisEventHandler(isFirmwareDLMsgs_OnSisWarning);

        isFirmwareDLMsgs.OnAuthorizationFailed -= new AuthorizationFailedEventHandler(this.IsFirmwareDLMsgs_OnAuthorizationFailed);
      }
    }

    /// <summary>
    /// Mixes method-group and explicit-delegate removal; both forms match the delegates added in
    /// RegisterOnRestartEvents.
    /// </summary>
    protected virtual void UnregisterOnRestartEvents()
    {
      if (isRestartMsgs != null)
      {
        isRestartMsgs.OnISFinished -= this.isRestartMsgs_OnISFinished;
        isRestartMsgs.OnRestartError -= this.isRestartMsgs_OnRestartError;
        isRestartMsgs.OnISSWVersion -= this.isRestartMsgs_OnISSWVersion;
        isRestartMsgs.OnCardSWVersion -= this.isRestartMsgs_OnCardSWVersion;
        isRestartMsgs.OnStationSWVersion -= this.isRestartMsgs_OnStationSWVersion;
        isRestartMsgs.OnCardFinished -= this.isRestartMsgs_OnCardFinished;
        isRestartMsgs.OnStationFinished -= this.isRestartMsgs_OnStationFinished;
        isRestartMsgs.OnCommunicationError -= this.OnCommunicationError;
        isRestartMsgs.OnISFail -= new ISEventHandler(this.OnISFail);
        isRestartMsgs.OnISProgress -= new ISProgressEventHandler(this.OnISProgress);
        isRestartMsgs.OnProgress -= this.OnProgress;
        isRestartMsgs.OnManagedRestartRestarting -= isRestartMsgs_OnManagedRestartRestarting;
        isRestartMsgs.OnManagedRestartWaitingForRestart -= isRestartMsgs_OnManagedRestartWaitingForRestart;
        isRestartMsgs.OnManagedRestartWaitForRestart -= isRestartMsgs_OnManagedRestartWaitForRestart;
        isRestartMsgs.OnManagedRestartConfigChangedWithoutRestart -= isRestartMsgs_OnManagedRestartConfigChangedWithoutRestart;
        isRestartMsgs.OnManagedRestartRestartCanceled -= isRestartMsgs_OnManagedRestartRestartCanceled;
        isRestartMsgs.OnManagedRestartConfigHasChanged -= isRestartMsgs_OnManagedRestartConfigHasChanged;
        isRestartMsgs.OnStartRestartForm -= isRestartMsgs_OnStartRestartForm;
        isRestartMsgs.OnManagedRestartRestartAfterCertainTime -= isRestartMsgs_OnManagedRestartRestartAfterCertainTime;
        isRestartMsgs.OnManagedRestartWaitForRestartInfo -= isRestartMsgs_OnManagedRestartWaitForRestartInfo;
      }
    }

    /// <summary>
    /// Marks the server as fully done (100%) and sets its state to ManagedRestartConfigChanged. It
    /// runs on whatever thread raised the event, without marshalling.
    /// </summary>
    void isRestartMsgs_OnManagedRestartConfigHasChanged(IISNr isNr)
    {
      // Any exception is logged and swallowed, so a failed UI update never reaches the message
      // layer that raised the event.
      try
      {
        SetISProgress(isNr, 100);
        SetState(isNr, State.ManagedRestartConfigChanged);
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in methode \"addInMsgs_OnManagedRestartConfigHasChanged\"!", ex);
      }
    }

    /// <summary>
    /// Shows the restart dialog for the given servers, then relabels the close button and gives it
    /// focus.
    /// </summary>
    void isRestartMsgs_OnStartRestartForm(System.Collections.Generic.IList<IISNr> IsList)
    {
      try
      {
        // When raised off the UI thread, the handler re-runs itself on the UI thread with the same
        // argument through SafeInvokeHelper, and the current call returns at once.
        if (this.InvokeRequired)
        {
          // GetCurrentMethod gives this handler's own MethodBase, so the helper calls this same
          // method again rather than a different one.
          SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { IsList });
          return;
        }
        ShowRestartForm(IsList);
        // This runs only after the modal dialog has closed, because ShowDialog blocks until then;
        // the button then shows the close text taken from the XtraFormISBase resource key.
        this.btnClose.Text = MultiLang.Text("XtraFormISBase.bttnClose.Text");
        this.btnClose.Focus();
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in methode \"isRestartMsgs_OnStartRestartForm\"!", ex);
      }
    }

    /// <summary>
    /// Opens the restart dialog only after isFirmwareDL.Connect.Connect() returns true. A false
    /// result, or an exception, skips the dialog.
    /// </summary>
    System.Windows.Forms.DialogResult ShowRestartForm(System.Collections.Generic.IList<IISNr> isList)
    {
      try
      {
        if (isFirmwareDL.Connect.Connect())
        {
          // The as cast gives null rather than throwing when ISRestartDetails is not an ISRestart,
          // and that value is passed on as it is.
          XtraFormISRestart dlg = new XtraFormISRestart(isFirmwareDL.ISRestartDetails as ISRestart, isList);
          return dlg.ShowDialog();
        }
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in methode \"ShowRestartForm\"!", ex);
      }
      // Ignore is returned whenever the dialog was not shown, either because the connection failed
      // or because an exception was logged; isRestartMsgs_OnStartRestartForm throws this result
      // away.
      return System.Windows.Forms.DialogResult.Ignore;
    }
    #endregion Message Layer

    #region Enable Controls

    /// <summary>
    /// Sets the enabled state and labels of the form's controls for a DialogStates value. From
    /// another thread it calls itself through Control.Invoke, which waits until the UI thread has
    /// run it.
    /// </summary>
    internal virtual void EnableControls(DialogStates dialogState)
    {
      if (this.InvokeRequired)
      {
        EnableControlsDelegate setEnable = new EnableControlsDelegate(this.EnableControls);
        this.Invoke(setEnable, new object[] { dialogState });
      }
      else
      {
        // Most controls are usable only in the Normal state; the download-file controls also need
        // getDownloadData to be true.
        this.btnQueryNetwork.Enabled = (dialogState == DialogStates.Normal);
        this.btnGetData.Enabled = (dialogState == DialogStates.Normal);
        this.btnDownload.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;

        // With graceful restart unchecked, the wait-time box, its label and manual restart are
        // switched off whatever the dialog state.
        if (!chkRestartGracefully.Checked)
        {
          txtWaitTime.Enabled =
            lblMaxWaitTimeInSec.Enabled =
            checkManualRestart.Enabled = false;
        }
        else
        {  
          txtWaitTime.Enabled =
            lblMaxWaitTimeInSec.Enabled = (dialogState == DialogStates.Normal);
          // Manual restart is also kept off on the tab page whose TabIndex is 3.
          checkManualRestart.Enabled =
              (xtraTabLists.SelectedTabPage.TabIndex != 3) && (dialogState == DialogStates.Normal);
        }

        bool allowManagedRestartControls = (xtraTabLists.SelectedTabPage.TabIndex != 3) && (dialogState == DialogStates.Normal);
        EnableManagedRestartControls(allowManagedRestartControls);
        this.checkShowNames.Enabled = (dialogState == DialogStates.Normal);
        this.checkShowDownloadableOnly.Enabled = (dialogState == DialogStates.Normal);
        this.checkIgnoreDiffPasswords.Enabled = (dialogState == DialogStates.Normal);
        this.cboDownloadFile.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;
        this.btnDownloadBrowse.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;
        this.dropDownBtnDownloadSelect.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;
        this.btnDownloadApply.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;
        this.btnDownloadExclude.Enabled = (dialogState == DialogStates.Normal) && getDownloadData;

        // The close button reads as Close only in Normal; in any other state it reads as Cancel.
        if (dialogState == DialogStates.Normal)
          this.btnClose.Text = MultiLang.Text("XtraFormISFirmwareDL.btnClose.Text");
        else
          this.btnClose.Text = MultiLang.Text("XtraFormISFirmwareDL.btnCancel.Text");
        // In the DownloadFile state, Apply and Select are turned back on after the lines above
        // disabled them, even when getDownloadData is false.
        if (dialogState == DialogStates.DownloadFile)
        {
          this.btnDownloadApply.Enabled = true;
          this.dropDownBtnDownloadSelect.Enabled = true;
        }
      }
    }

    /// <summary>
    /// Enables the graceful-restart checkbox by the flag alone, but enables the wait-time box and
    /// its label only if graceful restart is also checked. Exceptions are logged and not rethrown.
    /// </summary>
    private void EnableManagedRestartControls(bool enable)
    {
      try
      {
        lblMaxWaitTimeInSec.Enabled = enable && chkRestartGracefully.Checked;
        txtWaitTime.Enabled = enable && chkRestartGracefully.Checked;
        chkRestartGracefully.Enabled =  enable;
      }
      catch (Exception ex)
      {
        Logger.Error("Exception in methode \"EnableManagedRestartControls\"!", ex);
      }
    }
    #endregion Enable Controls

    #region Text translations
    /// <summary>
    /// The resource key is built from the enum name; for example, State.PreparedForDownload looks up
    /// "CCT.States.PreparedForDownload". A value with no enum name turns into its number, so the key then ends
    /// in digits.
    /// </summary>
    public string StateText(State state)
    {
      return MultiLang.Text("CCT.States." + state.ToString());
    }

    /// <summary>
    /// Builds the resource key as "Tristate." plus the enum's ToString(), the same way StateText
    /// does with its own prefix.
    /// </summary>
    public string TristateText(Tristate tristate)
    {
      return MultiLang.Text("Tristate." + tristate.ToString());
    }
    #endregion Text translations

    #region State Handling
    /// <summary>
    /// Hands the query to the firmware dataset, which holds the server rows and their states.
    /// </summary>
    protected System.Collections.Generic.IList<IISNr> GetIntercomServers(State state)
    {
      return dsFirmware.GetIntercomServers(state);
    }

    /// <summary>
    /// Hands creation of the version query for one server and state to the firmware dataset.
    /// </summary>
    protected IRestartGetVersions CreateGetVersions(IISNr isNr, State state)
    {
      return dsFirmware.CreateGetVersions(isNr, state);
    }

    /// <summary>
    /// Only PreparedForDownload, NoRight and NotSupported block selection; every other state,
    /// including any enum value added later, falls to default and counts as selectable.
    /// </summary>
    private bool CanSelectRow(State state)
    {
      switch (state)
      {
        case State.PreparedForDownload: return false;
        case State.NoRight: return false;
        case State.NotSupported: return false;
        default: break;
      }
      return true;
    }

    /// <summary>
    /// returns the selected intercom servers, or all selectable ones when no row is selected
    /// </summary>
    /// <returns>list of intercom server numbers</returns>
    protected System.Collections.Generic.List<IISNr> GetSelectedIntercomServers()
    {
      // A new list is built on each call and comes back empty if no row passes CanSelectRow.
      System.Collections.Generic.List<IISNr> list = new System.Collections.Generic.List<IISNr>();

      // With nothing selected, the dataset table is walked directly, not the grid view, so rows
      // come in table order and no grid filtering applies.
      if (gridViewISs.SelectedRowsCount == 0)
      {
        foreach (DataSetISFirmwareDL.IntercomServersRow row in dsFirmware.IntercomServers)
        {
          if (CanSelectRow(row.State))
            list.Add(new ISNr(row.ISNr));
        }
      }
      else
      {
        // GetSelectedRows returns grid row handles; the loop runs up to SelectedRowsCount and
        // reads each handle from that array.
        int[] selectedRows = gridViewISs.GetSelectedRows();
        for (int i = 0; i < gridViewISs.SelectedRowsCount; i++)
        {
          // Handles that are not data rows, such as group rows, are skipped, because they have no
          // backing DataRow to cast.
          if (gridViewISs.IsDataRow(selectedRows[i]))
          {
            // The grid's DataRow is cast to the typed dataset row to read its State and ISNr.
            DataSetISFirmwareDL.IntercomServersRow row = (DataSetISFirmwareDL.IntercomServersRow)gridViewISs.GetDataRow(selectedRows[i]);
            if (CanSelectRow(row.State))
              list.Add(new ISNr(row.ISNr));
          }
        }
      }

      // Example: three rows selected, one of them in NoRight, gives two entries; with nothing
      // selected, every row whose state passes CanSelectRow is returned.
      return list;
    }
    #endregion State Handling
  }
}
