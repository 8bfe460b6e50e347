/*
 * Describes what a download covers. IDownloadData groups card and station collections with an
 * old-download marker. Each card and station entry shares the common IS number, address, online
 * state and software versions, then adds its own type and revision bytes.
 */
namespace Lanbevel.Communication.MessageLayer
{
    public interface IDownloadData
    {
        bool IsOldDownload { get; }

        IDownloadDataCards Cards { get; }

        IDownloadDataStations Stations { get; }
    }

    public interface IDownloadDataCommon
    {
        Lanbevel.Common.DataTypes.IISNr ISNr { get; }

        Common.DataTypes.IAddress Address { get; }

        /// <summary>
        /// Online is a Tristate rather than a bool, so an entry can carry a value besides plain
        /// online and offline.
        /// </summary>
        Common.Tristate Online { get; }

        Common.DataTypes.IVersionInfo SWVersion { get; }

        Common.DataTypes.IVersionInfo SWVersionSubDevice { get; }
    }

    public interface IDownloadDataCard : IDownloadDataCommon
    {
        byte Tag { get; }
        byte Feature { get; }
        byte Generation { get; }
        byte IntercomServerType { get; }
        byte CentralGeneration { get; }
        byte CardRevision { get; }
        bool IsGE150Card { get; }
    }

    public interface IDownloadDataStation : IDownloadDataCommon
    {
        byte StationType { get; }

        byte SubStationType { get; }

        byte DriverClass { get; }

        byte FirmwareClass { get; }

        bool HasFirmwareClass { get; }

        bool ExtendedClient { get; }

        Common.DataTypes.IAddress ExtendedAddress { get; }

        byte ExStationType { get; }

        Lanbevel.Common.DataTypes.ICallNr CallNr { get; }
    }
}
