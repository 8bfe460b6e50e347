/*
 * Declares the COM entry point that bundles the command interfaces of this namespace as read-only
 * properties, grouped as IS, audio and CCT commands. Alongside these it offers com adapter
 * configuration, initialization with an application sub-path and version, connect and close,
 * quick-connection handling by connection string, and a proxy connectivity check.
 * ICommunicationCCTEvents is the dispatch interface through which COM clients receive the result
 * of that check.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Lanbevel.Common;
using Lanbevel.Communication.Common;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.Configuration;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.Communication.LegacyTranslation;
using Lanbevel.MultiLanguage;
using Lanbevel.Utils;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("989D982A-3550-423c-BAC7-399329A23EFC")]
  [ComVisible(true)]
  public interface ICommunicationCCT
  {
    string CultureName { set; }

    //Bundle for IS messages
    IISInitialize ISInitialize { get; }
    IISSend IsSend { get; }
    IISReceive ISReceive { get; }
    IISRestart ISRestart { get; }
    IISPassword ISPassword { get; }
    IISFirmwareDL ISFirmwareDL { get; }
    IISLicenseAdmin ISLicenseAdmin { get; }
    IISWan ISWan { get; }
    ISisAssignment SisAssignment { get; }

    //Bundle for audio messages
    IISPreAudioClient AudioClient { get; }

    IControlDeskInit ControlDeskInit { get; }

    IHandsetInit HandsetInit { get; }

    IAudioConfig AudioConfig { get; }

    //Bundle for CCT messages
    IMonitorFunction MonitorFunction { get; }

    IDSPEqualizer DSPEqualizer { get; }

    ICellSensing CellSensing { get; }

    IStationTest StationTest { get; }

    ISimpleMessages SimpleMessages { get; }

    IQuickConnect QuickConnect { get; }

    bool IsRunning { get; }


    bool ConfigComAdapter(bool useInternalCA, string usedHost);

    void InitCommunication(string appSubPath, string versionCCT);

    bool IsConnected { get; }

    bool Connect();
    void CloseConnection();
    void Configure();

    void ShowISQueryForm();

    string CurrentActiveConnection();

    void LoadCurrentConnectionsForQuickConnections();

    bool SaveQuickConnectionUserInputPersistent( string connection );

    bool SetNewActiveConnection( string connection );

    string GetLegacyLangItem(string key);

    bool MHFDonglePresent { get; }

    void ProxyCheckConnectivity();

    void Dispose();

    /// <summary>
    /// The name matches the DispId 1 method of ICommunicationCCTEvents, which is how COM interop
    /// pairs a .NET event with a source interface method.
    /// </summary>
    event ProxyConnectionCheckedHandler ProxyConnectionChecked;
  }

  /// <summary>
  /// InterfaceIsIDispatch makes this a dispatch-only interface, so late-bound clients receive the
  /// event by its DispId.
  /// </summary>
  [Guid("EC10B1A2-4325-4d94-89BF-81E9F6F654FC")]
  [ComVisible(true)]
  [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
  public interface ICommunicationCCTEvents
  {
    [DispId(1)]
    void ProxyConnectionChecked(bool succeeded);
  }
}
