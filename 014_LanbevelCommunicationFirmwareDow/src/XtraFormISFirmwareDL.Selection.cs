/*
 * Lets the user choose which devices receive a firmware file and keeps the device grids, the
 * overview and the file combo in step with that choice. SelectForDownload picks one of four
 * selectors for a loaded file. Each selector builds a new FirmwareData in the shared firmwareData
 * field, lets its dsFirmware table preselect rows, mirrors them into the grid with SelectRows and
 * cancels rows from the previous FirmwareData that are no longer chosen. The
 * WorkOnSelectionChangedEvent flag gates SelectionChangedHandling: the selectors set it only at
 * their end, and the handler clears it while it changes the selection itself. The rest styles the
 * grids, toggles columns and filters, saves and restores grid layouts, and handles the restart
 * option and disposal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

using Lanbevel.Common.Defines;

using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;

using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.MessageLayer;

using Lanbevel.Common;
using Lanbevel.MultiLanguage;

using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;

using log4net;
using IS = Lanbevel.Communication.MessageLayer.ICPUObject;

namespace Lanbevel.Communication.FirmwareDownload
{
	public partial class XtraFormISFirmwareDL : XtraForm, ITextTranslation
	{
		/// <summary>
		/// Adds row colour rules that match a cell value. Unsupported generic types are grey, and
		/// rows that are not unlocked or have no computer access are light grey. Rows needing a
		/// download, timed out or without an IS are red, rows waiting for restart are yellow, and
		/// finished downloads are magenta. ApplyToRow colours the whole row, not just the matched
		/// cell.
		/// </summary>
		private void StyleConditions()
		{
			// The type column is compared with the byte value of the enum, so the column must hold
			// that numeric type code.
			StyleFormatCondition sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISType, null, (byte)DownloadTypes.GenericNotSupported);
			sfcRow.Appearance.BackColor = Color.Gray;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColCardsISType, null, (byte)DownloadTypes.GenericNotSupported);
			sfcRow.Appearance.BackColor = Color.Gray;
			sfcRow.ApplyToRow = true;
			gridViewCards.FormatConditions.Add(sfcRow);

            sfcRow = new StyleFormatCondition(
                FormatConditionEnum.Equal, this.gridColISState, null, StateText(State.NotUnlocked));
            sfcRow.Appearance.BackColor = Color.LightGray;
            sfcRow.ApplyToRow = true;
            this.gridViewISs.FormatConditions.Add(sfcRow);
            // The same condition object is added to a second view.
            this.gridViewSisMasters.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISState, null, StateText(State.NoAccessToComputer));
			sfcRow.Appearance.BackColor = Color.LightGray;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);
			gridViewSisMasters.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISState, null, StateText(State.DownloadVersion));
			sfcRow.Appearance.BackColor = Color.Red;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);
			gridViewCards.FormatConditions.Add(sfcRow);
			gridViewStations.FormatConditions.Add(sfcRow);
			gridViewSisMasters.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISState, null, StateText(State.DownloadAfterRestart));
			sfcRow.Appearance.BackColor = Color.Red;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);
			gridViewSisMasters.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISState, null, StateText(State.Timeout));
			sfcRow.Appearance.BackColor = Color.Red;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, gridColISState, null, StateText(State.NoIS));
			sfcRow.Appearance.BackColor = Color.Red;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(
				FormatConditionEnum.Equal, this.gridColISState, null, StateText(State.WaitForRestart));
			sfcRow.Appearance.BackColor = Color.Yellow;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);

			sfcRow = new StyleFormatCondition(FormatConditionEnum.Equal, gridColISState, null, StateText(State.DownloadFinished));
			sfcRow.Appearance.BackColor = Color.Magenta;
			sfcRow.ApplyToRow = true;
			gridViewISs.FormatConditions.Add(sfcRow);
			gridViewSisMasters.FormatConditions.Add(sfcRow);
		}

		/// <summary>
		/// Name columns on the cards and stations grids follow the checkbox directly.
		/// </summary>
		private void ShowNamesCheckChanged()
		{

			if (checkShowNames.Checked)
			{
				gridColCardsName.Visible = true;
				gridColStationsName.Visible = true;
			}
			else
			{
				gridColCardsName.Visible = false;
				gridColStationsName.Visible = false;
			}
		}

		/// <summary>
		/// The filter uses DataColumn expression syntax on each table's DefaultView and affects
		/// only the cards and stations lists.
		/// </summary>
		private void ShowDownloadOnlyCheckChanged()
		{

			if (checkShowDownloadableOnly.Checked)
			{
				dsFirmware.Cards.DefaultView.RowFilter = "DownloadAble = true";
				dsFirmware.Stations.DefaultView.RowFilter = "DownloadAble = true";
				
				// While the filter is on, every remaining row would read true in the Downloadable
				// column, so the column is hidden.
				gridColCardsDownloadable.Visible = false;
				gridColStationsDownloadable.Visible = false;
			}
			else
			{
				// An empty filter string removes the filter, so all rows show again together with
				// the column.
				dsFirmware.Cards.DefaultView.RowFilter = "";
				dsFirmware.Stations.DefaultView.RowFilter = "";
				
				gridColCardsDownloadable.Visible = true;
				gridColStationsDownloadable.Visible = true;
			}
		}

		/// <summary>
		/// Writes each of the four grid layouts to its own XML file in the local application data
		/// folder. RestoreLayout reads the same paths back.
		/// </summary>
		private void SaveLayout()
		{
			// DataGrids
			string filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileCards);
			gridViewCards.SaveLayoutToXml(filePath);

			filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileISs);
			gridViewISs.SaveLayoutToXml(filePath);

			filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileStations);
			gridViewStations.SaveLayoutToXml(filePath);

			filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileSisMasters);
			gridViewSisMasters.SaveLayoutToXml(filePath);
		}

		private void RestoreLayout()
		{

			//Restore Layout of the Grids
			string filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileCards);
			// A missing file, such as on first start, is skipped, so that grid keeps its designer
			// layout.
			if (File.Exists(filePath))
			{
				gridViewCards.RestoreLayoutFromXml(filePath);
			}

			filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileISs);
			if (File.Exists(filePath))
			{
				gridViewISs.RestoreLayoutFromXml(filePath);
			}

			filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileStations);
			if (File.Exists(filePath))
			{
				gridViewStations.RestoreLayoutFromXml(filePath);
			}
            filePath = Path.Combine(Lanbevel.Utils.Misc.ApplicationEnvironment.ApplicationLocalAppDataPath, LayoutFileSisMasters);
            if (File.Exists(filePath))
            {
                gridViewSisMasters.RestoreLayoutFromXml(filePath);
            }

        }

		/// <summary>
		/// Does nothing for a null file or for one that is not loaded or not downloadable. Any
		/// exception is logged and not rethrown.
		/// </summary>
		private void SelectForDownload(GEHFileData gehFile, DownloadVersionSelect dlVersionSelect, DownloadVersionSelect lastDlVersionSelect)
		{
			if (gehFile == null)
			{
				return;
			}

			try
			{
				if (gehFile.Loaded && gehFile.GEHFile.IsDownloadable)
				{
					// The dialog state changes before routing, so it is set even when the selector
					// then finds no matching device type and returns.
					DialogState = DialogStates.DownloadFile;

					// SiS-Master
					if (gehFile.GEHFile.FileType == DownloadFileType.SIS)
					{
						SelectSisMasters(gehFile, dlVersionSelect, lastDlVersionSelect);
					}
					else if (gehFile.GEHFile.HeaderType == HeaderType.Device || gehFile.GEHFile.HeaderType == HeaderType.DeviceARM)
					{
						SelectStations(gehFile, dlVersionSelect, lastDlVersionSelect);
					}
					else if (gehFile.GEHFile.DownloadType == (Byte)DownloadTypes.IntercomServer)
					{
						SelectIntercomServers(gehFile, dlVersionSelect, lastDlVersionSelect);
					}
					else
					{
						SelectCards(gehFile, dlVersionSelect, lastDlVersionSelect);
					}
				}
			}
			catch (Exception ex)
			{
				Logger.Error("Firmwaredownload dialog, select for download failed.", ex);
			}
		}

		/// <summary>
		/// A generic download type expands to every station type listed for it; otherwise the
		/// single station row for that type is used. In both cases the SubProcessor flag comes from
		/// the row that GetData returns for the download type.
		/// </summary>
		private void SelectStations(GEHFileData gehFile, DownloadVersionSelect dlVersionSelect, DownloadVersionSelect lastDlVersionSelect)
		{
			List<DataSetMasterData.StationsRow> stations = null;
			bool generic = false;
			bool subProcessor = false;

			if (dsMasterData.GenericStations.IsGenericType(gehFile.GEHFile.DownloadType))
			{
				generic = true;
				IList<StationTypes> typesGeneric = dsMasterData.GenericStations.GetTypes(gehFile.GEHFile.DownloadType);
				stations = dsMasterData.Stations.GetStations(typesGeneric);

				// get type for subprocessor
				DataSetMasterData.StationsRow stationSubprocessor = dsMasterData.Stations.GetData(gehFile.GEHFile.DownloadType, true);
				if (stationSubprocessor != null)
				{
					subProcessor = stationSubprocessor.SubProcessor;
				}
			}
			else
			{
				DataSetMasterData.StationsRow station = dsMasterData.Stations.GetData(gehFile.GEHFile.DownloadType, true);
				if (station != null)
				{
					subProcessor = station.SubProcessor;
					stations = new List<DataSetMasterData.StationsRow>();
					stations.Add(station);
				}
			}

			// No match leaves firmwareData and the selected tab unchanged. The {0:X} format logs
			// the type in hex, so 42 is written as 2A.
			if (stations == null || stations.Count == 0)
			{
				Logger.WarnFormat("Station type or generic station type \"{0:X}\" not found.", gehFile.GEHFile.DownloadType);
				return;
			}

			// The rows are copied one by one because a List of StationsRow is not convertible to
			// IList of IMDDeviceRow, since generic interfaces are invariant.
			IList<IMDDeviceRow> stationsRows = new List<IMDDeviceRow>();
			foreach (var station in stations)
			{
				stationsRows.Add(station);
			}
			FirmwareData lastFirmwareData = null;
			bool CompareLastSelection = false;

			// With a known previous version choice, the outgoing firmwareData is kept for
			// UpdateUnselectedRows, and PrepareForDownload is told to compare against it. With
			// Unknown, lastFirmwareData stays null and nothing is cancelled.
			if (lastDlVersionSelect != DownloadVersionSelect.Unknown)
			{
				lastFirmwareData = firmwareData;
				CompareLastSelection = true;
			}
			firmwareData = new FirmwareData(xtraTabStations, gridViewStations, gehFile, this, generic, dsFirmware.Stations, stationsRows, true);
			firmwareData.SubProcessor = subProcessor;
			xtraTabLists.SelectedTabPage = xtraTabStations;

			// Must run after the new FirmwareData exists, because the table receives it and fills
			// its preselection.
			dsFirmware.Stations.PrepareForDownload(stations, firmwareData, dlVersionSelect, CompareLastSelection);

			// SelectRows first shows the preselection, then stale rows are cancelled. Only after
			// that is the handler enabled, so the selection made here is not filtered again as a
			// user change.
			SelectRows(firmwareData);
			UpdateUnselectedRows(firmwareData, lastFirmwareData);
			firmwareData.WorkOnSelectionChangedEvent = true;
		}

		/// <summary>
		/// Same flow as SelectStations without a subprocessor flag. Generic card types resolve
		/// through their generic rows together with the file itself, and a direct type uses
		/// GetData.
		/// </summary>
		private void SelectCards(GEHFileData gehFile, DownloadVersionSelect dlVersionSelect, DownloadVersionSelect lastDlVersionSelect)
		{
			List<DataSetMasterData.CardsRow> cards = null;
			bool generic = false;
			GEHFile gehFileNative = gehFile.GEHFile;

			if (dsMasterData.GenericCards.IsGenericType(gehFileNative.DownloadType))
			{
				generic = true;
				IList<DataSetMasterData.GenericCardsRow> typesGeneric = dsMasterData.GenericCards.GetTypes(gehFileNative.DownloadType);
				cards = dsMasterData.Cards.GetCards(typesGeneric, gehFileNative);
			}
			else
			{
				cards = dsMasterData.Cards.GetData(gehFileNative.DownloadType, true);
			}

			if (cards == null || cards.Count == 0)
			{
				Logger.WarnFormat("Card type or generic card type \"{0:X}\" not found.", gehFileNative.DownloadType);
				return;
			}

			IList<IMDDeviceRow> cardRows = new List<IMDDeviceRow>();
			foreach (var card in cards)
			{
				cardRows.Add(card);
			}

			FirmwareData lastFirmwareData = null;
			bool CompareLastSelection = false;

			if (lastDlVersionSelect != DownloadVersionSelect.Unknown)
			{
				lastFirmwareData = firmwareData;
				CompareLastSelection = true;
			}
			firmwareData = new FirmwareData(xtraTabCards, gridViewCards, gehFile, this, generic, dsFirmware.Cards, cardRows, true);
			xtraTabLists.SelectedTabPage = xtraTabCards;

			dsFirmware.Cards.PrepareForDownload(cards, firmwareData, dlVersionSelect, CompareLastSelection);

			SelectRows(firmwareData);
			UpdateUnselectedRows(firmwareData, lastFirmwareData);
			firmwareData.WorkOnSelectionChangedEvent = true;
		}

		/// <summary>
		/// Intercom server types are looked up in the Cards master table. They are never treated as
		/// generic, and PrepareForDownload also gets the CPU objects known per IS number.
		/// </summary>
		private void SelectIntercomServers(GEHFileData gehFile, DownloadVersionSelect dlVersionSelect, DownloadVersionSelect lastDlVersionSelect)
		{
			List<DataSetMasterData.CardsRow> cards = dsMasterData.Cards.GetData(gehFile.GEHFile.DownloadType, true);

			if (cards == null || cards.Count == 0)
			{
				Logger.WarnFormat("Intercomserver type \"{0:X}\" not found.", gehFile.GEHFile.DownloadType);
				return;
			}
			IList<IMDDeviceRow> cardRows = new List<IMDDeviceRow>();
			foreach (var card in cards)
			{
				cardRows.Add(card);
			}

			FirmwareData lastFirmwareData = null;
			bool CompareLastSelection = false;

			if (lastDlVersionSelect != DownloadVersionSelect.Unknown)
			{
				lastFirmwareData = firmwareData;
				CompareLastSelection = true;
			}
			firmwareData = new FirmwareData(xtraTabIntercomServers, gridViewISs, gehFile, this, false, dsFirmware.IntercomServers, cardRows, false);

			xtraTabLists.SelectedTabPage = xtraTabIntercomServers;
			dsFirmware.IntercomServers.PrepareForDownload(cards, firmwareData, dlVersionSelect, CompareLastSelection, intercomServerCPUObjects);

			SelectRows(firmwareData);
			UpdateUnselectedRows(firmwareData, lastFirmwareData);
			firmwareData.WorkOnSelectionChangedEvent = true;
		}

		/// <summary>
		/// Follows SelectIntercomServers but targets the SIS master grid, and PrepareForDownload
		/// gets no row list. Any exception is logged as a warning with its message only.
		/// </summary>
		private void SelectSisMasters(GEHFileData gehFile, DownloadVersionSelect dlVersionSelect, DownloadVersionSelect lastDlVersionSelect)
		{
			try
			{
				List<DataSetMasterData.CardsRow> cards = dsMasterData.Cards.GetData(gehFile.GEHFile.DownloadType, true);

				if (cards == null || cards.Count == 0)
				{
					Logger.WarnFormat("Intercomserver type \"{0:X}\" not found.", gehFile.GEHFile.DownloadType);
					return;
				}
				IList<IMDDeviceRow> cardRows = new List<IMDDeviceRow>();
				foreach (var card in cards)
				{
					cardRows.Add(card);
				}

				FirmwareData lastFirmwareData = null;
				bool CompareLastSelection = false;

				if (lastDlVersionSelect != DownloadVersionSelect.Unknown)
				{
					lastFirmwareData = firmwareData;
					CompareLastSelection = true;
				}
				firmwareData = new FirmwareData(xtraTabSisMasters, gridViewSisMasters, gehFile, this, false, dsFirmware.SisMasters, cardRows, false);

				xtraTabLists.SelectedTabPage = xtraTabSisMasters;
				dsFirmware.SisMasters.PrepareForDownload(firmwareData, dlVersionSelect, CompareLastSelection);

				// When no master unit is preselected, the method returns before SelectRows. Rows
				// left from the previous selection are still cancelled, and the selection handler
				// is activated for this FirmwareData.
				if (firmwareData.SelectedDataRows.Count == 0)
				{
					UpdateUnselectedRows(firmwareData, lastFirmwareData);
					firmwareData.WorkOnSelectionChangedEvent = true;
					return;
				}

				SelectRows(firmwareData);
				UpdateUnselectedRows(firmwareData, lastFirmwareData);
				firmwareData.WorkOnSelectionChangedEvent = true;
			}
			catch (Exception ex)
			{
				Logger.Warn("Exception in methode 'SelectSisMasters(...)': " + ex.Message);
			}
		}

		/// <summary>
		/// Clears the grid selection and resets the overview first. It then walks every grid row
		/// and selects each one in FirmwareData's selected rows, marking it Selected in the
		/// overview.
		/// </summary>
		private void SelectRows(FirmwareData firmwareData)
		{
			firmwareData.GridView.ClearSelection();
			SetISOverview(TypeValueState.TypeStation, TypeValueState.ValueStation);
			// BeginSelection and EndSelection group the row selections into one batch.
			firmwareData.GridView.BeginSelection();
			GridView gridView = firmwareData.GridView;
			IList<IDataRow> selectedRows = firmwareData.GetSelectedRows();

			for (int index = 0; index < gridView.RowCount; ++index)
			{
				// Group rows have no data row and are skipped.
				if (!gridView.IsDataRow(index))
					continue;

				IDataRow dataRow = (IDataRow)firmwareData.GridView.GetDataRow(index);

				if (selectedRows.Contains(dataRow))
				{
					firmwareData.GridView.SelectRow(index);
					SetISOverview(dataRow, Lanbevel.Communication.CommunicationCCT.State.Selected);
				}
			}

			firmwareData.GridView.EndSelection();
		}

		/// <summary>
		/// Cancels every row that was selected under the previous FirmwareData but is absent from
		/// the new selection, and resets its overview state to DoNothing. Rows are matched by
		/// CompareTo, not by reference, so rows of the old and new FirmwareData can match. For
		/// example, old A, B, C and new A, C cancel only B.
		/// </summary>
		private void UpdateUnselectedRows(FirmwareData firmwareData, FirmwareData lastFirmwareData)
		{
			if (lastFirmwareData == null)
			{
				return;
			}

			IList<IDataRow> selectedRows = firmwareData.GetSelectedRows();
			IList<IDataRow> lastSelectedRows = lastFirmwareData.GetSelectedRows();

			// if version selection changed any selection, unselect all rows, that are not selected anymore
			foreach (IDataRow lastSelectedRow in lastSelectedRows)
			{
				bool found = false;
				foreach (IDataRow selectedRow in selectedRows)
				{
					if (lastSelectedRow.CompareTo(selectedRow) == 0)
					{
						found = true;
						break;
					}
				}

				// row not selected anymore
				if (!found)
				{
					lastFirmwareData.CancelRow(lastSelectedRow);
					SetISOverview(lastSelectedRow, Lanbevel.Communication.CommunicationCCT.State.DoNothing);
				}
			}
		}

		/// <summary>
		/// A file that compares equal to one already available replaces it; otherwise it is
		/// appended. Either way the combo is refreshed and the file becomes its selected item.
		/// </summary>
		private void AddGEHFile(GEHFileData gehFile)
		{
			if (gehFilesAvailable.Exists(gehFile))
			{
				gehFilesAvailable.ReplaceExisting(gehFile);

				// remove and insert --> to update length and version
				UpdateFileCombo(gehFile);
			}
			else
			{
				gehFilesAvailable.Add(gehFile);

				// add and show    --> to update length and version
				UpdateFileCombo(gehFile);
			}
		}

		private void UpdateFileCombo()
		{
			UpdateFileCombo(null);
		}

		/// <summary>
		/// With null, the combo selection is reset and every available file is added to the items.
		/// </summary>
		private void UpdateFileCombo(GEHFileData gehFile)
		{
			if (gehFile == null)
			{
				cboDownloadFile.SelectedIndex = -1;
				cboDownloadFile.Properties.Items.AddRange(gehFilesAvailable);
				return;
			}

			// An equal item is replaced in place by inserting at its index before removing it,
			// which keeps its position. The method returns at once because the collection being
			// enumerated has just changed.
			foreach (GEHFileData existingFiles in cboDownloadFile.Properties.Items)
			{
				if (existingFiles.CompareTo(gehFile) == 0)
				{
					int index = cboDownloadFile.Properties.Items.IndexOf(existingFiles);
					cboDownloadFile.Properties.Items.Insert(index, gehFile);
					cboDownloadFile.Properties.Items.Remove(existingFiles);
					cboDownloadFile.SelectedItem = gehFile;
					return;
				}
			}
			// No equal item exists, so the file is appended at the end.
			cboDownloadFile.Properties.Items.Add(gehFile);
			cboDownloadFile.SelectedItem = gehFile;
		}

		#region Event handlers

		/// <summary>
		/// All eight grid event handlers funnel into SelectionChangedHandling. A click that leaves
		/// the selection unchanged still re-applies the filter.
		/// </summary>
		private void gridViewStations_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewStations_Click(object sender, EventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewISs_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewISs_Click(object sender, EventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewCards_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewCards_Click(object sender, EventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewSisMasters_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
		{
			SelectionChangedHandling();
		}

		private void gridViewSisMasters_Click(object sender, EventArgs e)
		{
			SelectionChangedHandling();
		}

		#endregion

		#region Eventhandler-Utility

		/// <summary>
		/// Turns the grid's raw selection into the list of rows allowed to download and hands it to
		/// FirmwareData. It returns early when no file has been routed yet or a selector is still
		/// running.
		/// </summary>
		private void SelectionChangedHandling()
		{
			if (firmwareData == null)
				return;

			if (!firmwareData.WorkOnSelectionChangedEvent)
				return;

			successfulDownload = true;
			firmwareData.GridView.BeginUpdate();
			// Clearing the flag keeps the ClearSelection and SelectRows calls below from
			// re-entering this handler.
			firmwareData.WorkOnSelectionChangedEvent = false;
			int[] selectedRowNrs = firmwareData.GridView.GetSelectedRows();
			IList<IDataRow> selectedRows = new List<IDataRow>();

			if (selectedRowNrs.Length != 0)
			{
				GridView gridView = firmwareData.GridView;

				foreach (int index in selectedRowNrs)
				{
					if (!gridView.IsDataRow(index))
						continue;

					IDataRow dataRow = (IDataRow)firmwareData.GridView.GetDataRow(index);
					if (dataRow == null)	
						continue;

					State state = (State)dataRow.State;

					// Skips rows that may not join the selection, rows without computer access and
					// rows whose download has finished.
					if (!dataRow.AllowedToAddToSelection ||
						state == State.NoAccessToComputer ||
						state == State.DownloadFinished)
						continue;

					// On the SIS tab, the row's displayed version is compared with the file's SIS
					// version. A newer row version is always skipped, and an equal one is skipped
					// when only higher versions are chosen. For example, 2.1 against 2.0 is
					// skipped, while 2.0 against 2.0 is kept unless the choice is Higher. If
					// either version cannot be read, no check is made.
					if (xtraTabLists.SelectedTabPage == xtraTabSisMasters)
					{
						IVersionInfo versionInfo = SISVersion.GetSoftwareVersionFromDisplayString(dataRow.Version);
						IVersionInfo otherVersionInfo = firmwareData.GEHFileData.GEHFile.NewSoftwareVersionSIS;
						if (versionInfo != null && otherVersionInfo != null)
						{
							int compareResult = versionInfo.CompareTo(otherVersionInfo);
							if (compareResult > 0 || (compareResult >= 0 && CurrentDownloadVersionSelect == DownloadVersionSelect.Higher))
							{
								continue;
							}
						}
					}

					// A GE150 CPU file only accepts rows whose revision equals the file's hardware
					// generation.
					if (firmwareData.GEHFileData.GEHFile.DownloadType == (byte)DownloadTypes.GE150CPU
						&& dataRow.Revision != firmwareData.GEHFileData.GEHFile.HardwareGeneration)
					{
						continue;
					}

					// GE150 cards need a GE150 file. For intercom servers, the check uses the CPU
					// object stored under the row's IS number, and rows without an entry pass.
					if (dataRow is DataSetISFirmwareDL.CardsRow)
					{
						if (((DataSetISFirmwareDL.CardsRow)dataRow).IsGE150Card && !firmwareData.GEHFileData.GEHFile.GehFileHeaderData.IsGE150GEHFile)
						{
							continue;
						}
					}
					// IntercomServer
					else if (dataRow is DataSetISFirmwareDL.IntercomServersRow && intercomServerCPUObjects.ContainsKey(dataRow.ISNr))
					{
						IS intercomServer = intercomServerCPUObjects[dataRow.ISNr];
						if (intercomServer != null && intercomServer.IsGE150Card && !firmwareData.GEHFileData.GEHFile.GehFileHeaderData.IsGE150GEHFile)
						{
							continue;
						}
					}

					selectedRows.Add(dataRow);
					SetISOverview(dataRow, Lanbevel.Communication.CommunicationCCT.State.Selected);
				}
			}

			// When nothing was accepted, the grid selection is cleared so the grid no longer shows
			// rejected rows.
			if (selectedRows.Count == 0)
			{
				if (firmwareData.GridView != null)
				{
					firmwareData.GridView.ClearSelection();
				}
			}



			// When this returns true, the grid is redrawn from FirmwareData so it shows only the
			// accepted rows.
			if (firmwareData.CompareAndUpdateSelectedRows(selectedRows))
				SelectRows(firmwareData);

			// The flag is restored before EndUpdate, so later user changes are handled again.
			firmwareData.WorkOnSelectionChangedEvent = true;
			firmwareData.GridView.EndUpdate();
		}
		#endregion

		/// <summary>
		/// Turning the option off asks for confirmation. Answering No checks the box again and
		/// returns. That raises this event again on the checked path, which shows no dialog.
		/// </summary>
		private void chkRestartGracefully_CheckedChanged(object sender, EventArgs e) {
			try {
				if (!chkRestartGracefully.Checked && DevExpress.XtraEditors.XtraMessageBox.Show(lookAndFeel.LookAndFeel,
						MultiLang.Text("ManualRestart"), MultiLang.Text("Download"), MessageBoxButtons.YesNo,
					MessageBoxIcon.Question) == DialogResult.No) {
					chkRestartGracefully.Checked = true;
						return;
					}
					// Freie Eingabe nur erlauben, wenn Handshake ausgesetzt wird
					txtWaitTime.Enabled = chkRestartGracefully.Checked;
					lblMaxWaitTimeInSec.Enabled = chkRestartGracefully.Checked;
					checkManualRestart.Enabled = chkRestartGracefully.Checked;
					if (!chkRestartGracefully.Checked) {
						checkManualRestart.Checked = false;
					}

			} catch (Exception ex) {
				Logger.Error($@"Exception in ""chkRestartGracefully_CheckedChanged""{ex.Message}");
			}
		}

		#region Dispose
		/// <summary>
		/// Disposes the designer components only on an explicit dispose, then lets the base form
		/// release its own resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

	}

}
