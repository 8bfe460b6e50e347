/*
 * Wraps a directory read from an IS, holding either parsed download data or the raw IS message
 * set, together with the IS number. The parsing constructor chooses by directory type. Download41
 * and Download50 go to DownloadData; the others are kept raw only if their messages carry
 * consecutive sequence numbers. IsEmpty and the Has properties let callers tell which of the two,
 * if any, is present.
 */
using System;
using Lanbevel.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    public class NVDirData : INVDirData
    {
        #region Contructors and destructor.

        private NVDirData()
        { }

        /// <param name="downloadData">Can de null.</param>
        /// <param name="isData">Can be null.</param>
        public NVDirData(IDownloadData downloadData, IDataReceived isData, IISNr isNr)
        {
            // This constructor stores the given references as they are, without cloning the IS
            // number as the parsing constructor does.
            this.downloadData = downloadData;
            this.intercomServerData = isData;
            this.isNr = isNr;
        }

        public NVDirData(IDataReceived data, NVDirectoryType type, IISNr isNr)
        {
            this.isNr = (IISNr)((ICloneable)isNr).Clone();

            if ((type == NVDirectoryType.Download41) || (type == NVDirectoryType.Download50))
            {
                // DownloadData receives the original isNr rather than the clone, and any exception
                // it rethrows propagates out of this constructor.
                this.downloadData = new DownloadData(data, isNr);
                return;
            }

            // Check for intercomserver at the start of each message.
            byte index = 1;
            foreach (byte[] msg in data.Messages)
            {
                // Byte 2 of each message must count up from 1: messages numbered 1, 2, 3 are
                // accepted, but 1, 3 stops at the second message and leaves intercomServerData
                // null.
                if (msg[2] == index) // Is this our message and is it the right message.
                {
                    index++;
                    continue;
                }

                //does not contain any valid data
                return;
            }
            // Reached only when every message passed the check, including when there are no
            // messages at all.
            this.intercomServerData = data;

        }

        #endregion

        #region IDownloadData implementation.

        public bool IsEmpty()
        {
            // True only when neither kind of data was stored, for example after a rejected
            // sequence.
            if ((this.HasDownloadData == false) && (this.HasISData == false))
                return true;
            else
                return false;
        }

        public IISNr ISNr
        {
            get
            {
                return this.isNr;
            }
        }

        public IDownloadData DownloadData
        {
            get
            {
                return this.downloadData;
            }
        }

        public bool HasDownloadData
        {
            get
            {
                if (this.downloadData == null)
                    return false;
                else
                    return true;
            }
        }

        public bool HasISData
        {
            get
            {
                if (this.intercomServerData == null)
                    return false;
                else
                    return true;
            }
        }

        public IDataReceived ISData
        {
            get
            {
                return this.intercomServerData;
            }
        }

        #endregion

        #region Properties.

        private IDownloadData downloadData;
        private IDataReceived intercomServerData;
        private IISNr isNr;

        #endregion
    }
}
