/*
 * Declares the audio config operations, each keyed by a station's call number: four reads that
 * return data of differing scope, and two writes that report success as a bool.
 */
using System;
using System.Collections.Generic;
using Lanbevel.Common.Defines;
using Lanbevel.Common.DataTypes;
using log4net;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.InterfaceFilesInterface;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of AudioConfigMsgs that its callers use.
    /// </summary>
    public interface IAudioConfigMsgs : IAddInBase
    {
        IClientAudioData GetClientAudioData(ICallNr callNr);
        /// <summary>
        /// The light read carries no DSPParam, which only IClientAudioData declares.
        /// </summary>
        ILightClientData GetLightClientData(ICallNr callNr);
        IAudioInfo GetAudioInfo(ICallNr callNr);
        IAudioData GetAudioData(ICallNr callNr);
        bool SetClientAudioData(ICallNr callNr, IClientAudioData clientData);
        bool SetSpecialData(ICallNr callNr, IClientAudioData clientData);
    }
}
