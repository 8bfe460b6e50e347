using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Add-in that sends a CCT file to intercom servers (IsSendMsgs).
    /// </summary>
    public interface IISSendMsgs : IISSendRecMsgs
    {
        void Execute(IList<IISPasswd> sendIsList, CCTStorage storageFile, bool ignoreDiffPasswords, IVersionInfo versionInfoCct, string cctFilePath, string nameOfCurrentTmpFolderWithDataToBeSend, string pathToCurrentTmpDir);
    }

    /// <summary>
    /// Add-in that receives the configuration of intercom servers into a CCT storage (ISReceiveMsgs).
    /// </summary>
    public interface IISReceiveMsgs : IISSendRecMsgs
    {
        event StorageReceivedEventHandler OnStorageReceived;

        void Execute(IList<IISPasswd> receiveISs, CCTStorage storageFile, bool ignoreDiffPasswords, IVersionInfo versionInfoCCT, string cctFilePath);
    }
}
