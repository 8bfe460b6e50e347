using System;

namespace Lanbevel.Communication.CommunicationCCT
{
  #region Types

  /// <summary>
  /// A delegate to inform about a connection checked event.
  /// </summary>
  /// <param name="sender"> Connect object as sender.</param>
  /// <param name="succeeded">Is true if the connection was established and cheked succeeded.</param>
  public delegate void ProxyConnectionCheckedHandler(object sender, bool succeeded);

  /// <summary>
  /// Enum to react on different responses.
  /// </summary>
  public enum ReconnectResponse
  {
    /// <summary>
    /// Is true if the API can connect with the target system. This member has a more detailed overview on their usage.
    /// </summary>
    Connected,
    /// <summary>
    /// Indicates, when the API is not able to connect to the target system. This member has a more detailed overview on their usage.
    /// </summary>
    NoConnection,
    /// <summary>
    /// Indicates, when the API can communicate with the proxy, but the proxy to another station to proxy the request to the target system is failed.
    /// Additional the connection is dedicated daisy chained.
    /// </summary>
    NoConnectionToTarget
  }

  /// <summary>
  /// SisMasterData-SIP
  /// These values will be used manually to write/read a particular sip-configuration-file value.
  /// </summary>
  public enum SisMasterData_Sip_BaseData
  {
    /// <summary>
    /// IntercomServerNr
    /// </summary>
    IntercomServerNr = 0x00,
    /// <summary>
    /// Name
    /// </summary>
    Name = 0x01,
    /// <summary>
    /// NetworkProtocol
    /// </summary>
    NetworkProtocol = 0x02,
    /// <summary>
    /// Port
    /// </summary>
    Port = 0x03,
    /// <summary>
    /// NAT
    /// </summary>
    Nat = 0x04,
    /// <summary>
    /// SRTP
    /// </summary>
    Srtp = 0x05,
    /// <summary>
    /// PollingActive
    /// </summary>
    PollingActive = 0x06,
    /// <summary>
    /// PollingTime
    /// </summary>
    PollingTime = 0x07,
    /// <summary>
    /// DtmfMode
    /// </summary>
    DtmfMode = 0x08,
    /// <summary>
    /// VolumeAdjustOutgoing
    /// </summary>
    VolumeAdjustOutgoing = 0x09,
    /// <summary>
    /// VolumeAdjustIncoming
    /// </summary>
    VolumeAdjustIncoming = 0x0A,
    /// <summary>
    /// EarlyMedia
    /// </summary>
    EarlyMedia = 0x0B,
    /// <summary>
    /// InsecurePort
    /// </summary>
    InsecurePort = 0x0C,
    /// <summary>
    /// InsecureInvite
    /// </summary>
    InsecureInvite = 0x0D,
    /// <summary>
    /// DialplanOutgoing
    /// </summary>
    DialplanOutgoing = 0x0E,
    /// <summary>
    /// DialplanIncoming
    /// </summary>
    DialplanIncoming = 0x0F,
    /// <summary>
    /// Password
    /// </summary>
    Password = 0x10
  }

  /// <summary>
  /// SisMetaData-CCT
  /// These values will be used manually to write/read a particular 
  /// CCT-address data value.
  /// </summary>
  public enum SisMetaData_CctData
  {
    /// <summary>
    /// CctVersion
    /// </summary>
    CctVersion = 0x00,
    /// <summary>
    /// OperatingSystem
    /// </summary>
    OperatingSystem = 0x01,
    /// <summary>
    /// Timestamp
    /// </summary>
    Timestamp = 0x02,
    /// <summary>
    /// Locale
    /// </summary>
    Locale = 0x03
  }

  #endregion
}
