/*
 * Declares license administration for COM. IMacAddress renders an address as text in two styles,
 * IKeySubscriber is a read-only record of one subscriber with identifiers, name, station types,
 * MAC address and WasKey/IsKey flags, and IKeySubscribers is an indexed collection of them.
 * IISLicenseAdmin runs Execute on a file for a byte-sized ISNr and a session ID, offers
 * SelectKeySubscriber over a file and a collection, and provides factory methods for all three
 * value types. Its details interface adds the message layer, the connection, the CCT settings, the
 * proxy and restart details.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Common;
using Lanbevel.Communication.MessageLayer;
using Lanbevel.Communication.ProxyCCT;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("D9F85E6D-9ECF-43d9-9316-688B9033795A")]
  [ComVisible(true)]
  public interface IMacAddress
  {
    new string ToString();

    string ToString(bool gedStyle);
  }

  [Guid("B45D5DDB-ECA6-4d5a-BC32-F04C41C12E5D")]
  [ComVisible(true)]
  public interface IKeySubscriber
  {
    int ISSerialNr { get; }

    ushort ISNr { get; }

    ushort ISType { get; }

    ushort Address { get; }

    uint CallNr { get; }

    bool WasKey { get; }

    bool IsKey { get; }

    string Name { get; }

    ushort StationType { get; }

    ushort StationExType { get; }

    IMacAddress MacAddress { get; }
  }

  [Guid("87422ACE-8257-4c2b-82C0-B32B31B83AB4")]
  [ComVisible(true)]
  public interface IKeySubscribers
  {
    int Count { get; }

    void Add(IKeySubscriber subscriber);

    IKeySubscriber GetAt(int index);
  }

  [Guid("4321C11D-8861-4708-A529-F4F0AB6C9205")]
  [ComVisible(true)]
  public interface IISLicenseAdmin
  {
    byte Execute(string fileName, byte isNr, string sessionID);

    IKeySubscribers SelectKeySubscriber(string fileName, IKeySubscribers keySubscribers);

    IKeySubscribers CreateKeySubscribers();

    /// <summary>
    /// Takes the same values that the IKeySubscriber getters return. IsKey has a matching isKey
    /// argument, but no argument is passed for WasKey.
    /// </summary>
    IKeySubscriber CreateKeySubscriber( int isSerialNr, ushort isNr, ushort isType, ushort address, uint callNr,
      string name, ushort stationType, ushort stationExType, IMacAddress macAddress, bool isKey );

    IMacAddress CreateMacAddress(string address );

    uint SerialNumber { get; set; }
  }

  public interface IISLicenseAdminDetails : IISLicenseAdmin 
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }

    ISettingsCCT SettingsCCT { get; set; }

    IProxyCCT ProxyCCT { get; set; }

    IISRestartDetails ISRestatDetails { get; set; }
  }
}
