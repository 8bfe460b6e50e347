using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;
using System;
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Interface that defines all messages belonging to the download standard
    /// </summary>
	public interface IDownloadMsgs : IMessageGroup
    {
        /// <summary>
        /// This returns the online ISs, leaving out S0.
        /// </summary>
        IOnlineIntercomServers GetOnlineISsExclS0();

        /// <summary>
        /// Download of SIS files
        /// using GE50(GI541) as CPU card
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS - can be "IS Any" (empty)</param>
        /// <param name="address">Main address of the IS containing the selected card. Must not be empty!</param>
        /// <param name="tag">Number of card (tag) to download to (All ICV/ACUE-R-IP-IC/ACUE/SBRIP-BC Converter/SBUE/SBT: 0x20 all digital interface cards or 0x21-0x2f individual ICVs/ACUE-R-IP-IC/ACUE/SBRIP-BC Converter/SBUE/SBT; DC: 0x63)</param>
        /// <param name="softwareVersion">Software-Version of the file to download - can be "SoftwareVersion Any" (empty)</param>
        /// <param name="progFlashType">Software type of the file to download:
        /// 0x00 is used for normal firmware types (MASTER, PCH, etc.) and INTERCOMS
        /// 0x01 is used for BOOT files only
        /// 0x02 is used for Integrated PreAudio</param>
        /// <param name="firmwareClass">Old ACUEs: The old brand label has to be downloaded before (subTag=0x12);</param>
        /// <returns>True on success</returns>
        bool ProgFlash(IISNr isNr, IAddress address, byte tag, IVersionInfo softwareVersion, ProgFlashTypes progFlashType, byte firmwareClass);

        /// <summary>
        /// This starts a flash of the ET706 at the given IS and address.
        /// </summary>
        bool ProgFlashET706(IISNr isNr, IAddress address);

        /// <summary>
        /// 'Get Online GEH Download Size'
        /// </summary>
        /// <returns>Download length</returns>
        uint GetGEHDownloadSize(IISNr isNr, byte[] stateCheckAddress);

        /// <summary>
        /// 'Get Online GEH Checksum'
        /// </summary>
        /// <returns>Checksum</returns>
        ushort GetGEHChecksum(IISNr isNr);

        /// <summary>
        /// This returns the download state held inside the given IS.
        /// </summary>
        IInternalDownloadState GetInternalDownloadState(IISNr isNr);

        /// <summary>
        /// This downloads along the given chain of ISs, starting from isNr.
        /// </summary>
        bool DownloadChain(IISNr isNr, IList<IISNr> chainISs);

        /// <summary>
        /// The data is addressed by a first address plus a 16-bit rest of address; the offline
        /// variant sends it without an IS number.
        /// </summary>
        bool OnlineDownload(IISNr isNr, byte messageType, IAddress firstAddress, ushort restOfAddress, string data);

        /// <summary>
        /// This skips a block of skipBlockSize at the given address instead of sending its data.
        /// </summary>
        bool OnlineDownloadSkipBlock(IISNr isNr, IAddress firstAddress, ushort restOfAddress, uint skipBlockSize);

        bool OfflineDownload(byte messageType, IAddress firstAddress, ushort restOfAddress, string data);

        /// <summary>
        /// This takes a revision and returns a 16-bit result.
        /// </summary>
        ushort PutISsToDownload(ushort revision);

        /// <summary>
        /// This restarts the given set of ISs and returns a 16-bit result.
        /// </summary>
        ushort RestartAllISs(IOnlineIntercomServers onlineISs);

        /// <summary>
        /// Checks if a new boot program (higher than Boot 310 but lower than Boot 320) is on the device
        /// </summary>
        /// <returns>If a new boot program is on the device</returns>
        ushort CheckNewBootProgram();

        /// <summary>
        /// This message replaces "Load Boot Block 300", "Burn Bootblock 310" and .......  ASCDownload
        /// </summary>
        /// <param name="isNr">IS Number of the selected IS</param>
        /// <param name="address">Address of the selected IS</param>
        bool StartASCDownload(IISNr isNr, IAddress address, byte receiveExprCheck);

        /// <summary>
        /// The counter numbers each data part, and lastMessage marks the final one; this follows
        /// StartASCDownload.
        /// </summary>
        bool ASCDownload(IISNr isNr, IAddress address, bool lastMessage, byte receiveExprCheck, byte counter, string data);

        /// <summary>
        /// This returns how many pre-audio blocks a card has.
        /// </summary>
        IPreAudioCardBlocks GetPreAudioCardBlockCount(IISNr isNr);

        /// <summary>
        /// The pre-audio steps work by block number: download, erase, check status, program flash,
        /// finish, and read validation codes and checksums.
        /// </summary>
        bool PreAudioOnlineSingleDownload(IISNr isNr, IAddress address, byte subType, byte blockNumber, byte[] dataAddress, string data);

        bool PreAudioOnlineErase(IISNr isNr, IAddress address, byte subType, byte blockNumber);

        byte[] PreAudioOnlineStatus(IISNr isNr, IAddress address);

        bool PreAudioProgFlash(IISNr isNr, IAddress cardAddress, byte tag, byte[] startAddress);

        List<uint> GetPreAudioPackageChecksumsFromIS(IISNr isNr);

        bool PreAudioSendFinished(IISNr isNr, IAddress address, byte subType);

        uint PreAudioGetValidationCode(IISNr isNr, IAddress address, byte blockNumber);

        /// <summary>
        /// The bool return reports success, and checksum is only meaningful when it is true.
        /// </summary>
        bool PreAudioGetBlockChecksum(IISNr isNr, IAddress address, byte blockNumber, out uint checksum);

        /// <summary>
        /// This reads length bytes from the block, starting at dataAddress.
        /// </summary>
        byte[] PreAudioOnlineUpload(IISNr isNr, IAddress address, byte blockNumber, byte[] dataAddress, byte length);
    }
}
