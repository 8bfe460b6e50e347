/*
 * Declares the COM-visible cell sensing command, a parameterless Execute, and a details interface
 * that supplies the message layer, the connection and the CCT settings.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("05B51905-6045-4ba7-AD2D-7402C5EAFBD0")]
  [ComVisible(true)]
  public interface ICellSensing
  {
    void Execute();
  }

  public interface ICellSensingDetails : ICellSensing
  {
    /// <summary>
    /// Unlike most details interfaces here, the message layer can be read back as well as set.
    /// </summary>
    IMessageLayer MessageLayer { get; set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
