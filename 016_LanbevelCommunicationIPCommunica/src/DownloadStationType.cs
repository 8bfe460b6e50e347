/*
 * Lists numbered operation codes with implicit values that start at zero and rise by one in
 * declaration order, so inserting or reordering a member shifts every later value.
 */
namespace Lanbevel.Communication.IPCommunication
{
    public enum DownloadStationType
    {
        DOWNLOAD_STATION_BLACKFIN = 0,
        DOWNLOAD_STATION_DECT,
        DOWNLOAD_STATION_DECT_EPROM_WRITE,
        DOWNLOAD_STATION_DECT_EPROM_READ,

        /* ARI+EPEI Programmieren und Auslesen */
        DOWNLOAD_STATION_DECT_ARI_EPEI_WRITE,
        DOWNLOAD_STATION_DECT_ARI_EPEI_READ,
        DOWNLOAD_STATION_DECT_DEBUG,
        DOWNLOAD_STATION_DECT_RESTART_MODULE,
        DOWNLOAD_STATION_DECT_RESTART_BFIN,
        DOWNLOAD_STATION_BLACKFIN_SET_MAC,
        DOWNLOAD_STATION_BLACKFIN_SET_TRACE,

    }
}
