/*
 * Groups the selected rows for each GEH file in use, with one UsingGEHFileData per file.
 * AddGEHFileData returns the existing entry for a file or appends a new one. AddDataRows merges
 * rows into that entry without duplicates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lanbevel.Communication.FirmwareDownload
{
    public class UsingGEHFileDatas : List<UsingGEHFileData>
    {
        /// <summary>
        /// Matches with Equals, which GEHFileData doesn't override, so only the same instance is
        /// found. The deviceData flag of an existing entry is kept as it is.
        /// </summary>
        public UsingGEHFileData AddGEHFileData(GEHFileData gehFileData, bool deviceData)
        {
            foreach (UsingGEHFileData data in this)
            {
                if (data.GEHFileData.Equals(gehFileData))
                {
                    return data;
                }
            }
            UsingGEHFileData usingGEHFileData = new UsingGEHFileData(gehFileData, deviceData);
            Add(usingGEHFileData);
            return usingGEHFileData;
        }
    }

    public class UsingGEHFileData
    {
        GEHFileData gehFileData;
        IList<IDataRow> dataRows;
        bool deviceData;

        public UsingGEHFileData(GEHFileData gehFileData, bool deviceData)
        {
            this.gehFileData = gehFileData;
            this.deviceData = deviceData;
            this.dataRows = new List<IDataRow>();
        }

        public GEHFileData GEHFileData
        {
            get
            {
                return this.gehFileData;
            }
        }

        public IList<IDataRow> DataRows
        {
            get
            {
                return this.dataRows;
            }
        }

        public bool IsISFile
        {
            get
            {
                return !deviceData;
            }
        }

        /// <summary>
        /// Duplicates are skipped by Contains, so adding the same selection twice leaves the list
        /// unchanged.
        /// </summary>
        public void AddDataRows(IList<IDataRow> selectedRows)
        {
            foreach (IDataRow row in selectedRows)
            {
                if (!this.dataRows.Contains(row))
                {
                    this.dataRows.Add(row);
                }
            }
        }
    }
}
