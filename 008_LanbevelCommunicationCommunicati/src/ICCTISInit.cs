using System;
using System.Runtime.InteropServices;

using Lanbevel.Common;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  /// <summary>
  /// Internal, so not part of the COM surface. Members after NoError take 1 to 5 in declaration
  /// order; inserting one shifts every later value.
  /// </summary>
  internal enum ConnectError
  {
    /// <summary>
    /// The only member without a MultilangKey.
    /// </summary>
    NoError = 0,
    /// <summary>ComAdapter service not running.</summary>
    [MultilangKey("CommunicationCCT.ConnectError.ComAdapterService")]
    ComAdapterService,
    /// <summary>Serial / TCP/IP connection already in use</summary>
    [MultilangKey("CommunicationCCT.ConnectError.UseConnection")]
    UseConnection,
    /// <summary>Failed to connect</summary>
    [MultilangKey("CommunicationCCT.ConnectError.Connect")]
    Connect,
    /// <summary>Failed to connect (download mode)</summary>
    [MultilangKey("CommunicationCCT.ConnectError.InOfflineDownload")]
    InOfflineDownload,
    /// <summary>Failed to connect in WAN region</summary>
    [MultilangKey("CommunicationCCT.ConnectError.WanRegion")]
    WanRegion
  }

  [Guid("932DA440-D08D-49a6-AEFD-6FFE2C05B372")]
  [ComVisible(true)]
  public interface IISInitialize
  {

    void Execute();
  }

  public interface IISInitializeDetails : IISInitialize 
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
