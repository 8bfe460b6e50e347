/*
 * Declares the result types of the monitor function: an indexed collection of entries, each
 * pairing an ISNr with read-only data made of Chip, IsChip, Valid and Password values.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("F0CC2397-2541-4faa-9FFF-DA8CF50A1613")]
  [ComVisible(true)]
  public interface ICCTMonitorFuncIS
  {
    ushort ISNr { get; }

    ICCTMonitorFuncData Data { get; }
  }

  [Guid("03425086-E02B-47f2-A8D8-9D30FEBD0C43")]
  [ComVisible(true)]
  public interface ICCTMonitorFuncData
  {
    ushort Chip { get; }

    bool IsChip { get; }

    bool Valid { get; }

    ushort Password { get; }
  }

  [Guid("F3D762CF-BF30-48b1-8289-CF566CBE60C7")]
  [ComVisible(true)]
  public interface ICCTMonitorFuncISs
  {
    int Count { get; }

    ICCTMonitorFuncIS GetAt( int index );
  }
}
