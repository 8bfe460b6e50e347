/*
 * Declares the receive command, which takes a file name, together with a read-only
 * ApplicationLoadFile flag. Its details interface supplies the message layer, the connection and
 * the CCT settings.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("26D0EE26-4B23-4cca-BE90-609BCB08E385")]
  [ComVisible(true)]
  public interface IISReceive
  {
    void Execute(string fileName);

    bool ApplicationLoadFile { get; }
  }

  public interface IISReceiveDetails : IISReceive
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
