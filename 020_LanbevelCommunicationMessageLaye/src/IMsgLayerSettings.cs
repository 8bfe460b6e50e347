/*
 * Settings of the message layer: retry count, a command timeout and a default command timeout, how
 * unknown received messages are reported, and a change event for listeners. CompareTo compares two
 * settings objects.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using Lanbevel.Communication.InterfaceFilesInterface;
using Lanbevel.Communication.Contract;
using Lanbevel.Utils.Misc;

namespace Lanbevel.Communication.MessageLayer
{
    /// <summary>
    /// Members of MsgLayerSettings that its callers use.
    /// </summary>
    public interface IMsgLayerSettings
    {
        event SettingsChangedEventHandler OnChanged;
        int Retries { get; set; }
        int CommandTimeout { get; set; }
        int DefaultCommandTimeout { get; set; }
        UnknownMsgEvent FireUnknownMsgReceiveEvent { get; set; }
        int CompareTo(IMsgLayerSettings other);
    }
}
