/*
 * Declares an equalizer settings object and the command that takes it for one call number.
 * IEqualizerSettings holds eight band values and one status value for each of two sets, Mic and
 * LS. These are reachable as named properties and also by index through GetValue and SetValue, and
 * SetValues takes another settings object. IDSPEqualizer creates new settings objects, exposes an
 * EqualizerSettings object and runs Execute with settings and two flags. Its details interface
 * supplies the message layer and the connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("02777E6B-B7F8-49ab-A3BF-019D1977E91F")]
  [ComVisible(true)]
  public interface IEqualizerSettings
  {
    ushort Mic62Hz { get; set; }

    ushort Mic125Hz { get; set; }

    ushort Mic250Hz { get; set; }

    ushort Mic500Hz { get; set; }

    ushort Mic1KHz { get; set; }

    ushort Mic2KHz { get; set; }

    ushort Mic4KHz { get; set; }

    ushort Mic8KHz { get; set; }

    ushort MicEquStatus { get; set; }

    ushort LS62Hz { get; set; }

    ushort LS125Hz { get; set; }

    ushort LS250Hz { get; set; }

    ushort LS500Hz { get; set; }

    ushort LS1KHz { get; set; }

    ushort LS2KHz { get; set; }

    ushort LS4KHz { get; set; }

    ushort LS8KHz { get; set; }

    ushort LSEquStatus { get; set; }

    ushort GetValue(int index, bool micValue);
    void SetValue(ushort value, int index, bool micValue);
    void SetValues( IEqualizerSettings eqSettings);
    bool IsEquOn( bool micValue );
    ushort GetEquType( bool micValue );
  }

  [Guid("19CE0AF4-D3AB-4710-9C17-829FE1E7AB83")]
  [ComVisible(true)]
  public interface IDSPEqualizer
  {
    IEqualizerSettings EqualizerSettings { get; }

    bool Execute( uint callNr, IEqualizerSettings eqSettings, bool showMicSettings, bool legacyMode );

    IEqualizerSettings CreateEqualizerSettings();
  }

  public interface IDSPEqualizerDetails : IDSPEqualizer
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
