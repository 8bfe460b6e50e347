/*
 * Declares the pre-audio client command, a parameterless Execute, and its details interface, which
 * supplies a write-only message layer, the connection and the CCT settings.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("0400E9D7-0BDB-4eb0-8967-AB6687C85365")]
  [ComVisible(true)]
  public interface IISPreAudioClient
  {
    void Execute();
  }

  public interface IISPreAudioClientDetails : IISPreAudioClient 
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
