using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Communication.LegacyTranslation;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// COM has no overloads; the type library export keeps Execute for the first one and names the
  /// second Execute_2.
  /// </summary>
  [Guid("2BCD843D-E7ED-4d9b-983C-37ADDD1D3856")]
  [ComVisible(true)]
  public interface IAudioConfig
  {
    /// <summary>ClientData with actual values.</summary>
    ICCTClientData ClientData { get; }

    /// <summary>Executes the communication which downloads and sets the specific values of a client.</summary>
    /// <param name="callNr">Client for audio configuration.</param>
    /// <returns>true if successful</returns>
    bool Execute(uint callNr);

    /// <summary>Executes the communication which downloads and sets the specific values of a client.</summary>
    /// <param name="callNr">Client for audio configuration.</param>
    /// <param name="spclParams">special parameters.</param>
    /// <returns>true if successful</returns>
    bool Execute(uint callNr, string spclParams);
  }

  /// <summary>
  /// Adds wiring the COM-visible part leaves out: a write-only message layer and a connection that
  /// can be replaced.
  /// </summary>
  public interface IAudioConfigDetails : IAudioConfig
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
