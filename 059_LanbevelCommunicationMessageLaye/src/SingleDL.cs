/*
 * Builds a download holding one device item, created from the given device data in the constructor
 * and flagged as a single download.
 */
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Communication.Common.Defines;
using Lanbevel.Common.Defines;

namespace Lanbevel.Communication.MessageLayer
{
    internal class SingleDL : KindOfDL
    {
        private SingleDL()
        { }

        public SingleDL(IFirmwareDLData data, ISDownloadClass dlClass, IFirmwareFile firmwareFile, IDownloadWorker dlWorker) :
            this(data, dlClass, firmwareFile, dlWorker, null)
        { }

        public SingleDL(IFirmwareDLData data, ISDownloadClass dlClass, IFirmwareFile firmwareFile, IDownloadWorker dlWorker, ISDownloadClass downloadClassFile) :
            base(firmwareFile, dlClass, dlWorker, downloadClassFile)
        {
            // Runs after the base constructor has created the empty item list and cloned dlClass.
            // The item gets the uncloned dlClass as its current class and the class file as its
            // new class.
            PreCreate(data, dlClass, downloadClassFile);
        }

        private void PreCreate(IFirmwareDLData data, ISDownloadClass dlClassCurrent, ISDownloadClass dlClassNew)
        {
            SingleDownload = true;
            KindOfDLItem item = new KindOfDLItem(data, dlClassCurrent, dlClassNew);
            if (Items.Count == 0)
            {
                SetWorkingOn(item);
            }
            Items.Add(item);
		}
    }
}
