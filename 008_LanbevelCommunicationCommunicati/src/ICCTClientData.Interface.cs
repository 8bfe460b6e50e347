/*
 * Declares the read-only client data exposed to COM: a station class, a volume collection read
 * through Count and GetAt, several ushort level and gain values, and a gooseneck flag.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("BD3763A5-0005-4045-99F7-E1D99EE96ACC")]
  [ComVisible(true)]
  public interface IClientDataVolumes
  {
    int Count { get; }

    ushort GetAt(int index);
  }

  [Guid("86024996-9FDB-43b6-97BB-4A4CA90C2C57")]
  [ComVisible(true)]
  public interface ICCTClientData
  {
    CCTStationClass StationClass { get; }

    IClientDataVolumes Volumes { get; }

    ushort AVCVolume { get; }

    ushort Levels { get; }

    ushort MicGainInt { get; }

    ushort MicGainExt { get; }

    ushort MicGainGoose { get; }

    bool HasGooseneck { get; }
  }
}
