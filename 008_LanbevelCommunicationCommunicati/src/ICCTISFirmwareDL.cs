/*
 * Declares the firmware download command, which takes a file name. Besides the message layer, the
 * connection and the CCT settings, its details interface also receives an IISRestartDetails
 * instance.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("3DB06432-2114-43d1-ABBA-26015AE0232B")]
  [ComVisible(true)]
  public interface IISFirmwareDL
  {
    void Execute(string fileName);
  }

  public interface IISFirmwareDLDetails : IISFirmwareDL
  {
    IMessageLayer MessageLayer { set; }

    IISRestartDetails ISRestartDetails { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
