/*
 * Holds the state for one firmware file shown on a tab: its tab page and grid, the loaded GEH
 * file, a translator, the backing table, the master-data device list, and the rows chosen for
 * update. A flag fixed at construction selects device mode or plain-row mode. Only the matching
 * selection list is created, so the other stays null. CompareAndUpdateSelectedRows brings that
 * list in line with the grid's current selection: it adds new rows through AddSelectedRow, asks
 * DataSetISFirmwareDL.UpdateVersion about each one, and drops rows that left the selection through
 * CancelRow. GetSelectedSISRowsWhereFirmwareCanBeUpdated then filters the selection by comparing
 * installed and new versions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lanbevel.Communication.Common.Cct.Download;
using System.Data;
using DevExpress.XtraTab;
using Lanbevel.Communication.Common.DataTypes;
using DevExpress.XtraGrid.Views.Grid;

namespace Lanbevel.Communication.FirmwareDownload
{
    class FirmwareData
    {
        GEHFileData fileData;

        XtraTabPage tabPage;
        GridView gridView;
        ITextTranslation translator;
        /// <summary>
        /// Passed to each master-data device's CheckType, together with the GEH file, when device
        /// rows are accepted.
        /// </summary>
        bool genericFile;
        /// <summary>
        /// This flag and the next are only stored and exposed here; both start false in the
        /// constructor.
        /// </summary>
        bool subProcessor;
        bool workOnSelectionChangedEvent;
        IList<IMDDeviceRow> masterDataDevices;

        /// <summary>
        /// Chooses which selection list is live: true uses selectedDeviceDataRows and false uses
        /// selectedDataRows. Only the constructor assigns it.
        /// </summary>
        bool deviceData;
        IList<IDataRow> selectedDataRows;
        IList<IDeviceDataRow> selectedDeviceDataRows;
        DataTable dataTable;

        public FirmwareData(XtraTabPage tabPage, GridView gridView, GEHFileData gehFile, ITextTranslation translator, bool genericFile, DataTable dataTable, IList<IMDDeviceRow> masterDataDevices, bool deviceData)
        {
            this.tabPage = tabPage;
            this.gridView = gridView;
            fileData = gehFile;
            this.translator = translator;
            this.genericFile = genericFile;
            this.dataTable = dataTable;
            this.masterDataDevices = masterDataDevices;
            this.deviceData = deviceData;
            // Only one list is created and the other stays null, so the property for the unused
            // mode returns null unless a caller assigns it.
            if (deviceData)
            {
                selectedDeviceDataRows = new List<IDeviceDataRow>();
            }
            else
            {
                selectedDataRows = new List<IDataRow>();
            }
            workOnSelectionChangedEvent = false;
            subProcessor = false;
        }

        public GEHFileData GEHFileData
        {
            get
            {
                return fileData;
            }
        }

        public XtraTabPage TabPage
        {
            get
            {
                return tabPage;
            }
        }

        public GridView GridView
        {
            get
            {
                return gridView;
            }
        }

        public ITextTranslation Translator
        {
            get
            {
                return translator;
            }
        }

        public bool GenericFile
        {
            get
            {
                return genericFile;
            }
        }

        public IList<IMDDeviceRow> MasterDataDevices
        {
            get
            {
                return masterDataDevices;
            }
        }

        public bool AreDeviceData
        {
            get
            {
                return deviceData;
            }
        }

        public IList<IDataRow> SelectedDataRows
        {
            get
            {
                return selectedDataRows;
            }
            set
            {
                selectedDataRows = value;
            }
        }

        public IList<IDeviceDataRow> SelectedDeviceDataRows
        {
            get
            {
                return selectedDeviceDataRows;
            }
            set
            {
                selectedDeviceDataRows = value;
            }
        }

        public DataTable DataTable
        {
            get
            {
                return dataTable;
            }
        }

        public bool WorkOnSelectionChangedEvent
        {
            get
            {
                return workOnSelectionChangedEvent;
            }
            set
            {
                workOnSelectionChangedEvent = value;
            }
        }

        public bool SubProcessor
        {
            get
            {
                return subProcessor;
            }
            set
            {
                subProcessor = value;
            }
        }

        /// <summary>
        /// Adds a row only in device mode and only when Contains doesn't already find it. The
        /// return value says whether this was a new selection, and CompareAndUpdateSelectedRows
        /// uses it to gate the version update.
        /// </summary>
        public bool AddSelectedRow(IDeviceDataRow deviceDataRow)
        {
            if (deviceData && !selectedDeviceDataRows.Contains(deviceDataRow))
            {
                selectedDeviceDataRows.Add(deviceDataRow);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Mirror of the device overload for plain-row mode. In device mode it returns false
        /// without touching anything. An argument typed IDeviceDataRow binds to the other overload.
        /// </summary>
        public bool AddSelectedRow(IDataRow dataRow)
        {
            if (!deviceData && !selectedDataRows.Contains(dataRow))
            {
                selectedDataRows.Add(dataRow);
                return true;
            }
            return false;
        }

        public IList<IDataRow> GetSelectedRows()
        {
            // Device mode builds a new list on each call, so changes to it don't reach the
            // selection. Plain mode hands back the live list itself.
            if (deviceData)
            {
                IList<IDataRow> allSelected = new List<IDataRow>();
                foreach (IDataRow dataRow in selectedDeviceDataRows)
                {
                    allSelected.Add(dataRow);
                }
                return allSelected;
            }
            return selectedDataRows;
        }


        /// <summary>
        /// Keeps a selected row when its installed version parses and either its new version gives
        /// null or VersionInfo.Compare accepts the pair under dlVersionSelect. Rows whose installed
        /// version gives null are skipped.
        /// </summary>
        public IList<IDataRow> GetSelectedSISRowsWhereFirmwareCanBeUpdated(DownloadVersionSelect dlVersionSelect)
        {
            IList<IDataRow> retList = new List<IDataRow>();
            try
            {
                foreach (IDataRow item in GetSelectedRows())
                {
                    IVersionInfo installedVersion = SISVersion.GetSoftwareVersionFromDisplayString(item.Version);
                    if (installedVersion != null)
                    {
                        IVersionInfo newVersion = SISVersion.GetSoftwareVersionFromDisplayString(item.VersionNew);
                        // A null new version counts as updatable, so rows without a parsable
                        // target are still returned.
                        if ((newVersion == null) || (VersionInfo.Compare(installedVersion, newVersion, dlVersionSelect) == true))
                        {
                            retList.Add(item);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Any exception ends the scan, and the rows added before it are still returned.
                Logger.Error("Exception in FirmwareData::GetSelectedSISRowsWhereFirmwareCanBeUpdated! ", err);
            }
            return retList;
        }

        /// <summary>
        /// Undoes a pending change held in VersionNewTemp. With Version 2.0 and VersionNewTemp 2.1,
        /// VersionNew goes back to 2.1. With both at 2.1, VersionNew is cleared and State is reset
        /// to NA. An empty VersionNewTemp leaves the row untouched.
        /// </summary>
        public void CancelRow(IDataRow dataRow)
        {
            if (dataRow.VersionNewTemp.CompareTo("") != 0)
            {
                if (dataRow.Version.CompareTo(dataRow.VersionNewTemp) == 0)
                {
                    dataRow.VersionNew = "";
                    dataRow.State = (int)Communication.CommunicationCCT.State.NA;
                }
                else
                {
                    dataRow.VersionNew = dataRow.VersionNewTemp;
                }
                dataRow.VersionNewTemp = "";
                // StateText is refreshed in both branches, from State as it stands after the
                // branch.
                dataRow.StateText = translator.StateText(((Communication.CommunicationCCT.State)(dataRow.State)));
            }
        }

        /// <summary>
        /// Rolls back every row in the active list but leaves all of them selected.
        /// </summary>
        public void CancelRows()
        {
            if (deviceData == true)
            {
                foreach (IDeviceDataRow deviceDataRow in this.SelectedDeviceDataRows)
                {
                    CancelRow(deviceDataRow);
                }
            }
            else
            {
                foreach (IDataRow dataRow in this.SelectedDataRows)
                {
                    CancelRow(dataRow);
                }
            }
        }

        /// <summary>
        /// Makes the stored selection match seletecRows. Returns true when any row was refused or
        /// dropped, or, in plain-row mode, when any passed row is not in Working state.
        /// </summary>
        public bool CompareAndUpdateSelectedRows(IList<IDataRow> seletecRows)
        {
            bool canceled = false;
            if (deviceData == true)
            {
                IList<IDeviceDataRow> deleteList;
                // The foreach casts each row, so in device mode every passed row must be an
                // IDeviceDataRow or the loop throws InvalidCastException.
                foreach (IDeviceDataRow dataRow in seletecRows)
                {
                    // Rows already in Working state skip the type check and are taken as they are.
                    // Other rows need a master-data device that accepts them for this GEH file.
                    if (dataRow.State != (int)Communication.CommunicationCCT.State.Working)
                    {
                        bool dataFound = false;
                        // The first device whose CheckType matches wins. A row with no match is
                        // not added and makes the result true.
                        foreach (IMDDeviceRow mdDeviceRow in masterDataDevices)
                        {
                            if (mdDeviceRow.CheckType(dataRow, this.GEHFileData.GEHFile, this.GenericFile))
                            {
                                // UpdateVersion runs only when the row is new to the selection, so
                                // syncing an unchanged selection again doesn't repeat it.
                                if (AddSelectedRow(dataRow))
                                {
                                    DataSetISFirmwareDL.UpdateVersion(dataRow, this, false, DownloadVersionSelect.Higher, false);
                                }
                                dataFound = true;
                                break;
                            }
                        }
                        if (!dataFound)
                        {
                            canceled = true;
                        }
                    }
                    else
                    {
                        if (AddSelectedRow(dataRow))
                        {
                            DataSetISFirmwareDL.UpdateVersion(dataRow, this, false, DownloadVersionSelect.Higher, false);
                        }
                    }
                }

                // Rows are collected first and removed afterwards, because removing from
                // SelectedDeviceDataRows while enumerating it would throw.
                deleteList = new List<IDeviceDataRow>();
                foreach (IDeviceDataRow selectedRow in this.SelectedDeviceDataRows)
                {
                    bool remove = true;
                    foreach (IDataRow row in seletecRows)
                    {
                        // Membership here is decided by CompareTo, not by the Contains test used
                        // when adding.
                        if (selectedRow.CompareTo(row) == 0)
                        {
                            remove = false;
                            break;
                        }
                    }
                    if (remove)
                    {
                        deleteList.Add(selectedRow);
                    }
                }

                if (deleteList.Count > 0)
                {
                    canceled = true;
                    foreach (IDeviceDataRow dataRow in deleteList)
                    {
                        // The pending version is rolled back before the row leaves the list.
                        this.CancelRow(dataRow);
                        this.SelectedDeviceDataRows.Remove(dataRow);
                    }
                }
            }
            else
            {
                IList<IDataRow> deleteList;
                foreach (IDataRow dataRow in seletecRows)
                {
                    // Plain-row mode adds every passed row without a type check.
                    if (AddSelectedRow(dataRow))
                    {
                        DataSetISFirmwareDL.UpdateVersion((IDataRow)dataRow, this, false,
                            DownloadVersionSelect.Higher, false);
                    }
                    // Any row not in Working state makes the result true, even though that row
                    // stays selected.
                    if (dataRow.State != (int)Communication.CommunicationCCT.State.Working)
                    {
                        canceled = true;
                    }
                }
                {
                    // Same removal pass as in device mode, run over SelectedDataRows.
                    deleteList = new List<IDataRow>();
                    foreach (IDataRow selectedRow in this.SelectedDataRows)
                    {
                        bool remove = true;
                        foreach (IDataRow row in seletecRows)
                        {
                            if (selectedRow.CompareTo(row) == 0)
                            {
                                remove = false;
                                break;
                            }
                        }
                        if (remove)
                        {
                            deleteList.Add(selectedRow);
                        }
                    }

                    if (deleteList.Count > 0)
                    {
                        canceled = true;
                        foreach (IDataRow dataRow in deleteList)
                        {
                            this.CancelRow(dataRow);
                            this.SelectedDataRows.Remove(dataRow);
                        }
                    }

                }
            }
            return canceled;
        }

        static readonly log4net.ILog Logger = log4net.LogManager.GetLogger("FirmwareData");
    }
}
