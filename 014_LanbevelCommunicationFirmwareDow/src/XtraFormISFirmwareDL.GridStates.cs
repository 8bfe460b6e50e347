/*
 * Turns events from the firmware download into updates of the grids bound to dsFirmware and of the
 * isOverviewControl overview, and answers the download's questions for passwords and reconnects.
 * Handlers that may run on a worker thread first re-invoke themselves on the UI thread, through
 * SafeInvokeHelper or a delegate and Invoke. They then route through the SetState, SetCardState,
 * SetStationState and SetSisState families, which store a translated state text in the matching
 * table and mirror the state as a TypeValueState in the overview. Password events keep the
 * intercomServerPasswords dictionary that GetISPassword reads. The download-data event fills the
 * IS, card, station and Sis-Master tables and then sets getDownloadData.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using log4net;
using CommunicationErrorResponse = Lanbevel.Communication.MessageLayer.CommunicationErrorResponse;
using Timer = System.Windows.Forms.Timer;

namespace Lanbevel.Communication.FirmwareDownload
{
	public partial class XtraFormISFirmwareDL : DevExpress.XtraEditors.XtraForm, ITextTranslation
	{
		/// <summary>
		/// get the list of selected Sis-Masters to download a firmware.
		/// </summary>
		/// <returns>a list of selected Sis-Masters</returns>
		private List<IISNr> GetSelectedSISMasters()
		{
			List<IISNr> lst = new List<IISNr>();

			// When nothing is selected, every Sis-Master row that CanSelectRow accepts for its
			// state is taken. Otherwise only the selected rows are taken, and they must pass the
			// same check.
			if (gridViewSisMasters.SelectedRowsCount == 0)
			{
				foreach (DataSetISFirmwareDL.SisMastersRow row in dsFirmware.SisMasters)
				{
					if (CanSelectRow(row.State))
					{
						lst.Add(new ISNr(row.ISNr));
					}
				}
			}
			else
			{
				int[] selRows = gridViewSisMasters.GetSelectedRows();

				// selRows holds grid row handles, not table indexes, so each row is fetched
				// through the view. IsDataRow skips group rows, which have no data row behind
				// them.
				for (int i = 0; i < gridViewSisMasters.SelectedRowsCount; i++)
				{
					if (gridViewSisMasters.IsDataRow(selRows[i]))
					{
						// The cast assumes the view's data rows come from the SisMasters table.
						DataSetISFirmwareDL.SisMastersRow row = (DataSetISFirmwareDL.SisMastersRow)gridViewSisMasters.GetDataRow(selRows[i]);
						if (CanSelectRow(row.State))
						{
							lst.Add(new ISNr(row.ISNr));
						}
					}
				}
			}

			return lst;
		}

		/// <summary>
		/// if offline-DL has finished with or without error
		/// </summary>
		private void HandleOfflineDLFinished(bool successful)
		{
			// Invoke is synchronous, so the worker thread waits until the UI thread has handled
			// the result.
			if (InvokeRequired)
			{
				HandleOfflineDLFinishedDelegate del = new HandleOfflineDLFinishedDelegate(HandleOfflineDLFinished);
				Invoke(del, successful);
				return;
			}

			// The flag is cleared before branching, so it is false both after closing and after
			// the timer starts.
			inOfflineDownload = false;

			if (!successful)
			{
				// A failed offline download closes the whole form rather than going on.
				Close();
				return;
			}

			// On success nothing more happens here; the next step is left to the tick handler of
			// timerImmediateOfflineDL.
			timerImmediateOfflineDL.Start();
		}

		/// <summary>
		/// get password of a certain IS
		/// </summary>
		private string GetISPassword(IISNr isNr)
		{
			string pw = null;
			// The dictionary is keyed by isNr.Number. TryGetValue sets pw to null when the key is
			// missing, so an IS with no stored password yields null.
			intercomServerPasswords.TryGetValue(isNr.Number, out pw);

			return pw;
		}

		/// <summary>
		/// set a cct-IS-overview
		/// </summary>
		private void SetISOverview(DeviceTypes deviceType, IISNr isNr, IAddress address, State state)
		{
			// These overloads fill in defaults down the chain: typeDetail 0, subStation false and
			// exStationType 0.
			SetISOverview(deviceType, isNr, address, state, 0);
		}

		private void SetISOverview(DeviceTypes deviceType, IISNr isNr, IAddress address, State state, byte typeDetail)
		{
			SetISOverview(deviceType, isNr, address, state, typeDetail, false, 0x00);
		}

		private void SetISOverview(DeviceTypes deviceType, IISNr isNr, IAddress address, State state, byte typeDetail, bool subStation)
		{
			SetISOverview(deviceType, isNr, address, state, typeDetail, subStation, 0x00);
		}

		private void SetISOverview(DeviceTypes deviceType, IISNr isNr, IAddress address, State state, byte typeDetail, bool subStation, byte exStationType)
		{
			// typeDetail is read as a StationTypes value and paired with exStationType to look up
			// an extended station type. When the lookup gives null, the plain constructor with
			// deviceType and typeDetail is used; otherwise the extended type replaces both.
			Lanbevel.Communication.Common.Cct.ExStationType exType = Lanbevel.Communication.Common.Cct.ExStationTypes.GetExStationType((StationTypes)typeDetail, exStationType);

			TypeValue tv = null;

			if (exType == null)
			{
				tv = new TypeValue(deviceType, typeDetail, isNr, address, GetValueState(state), subStation);
			}
			else
			{
				tv = new TypeValue(exType, isNr, address, GetValueState(state), subStation);
			}

			isOverviewControl.SetTypeValue(tv);
		}

		private void SetISOverview(TypeValueState stateFrom, TypeValueState stateTo)
		{
			// Moves every overview entry that is in stateFrom to stateTo in one call.
			isOverviewControl.ChangeTypeValues(stateFrom, stateTo);
		}

		private void SetISOverview(IDataRow row, Lanbevel.Communication.CommunicationCCT.State state)
		{
			// Card and station rows get a device-level overview entry; any other row only updates
			// the entry for its IS.
			if (row is IDeviceDataRow)
			{
				IDeviceDataRow stRow = (IDeviceDataRow)row;
				DeviceTypes deviceType = DeviceTypes.Cards;
				bool subStation = false;

				// Cards are never sub-stations. Only station rows carry the SubDevice flag and
				// switch deviceType to Stations.
				if (!stRow.IsCard)
				{
					subStation = stRow.SubDevice;
					deviceType = DeviceTypes.Stations;
				}


				// This is the same extended-type lookup as the byte overload, but it takes the
				// type and extension from the row.
				Lanbevel.Communication.Common.Cct.ExStationType exType = Lanbevel.Communication.Common.Cct.ExStationTypes.GetExStationType((StationTypes)stRow.Type, stRow.ExStationType);

				TypeValue tv = null;

				if (exType == null)
				{
					tv = new TypeValue(deviceType, stRow.Type, new ISNr(stRow.ISNr), new Lanbevel.Communication.Common.DataTypes.Address(stRow.Address), GetValueState(state), subStation);
				}
				else
				{
					tv = new TypeValue(exType, new ISNr(stRow.ISNr), new Lanbevel.Communication.Common.DataTypes.Address(stRow.Address), GetValueState(state), subStation);
				}

				isOverviewControl.SetTypeValue(tv);
			}
			else
			{
				SetISOverview(new ISNr(row.ISNr), state);
			}
		}


		private void SetISOverview(IISNr isNr, State state)
		{
			isOverviewControl.SetTypeValue(new TypeValue(isNr, GetValueState(state)));
		}

		private TypeValueState GetValueState(State state)
		{
			// Any state not listed in the switch, such as State.Unknown, falls through to Ok.
			// Error and the Failure group both map to Failure.
			TypeValueState valueState = TypeValueState.Ok;

			switch (state)
			{
				case State.Error:
					valueState = TypeValueState.Failure;
					break;
				case State.Warning:
					valueState = TypeValueState.Warning;
					break;
				case State.Failure:
				case State.WrongPassword:
				case State.ErrorSTAGE:
				case State.FailureGetData:
					valueState = TypeValueState.Failure;
					break;
				case State.SentHeader:
				case State.Finished:
					valueState = TypeValueState.Ok;
					break;
				case State.InOffline:
				case State.Restarting:
				case State.DisVersion:
				case State.Continue:
					valueState = TypeValueState.Work;
					break;
				case State.Skipped:
				case State.NoAnswer:
				case State.SafeMode:
					valueState = TypeValueState.Offline;
					break;
				case State.Password:
					valueState = TypeValueState.Prepared;
					break;
			}

			return valueState;
		}

		#region SetGrid

		/// <summary>
		/// set Progress to a IS
		/// </summary>
		protected void SetISProgress(IISNr isNr, byte value)
		{
			dsFirmware.IntercomServers.SetISProgress(isNr, value);
		}

		/// <summary>
		/// set downloadinfos to a certain IS
		/// </summary>
		protected void SetInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, string comment)
		{
			dsFirmware.IntercomServers.SetInfo(isNr, blockNr, versInfos, comment);
		}

		/// <summary>
		/// set state to certain IS
		/// </summary>
		protected void SetState(IISNr isNr, State state)
		{
			// A generic Failure or FailureGetData must not overwrite ErrorSTAGE or WrongPassword,
			// so the more specific password error stays in the grid text. The overview below is
			// still updated in every case. For example, an IS in WrongPassword that then gets
			// SetFail keeps WrongPassword in its row while the overview shows Failure.
			bool toSet = true;

			if (state == State.Failure || state == State.FailureGetData)
			{
				State isState = dsFirmware.IntercomServers.GetState(isNr);

				if (isState == State.ErrorSTAGE || isState == State.WrongPassword)
				{
					toSet = false;
				}

			}

			if (toSet)
			{
				dsFirmware.IntercomServers.SetState(isNr, state, StateText(state));
			}

			SetISOverview(isNr, state);
		}

		/// <summary>
		/// set state to certain IS
		/// </summary>
		protected void SetState(IISNr isNr, State state, ushort counter)
		{
			// This applies the same overwrite rule as the other overload, but the grid text
			// carries a counter.
			bool toSet = true;

			if (state == State.Failure || state == State.FailureGetData)
			{
				State isState = dsFirmware.IntercomServers.GetState(isNr);

				if (isState == State.ErrorSTAGE || isState == State.WrongPassword)
				{
					toSet = false;
				}

			}

			if (toSet)
			{
				dsFirmware.IntercomServers.SetState(isNr, state, StateTextWithCounter(state, counter));
			}

			SetISOverview(isNr, state);
		}

		protected string StateTextWithCounter(Lanbevel.Communication.CommunicationCCT.State state, ushort counter)
		{
			// The text is built as "<translated state>: <counter> <translated seconds unit>". A
			// counter of 30 gives the state name, then ": 30 ", then the short seconds text.
			return MultiLang.Text("CCT.States." + state.ToString()) + ": " + counter + " " + MultiLang.Text("TimeUnit.SecondsShort");
		}

		/// <summary>
		/// set failure to a certain IS
		/// </summary>
		protected void SetFail(IISNr isNr)
		{
			// In the GetData dialog state the failure is recorded as FailureGetData, so it can be
			// told apart from a failure during the download itself. Progress is reset either way.
			if (DialogState == DialogStates.GetData)
			{
				SetState(isNr, State.FailureGetData);
			}
			else
			{
				SetState(isNr, State.Failure);
			}

			dsFirmware.IntercomServers.SetISProgress(isNr, 0);
		}

		/// <summary>
		/// set total-Progress of DL
		/// </summary>
		protected void SetProgress(byte value)
		{
			if (InvokeRequired)
			{
				try
				{
					SetProgressDelegate del = new SetProgressDelegate(SetProgress);
					Invoke(del, value);
				}
				catch (Exception)
				{
					// Application closed
				}
			}
			else
			{
				// Only runs on the UI thread, so progressFull is touched only from there.
				progressFull.Position = value;
			}
		}

		/// <summary>
		/// set version of an IS
		/// </summary>
		protected void SetISVersion(IISNr isNr, IVersionInfos versions)
		{
			dsFirmware.IntercomServers.SetVersion(isNr, versions);
		}

		/// <summary>
		/// set progress for certain card
		/// </summary>
		protected void SetCardProgress(IISNr isNr, IAddress address, byte value)
		{
			dsFirmware.Cards.SetCardProgress(isNr, address, value);
		}

		/// <summary>
		/// set a state of al kind of ect-device in a certain IS
		/// </summary>
		protected void SetCardState(IISNr isNr, State firstState, State secondState, State stateToSet, short counter)
		{
			// This collects the devices of the IS in firstState through CreateGetVersions. If
			// there are none and secondState is not Unknown, it tries secondState instead.
			IRestartGetVersions set = CreateGetVersions(isNr, firstState);

			if (set.Count == 0 && secondState != State.Unknown)
			{
				set = CreateGetVersions(isNr, secondState);
			}

			foreach (IRestartGetVersion getVersion in set)
			{
				// Only card entries are changed here, even though the set can hold other device
				// types.
				if (getVersion != null && getVersion.DeviceType == DeviceTypes.Cards)
				{
					// A negative counter means the text has no counter. A value of 0 or more is
					// shown, as in counter 15 giving the "state: 15 unit" text.
					if (counter > -1)
					{
						SetCardState(isNr, getVersion.Address, stateToSet, (ushort)counter);
					}
					else
					{
						SetCardState(isNr, getVersion.Address, stateToSet);
					}
				}
			}
		}

		protected void SetCardState(IISNr isNr, IAddress address, State state)
		{
			// The grid row and the overview entry are updated together, so both show the same
			// state.
			dsFirmware.Cards.SetState(isNr, address, state, StateText(state));
			SetISOverview(DeviceTypes.Cards, isNr, address, state);
		}

		protected void SetCardState(IISNr isNr, IAddress address, State state, ushort counter)
		{
			dsFirmware.Cards.SetState(isNr, address, state, StateTextWithCounter(state, counter));
			SetISOverview(DeviceTypes.Cards, isNr, address, state);
		}

		/// <summary>
		/// set failure on certain card
		/// </summary>
		protected void SetCardFailure(IISNr isNr, IAddress address)
		{
			// State comes first, then progress is reset to 0, so the failed card shows no partial
			// progress.
			SetCardState(isNr, address, State.Failure);
			SetCardProgress(isNr, address, 0);
		}

		/// <summary>
		/// set version for a certain card
		/// </summary>
		protected void SetCardVersion(IISNr isNr, IAddress address, IVersionInfos versions)
		{
			dsFirmware.Cards.SetVersion(isNr, address, versions);
		}

		/// <summary>
		/// set progress for a special station
		/// </summary>
		protected void SetStationProgress(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, byte value)
		{
			dsFirmware.Stations.SetStationProgress(isNr, address, stationType, subStation, extendedClient, value);
		}

		/// <summary>
		/// set state for a certain station
		/// </summary>
		protected void SetStationState(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, State state)
		{
			// Stations.SetState returns the updated row or null. The row supplies ExStationType
			// for the overview lookup, and 0 is used when no row was found.
			DataSetISFirmwareDL.StationsRow row = dsFirmware.Stations.SetState(isNr, address, stationType, subStation, extendedClient, state, StateText(state));
			SetISOverview(DeviceTypes.Stations, isNr, address, state, stationType, subStation, row == null ? (byte)0 : row.ExStationType);
		}

		/// <summary>
		/// set failure for a special station
		/// </summary>
		protected void SetStationFailure(IISNr isNr, IAddress address, byte stationType, bool extendedClient, bool subStation)
		{
			// In this signature extendedClient comes before subStation, but both are passed to the
			// callee in its own order.
			SetStationState(isNr, address, stationType, subStation, extendedClient, State.Failure);
			SetStationProgress(isNr, address, stationType, subStation, extendedClient, 0);

		}

		/// <summary>
		/// set version for a certain station
		/// </summary>
		protected void SetStationVersion(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient, IVersionInfos versions)
		{
			dsFirmware.Stations.SetVersion(isNr, address, stationType, subStation, extendedClient, versions);
		}

		/// <summary>
		/// set progress of a certain SisMaster
		/// </summary>
		protected void SetSisProgress(string serialNr, byte value)
		{
			dsFirmware.SisMasters.SetProgress(serialNr, value);
		}

		/// <summary>
		/// set state of a certain SisMaster
		/// </summary>
		protected void SetSisState(string serialNr, State state)
		{
			dsFirmware.SisMasters.SetState(serialNr, state, StateText(state));
		}

		/// <summary>
		/// set failure of a certain SisMaster
		/// </summary>
		protected void SetSisFailure(KindOfDLItem item)
		{
			// Both state and progress are reset, as for cards and stations.
			SetSisState(item.SerialNr, State.Failure);
			dsFirmware.SisMasters.SetProgress(item.SerialNr, 0);

			//if the first or the second sis-master is not available stop the whole process
			if (item.DownloadState == Common.Cct.Download.SisDownloadState.StateFileLost)
			{
				isFirmwareDLMsgs_OnFinished(false);
			}
		}
		#endregion

		/// <summary>
		/// select devicetype to download
		/// </summary>
		protected void SelectTabPage(DeviceTypes workingOn)
		{
			// Values of DeviceTypes without a case leave the selected tab as it is.
			if (InvokeRequired)
			{
				SelectTabPageDelegate del = new SelectTabPageDelegate(SelectTabPage);
				Invoke(del, workingOn);
				return;
			}

			switch (workingOn)
			{
				case DeviceTypes.Cards:
					xtraTabLists.SelectedTabPage = xtraTabCards;
					break;
				case DeviceTypes.IntercomServers:
					xtraTabLists.SelectedTabPage = xtraTabIntercomServers;
					break;
				case DeviceTypes.Stations:
					xtraTabLists.SelectedTabPage = xtraTabStations;
					break;
				case DeviceTypes.SisMasters:
					xtraTabLists.SelectedTabPage = xtraTabSisMasters;
					break;
			}
		}

		#region ISFirmwareDL-Events
		private CommunicationErrorResponse OnCommunicationError(IISNr isNr)
		{
			// The reconnect result for the IS is handed back to the download as its answer to the
			// communication error.
			return (CommunicationErrorResponse)isFirmwareDL.Connect.Reconnect(isNr);
		}

		/// <summary>
		/// These handlers only forward download callbacks to the grid setters of this class.
		/// </summary>
		private void OnProgress(byte value)
		{
			SetProgress(value);
		}

		private void OnISProgress(IISNr isNr, byte value)
		{
			SetISProgress(isNr, value);
		}

		private void OnISFail(IISNr isNr)
		{
			SetFail(isNr);
		}

		#region Messages
		void isFirmwareDLMsgs_OnFirmwareDLError(IISNr isNr, ISFirmwareDLError firmwareDLError)
		{
			if (InvokeRequired)
			{
				// SafeInvokeHelper calls this same method again by reflection with this argument
				// array, so the array must match the parameter list in count and order.
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, firmwareDLError });
				return;
			}

			// The error text is looked up under "ISFirmwareDLError." plus the enum name and added
			// to errorInfo for this IS.
			errorInfo.Add(isNr, MultiLang.Text("ISFirmwareDLError." + firmwareDLError.ToString()));
		}

		void isFirmwareDLMsgs_OnISContinue(IISNr isNr)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });

				return;
			}

			SetState(isNr, State.Continue);
		}

		void isFirmwareDLMsgs_OnStationContinue(IISNr isNr, IAddress address, byte stationType, bool subStation, bool extendedClient)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
					new object[] { isNr, address, stationType, subStation, extendedClient });

				return;
			}

			SetStationState(isNr, address, stationType, subStation, extendedClient, State.Continue);
		}

		void isFirmwareDLMsgs_OnCardContinue(IISNr isNr, IAddress address, Cards cardType)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
					new object[] { isNr, address, cardType });
				return;
			}

			SetCardState(isNr, address, State.Continue);
		}

		void isFirmwareDLMsgs_OnSisContinue(string serialNr)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { serialNr });
				return;
			}

			SetSisState(serialNr, State.Continue);
		}

		void isFirmwareDLMsgs_OnISWarning(IISNr isNr)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });
				return;
			}

			SetState(isNr, State.Warning);

		}

		void isFirmwareDLMsgs_OnStationWarning(IISNr isNr, IAddress address,
										byte stationType, bool subStation, bool extendedClient)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
					new object[] { isNr, address, stationType, subStation, extendedClient });
				return;
			}

			SetStationState(isNr, address, stationType, subStation, extendedClient, State.Warning);

		}

		void isFirmwareDLMsgs_OnCardWarning(IISNr isNr, IAddress address, Cards cardType)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(),
					new object[] { isNr, address, cardType });
				return;
			}

			SetCardState(isNr, address, State.Warning);
		}

		void isFirmwareDLMsgs_OnSisWarning(string serialNr)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { serialNr });
				return;
			}

			SetSisState(serialNr, State.Warning);
		}

		IPasswd isFirmwareDLMsgs_OnRequestPassword(IISNr isNr, bool isRetry)
		{
			if (InvokeRequired)
			{
				// The dialog must run on the UI thread; the worker gets back the password, or null
				// if the dialog was cancelled.
				return SafeInvokeHelper.Invoke<IPasswd>(this, MethodBase.GetCurrentMethod(), new object[] { isNr, isRetry });
			}

			XtraFormPasswordRequest passwordRequest = new XtraFormPasswordRequest(isNr, isRetry);
			IPasswd password = null;

			// Any result other than OK leaves password null.
			if (passwordRequest.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
			{
				password = passwordRequest.Password;
			}

			return password;
		}

		void isFirmwareDLMsgs_OnISPassword(IISPasswd intercomServer)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { intercomServer });
				return;
			}

			// The old entry is removed first, because Dictionary.Add throws on a key that already
			// exists.
			if (intercomServerPasswords.ContainsKey(intercomServer.Number.Number))
			{
				intercomServerPasswords.Remove(intercomServer.Number.Number);
			}

			// When the IS reports no password object, a fixed default string is stored instead.
			string password = "0000";

			if (intercomServer.Password != null)
			{
				password = intercomServer.Password.Password;
			}

			intercomServerPasswords.Add(intercomServer.Number.Number, password);
		}

		void isFirmwareDLMsgs_OnISFailPassword(Lanbevel.Common.DataTypes.IISNr isNr, PasswordError error)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, error });
				return;
			}

			// if there is something wrong reset the first password
			if (intercomServerPasswords.ContainsKey(isNr.Number))
			{
				intercomServerPasswords.Remove(isNr.Number);
			}

			if (isNr != null)
			{
				switch (error)
				{
					// WrongPassword and ErrorSTAGE are the states that SetState later protects
					// from being overwritten by a generic failure. Each also adds its text to
					// errorInfo.
					case PasswordError.Wrong:
						SetState(isNr, State.WrongPassword);
						errorInfo.Add(isNr, StateText(State.WrongPassword));
						break;
					case PasswordError.REQUEST_FAILED:
						SetState(isNr, State.ErrorSTAGE);
						errorInfo.Add(isNr, StateText(State.ErrorSTAGE));
						break;
					// Any other password error is handled as a plain failure, which also resets
					// progress.
					default:
						SetFail(isNr);
						break;
				}
			}
			else
			{
				SetFail(isNr);
			}
		}

		void isFirmwareDLMsgs_OnISInfo(IISNr isNr, IBlockNr blockNr, IList<IVersionInfo> versInfos, IComment comment)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, blockNr, versInfos, comment });
				return;
			}

			// Only the Comment text of the IComment is stored in the row.
			SetInfo(isNr, blockNr, versInfos, comment.Comment);
		}

		void isFirmwareDLMsgs_OnISExecute(IISNr isNr)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr });

				return;
			}

			// Starting execution resets the IS progress to 0 and marks it InOffline.
			SetISProgress(isNr, 0);
			SetState(isNr, State.InOffline);
		}

		void isFirmwareDLMsgs_OnISFinished(Lanbevel.Common.DataTypes.IISNr isNr, byte progress, bool restartNeeded, bool progressValue, ushort safeMode, bool restartNeededValidatedByManagedRestart, Lanbevel.Communication.MessageLayer.ManagedRestartConfigState configState, bool isManualRestart, byte connectedISType)
		{
			try
			{
				if (InvokeRequired)
				{
					SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, progress, restartNeeded, progressValue, safeMode, restartNeededValidatedByManagedRestart, configState, isManualRestart, connectedISType });
					return;
				}

				// Overall progress is updated only when progressValue says progress carries a
				// value.
				if (progressValue)
				{
					SetProgress(progress);
				}

				//nicht Abbruch oder Objekt nicht ansprechbar
				if (dsFirmware.IntercomServers.GetState(isNr) != State.Failure &&
					dsFirmware.IntercomServers.GetState(isNr) != State.FailureGetData)
				{
					//Nicht übersprungen
					if (dsFirmware.IntercomServers.GetState(isNr) != State.Skipped)
					{
						if (dsFirmware.IntercomServers.GetState(isNr) != State.InOffline)
						{
							// An IS that was not offline ends as Restarting when a restart is
							// needed, and as Finished otherwise.
							SetState(isNr, restartNeeded ? State.Restarting : State.Finished);
						}
						else
						{
							// For an IS that went offline, the row's stored type, the connected
							// type and the stored version decide whether the download could reach
							// it.
							DataSetISFirmwareDL.IntercomServersRow row = dsFirmware.IntercomServers.FindByISNr(isNr.Number);
							IVersionInfo versionInfo = dsFirmware.IntercomServers.GetVersionFromIS(isNr.Number);

							// The checks are applied in order. A non-downloadable IS becomes
							// NoAnswer. Otherwise a safeMode above 1 becomes SafeMode, so 2 gives
							// SafeMode while 0 or 1 gives SentHeader.
							if (!IsISDownloadable((IntercomServerTypes)row.Type, (IntercomServerTypes)connectedISType, versionInfo))
							{
								SetState(isNr, State.NoAnswer);
							}
							else if (safeMode > 1)
							{
								SetState(isNr, State.SafeMode);
							}
							else
							{
								SetState(isNr, State.SentHeader);
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Errors are logged and not thrown again, so a bad event does not stop later
				// handlers.
				Logger.Error("Exception in methode \"isFirmwareDLMsgs_OnISFinished\"!", ex);
			}
		}

		void isFirmwareDLMsgs_OnDownloadData(IISNr isNr, StorageDownloadData data)
		{
			if (InvokeRequired)
			{
				SafeInvokeHelper.Invoke(this, MethodBase.GetCurrentMethod(), new object[] { isNr, data });
				return;
			}

			try
			{
				// sisType stays Unknown until the CPU card row is reached. Cards listed before it
				// are added with Unknown and cards after it with the CPU card's IS type, so the
				// order of data.Cards matters.
				IntercomServerTypes sisType = IntercomServerTypes.Unknown;

				foreach (StorageCardData row in data.Cards)
				{
					if (row.Tag == (byte)Cards.CPUCard)
					{
						// The CPU card row updates both the IS table and the Sis-Master table
						// instead of being added as a card.
						dsFirmware.IntercomServers.Update(this, row);

						sisType = row.IsType;

						dsFirmware.SisMasters.Update(this, row);
					}
					else if (row.Online != Tristate.False || row.Tag == (byte)Cards.S0)
					{
						dsFirmware.Cards.Add(this, row, dsMasterData.Cards, sisType);
					}
				}

				foreach (StorageStationData row in data.Stations)
				{
					// Stations reported as offline are left out, while online and unknown ones are
					// added.
					if (row.Online != Tristate.False)
					{
						dsFirmware.Stations.Add(this, row, dsMasterData.Stations);
					}
				}

				// The flag is set only when all rows were processed without an exception.
				getDownloadData = true;
			}
			catch (Exception ex)
			{
				// After a failure getDownloadData stays unchanged, and the rows added before the
				// exception stay in the tables.
				Logger.Fatal("Exception in FirmwareDLMsgs_OnDownloadData", ex);
			}

		}
		#endregion // Messages

		#endregion // ISFirmwareDL-Events

	}

}
