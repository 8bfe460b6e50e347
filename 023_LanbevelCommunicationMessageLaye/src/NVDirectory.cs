using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.Cct.Download;
using Lanbevel.Communication.Common.DataTypes;
using Lanbevel.Utils.Functions;
using log4net;
using System;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Tool for converting protocol data (<see cref="INVDirData"/>) to filesystem data (<see cref="StorageDownloadData"/> and <see cref="StorageIntercomServer"/>)
    /// </summary>
    public static class NVDirectory
    {
        static readonly ILog Logger = LogManager.GetLogger(typeof(NVDirectory));

        /// <summary>
        /// Converts download data from the protocol data object <see cref="INVDirData"/> to the storage object <see cref="StorageDownloadData"/>
        /// </summary>
        /// <param name="nvDirData">The listeners private copy of the directory data created during the MessageListener session.</param>
        /// <param name="preAudioCardBlocks">An optional object containing the pre audio blocks of each card.</param>
        /// <returns>The filesystem download data object <see cref="StorageDownloadData"/></returns>
        public static StorageDownloadData DownloadData(INVDirData nvDirData, IPreAudioCardBlocks preAudioCardBlocks)
        {
            // Same as the full overload, but without SIS serial numbers and versions.
            return DownloadData(nvDirData, preAudioCardBlocks, null);
        }

        /// <summary>
        /// Converts download data from the protocol data object <see cref="INVDirData"/> to the storage object <see cref="StorageDownloadData"/>
        /// </summary>
        /// <param name="nvDirData">The listeners private copy of the directory data created during the MessageListener session.</param>
        /// <param name="preAudioCardBlocks">An optional object containing the pre audio blocks of each card.</param>
        /// <param name="sisInfoCallback">An optional delegate returning additional SIS communication informations</param>
        /// <returns>The filesystem download data object <see cref="StorageDownloadData"/></returns>
        public static StorageDownloadData DownloadData(INVDirData nvDirData, IPreAudioCardBlocks preAudioCardBlocks, SisInformationsCallback sisInfoCallback)
        {
            try
            {
                // Returns null when there is no directory or no download data. Callers see the
                // same null as after an exception.
                if (nvDirData == null || !nvDirData.HasDownloadData)
                    return null;

                var dDownloadData = nvDirData.DownloadData;
                if (dDownloadData == null)
                    return null;

                var sdData = new StorageDownloadData();

                foreach (var dCard in dDownloadData.Cards)
                {
                    // Null entries are skipped, so the storage lists can be shorter than the
                    // protocol lists.
                    if (dCard == null)
                        continue;

                    StorageCardData sdCard;
                    // SIS cards get the derived storage type so that their serial number and
                    // software version can be kept.
                    if (dCard.IntercomServerType == (byte)IntercomServerTypes.SIS)
                    {
                        var sdSisCard = new StorageSisCardData { Tag = dCard.Tag, IsType = Lanbevel.Common.Defines.IntercomServerTypes.SIS };

                        // Without a callback, SIS cards get no serial number or software version.
                        if (sisInfoCallback != null)
                        {
                            string sn;
                            IVersionInfo version;
                            sisInfoCallback(dCard.ISNr, out sn, out version);
                            sdSisCard.SerialNr = sn;
                            // IsType was set to SIS just above, so this branch depends only on Tag
                            // being 14. In that case only the version string is copied into the
                            // card's existing SisSoftwareVersion, filled from ToString when empty.
                            // Other SIS cards take the whole version object.
                            if (sdSisCard.IsType == Lanbevel.Common.Defines.IntercomServerTypes.SIS && sdSisCard.Tag == (byte)Cards.CPUCard)
                            {
                                if (string.IsNullOrEmpty(version.SISVersionString))
                                    version.SISVersionString = version.ToString();
                                sdSisCard.SisSoftwareVersion.SISVersionString = version.SISVersionString;
                            }
                            else
                                sdSisCard.SisSoftwareVersion = version;
                        }
                        sdCard = sdSisCard;
                    }
                    else
                        sdCard = new StorageCardData();
                    
                    sdCard.ISNr = dCard.ISNr;
                    sdCard.Address = dCard.Address;
                    sdCard.Features = dCard.Feature;
                    sdCard.CardGeneration = dCard.Generation;
                    sdCard.Online = dCard.Online;
                    sdCard.MajorSVOld = dCard.SWVersion;
                    sdCard.Tag = dCard.Tag;
                    sdCard.IsGE150Card = dCard.IsGE150Card;
                    // Without block data, PreAudioBlocks keeps its default. The block size is cast
                    // to byte, so only its low 8 bits are stored.
                    if (preAudioCardBlocks != null)
                        sdCard.PreAudioBlocks = (byte)preAudioCardBlocks.GetBlockSize(dCard.Address);

                    // Tag 14 cards get their server type from the protocol instead of a sub-device
                    // version. Other cards keep the IsType they were created with.
                    if (sdCard.Tag != (byte)Cards.CPUCard)
                        sdCard.SubSVOld = dCard.SWVersionSubDevice;
                    else
                        sdCard.IsType = (Lanbevel.Common.Defines.IntercomServerTypes)dCard.IntercomServerType;
                        

                    sdData.Cards.Add(sdCard);
                }

                foreach (var dStation in dDownloadData.Stations)
                {
                    if (dStation == null)
                        continue;

                    var sdStation = new StorageStationData();
                    sdStation.ISNr = dStation.ISNr;
                    sdStation.Address = dStation.Address;
                    sdStation.CallNr = dStation.CallNr;
                    sdStation.Online = dStation.Online;
                    sdStation.StationType = dStation.StationType;
                    sdStation.MajorSVOld = dStation.SWVersion;
                    sdStation.SubStationType = dStation.SubStationType;
                    sdStation.SubSVOld = dStation.SWVersionSubDevice;
                    sdStation.DriverClass = dStation.DriverClass;
                    sdStation.FirmwareClass = dStation.FirmwareClass;
                    sdStation.HasFirmwareClass = dStation.HasFirmwareClass;

                    sdStation.ExtendedClient = dStation.ExtendedClient;
                    sdStation.ExtendedAddress = dStation.ExtendedAddress;

                    //store ExStationType:
                    sdStation.ExStationType = ExStationTypes.GetExStationType((Lanbevel.Common.Defines.StationTypes)dStation.StationType, (int)dStation.ExStationType);

                    sdData.Stations.Add(sdStation);
                }

                return sdData;
            }
            catch (Exception e)
            {
                // Any exception during conversion is logged and results in null, never a partially
                // filled object.
                Logger.Error("Exception in NVDirectory.DownloadData.", e);
            }
            return null;
        }

        /// <summary>
        /// Converts line data from the protocol data object <see cref="INVDirData"/> to the storage object <see cref="StorageIntercomServer"/>
        /// </summary>
        /// <param name="nvDirData">The listeners private copy of the lines created during the MessageListener session.</param>
        /// <returns>The filesystem line data object <see cref="StorageIntercomServer"/></returns>
        public static StorageIntercomServer ISData(INVDirData nvDirData)
        {
            try
            {
                // Returns null when there is no directory or no line data.
                if (nvDirData == null || !nvDirData.HasISData) 
                    return null;

                var recData = nvDirData.ISData;
                // The server number given here is the one used in bits 16–23 of every normal line
                // key.
                var isStorage = new StorageIntercomServer(nvDirData.ISNr);

                foreach(ICMessage crnMessage in recData.Messages)
                {
                    byte[] dataReceived = (byte[])crnMessage;

                    // The message type decides both the record length and whether normal lines are
                    // flagged as extended-client lines.
                    var messageType = (MessageType)dataReceived[0];
                    int messageLength = (messageType.IsLongMessage() ? 7 : 4);

                    // Line records start after a 3-byte header, beginning with the type byte at
                    // offset 0. Each record is 7 bytes in long messages and 4 bytes otherwise.
                    // Inside a record, offset 0 is the line number and offset 1 is the card.
                    for (int recordOffset = 3; recordOffset < dataReceived.Length; recordOffset += messageLength)
                    {
                        byte lineNr = dataReceived[recordOffset];
                        IAddress card = new Address(dataReceived[recordOffset + 1]);
                        string crc = "";
                        string lenSum = "";

                        // A record with both line and card equal to zero is treated as an empty
                        // slot and skipped.
                        if (lineNr != 0x00 || card.Number != 0x00)
                        {
                            if (messageLength > 4)
                            {
                                // Long records carry two words, at record offsets 3 and 5, which
                                // are stored as hex strings. In short records both stay empty.
                                crc = Conversions.UIntToHexString(Numbers.ToWord(dataReceived, recordOffset + 3));
                                lenSum = Conversions.UIntToHexString(Numbers.ToWord(dataReceived, recordOffset + 5));
                            }

                            // 1. storing Block Data
                            if (DataLine.IsBlockData(card, lineNr))
                            {
                                // Block lines are keyed by card and line only, without the server
                                // number or extended flag. For example, card 0x12 and line 0x34
                                // give 0x1234.
                                var key = (((uint)card.Number << 8) + lineNr);

                                isStorage.Block.AddLine(key, crc, lenSum, false);
                            }
                            else // 2. storing normal Data
                            {
                                bool extended = messageType.IsLongMessageWithExtendedClients();
                                // Packs the line key as bit 24 = extended-client flag, bits 16–23
                                // = server number, bits 8–15 = card number and bits 0–7 = line
                                // number. For example, an extended record for server 3, card 5,
                                // line 2 gives 0x01030502.
                                var key = ((uint)(extended ? 1 : 0) << 24) + (((uint)isStorage.Number.Number) << 16) + (((uint)card.Number) << 8) + lineNr;

                                isStorage.AddLine(key, crc, lenSum, extended);
                            }
                        }
                    }// for recordOffset
                }//foreach crnMessage

                return isStorage;
            }
            catch (Exception e)
            {
                Logger.Error("Exception in NVDirectory.ISData.", e);
            }
            return null;
        }
    }

    /// <summary>
    /// A software version getter delegate
    /// </summary>
    /// <param name="serialNr">Serial number of SIS-M</param>
    /// <param name="isNr">ISNr of SIS-M</param>
    /// <param name="version">Software version of SIS-M</param>
    public delegate void SisInformationsCallback(Lanbevel.Common.DataTypes.IISNr isNr, out string serialNr, out Lanbevel.Communication.Common.DataTypes.IVersionInfo version);
}
