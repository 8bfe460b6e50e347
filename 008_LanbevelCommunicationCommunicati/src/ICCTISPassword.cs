using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("1E404C03-6FA5-4dc8-8B09-DA931990AA3D")]
  [ComVisible(true)]
  public interface IISPassword
  {
    void Execute(string fileName);
  }

  /// <summary>
  /// Supplies the message layer, write-only, the connection and the CCT settings.
  /// </summary>
  public interface IISPasswordDetails : IISPassword
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }
  }
}
