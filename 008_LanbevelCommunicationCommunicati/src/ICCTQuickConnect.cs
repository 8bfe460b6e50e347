/*
 * Declares quick-connect entries and their list. Each entry holds connection text, a TCP flag and
 * an IPEndPoint. The list supports Add, Clear and indexed access, plus two NewDataObject
 * factories: one returns an empty entry and the other fills it from the three values.
 * IQuickConnect exposes the list, and its details interface supplies the message layer and the
 * connection.
 */
using System;
using System.Runtime.InteropServices;
using System.Net;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("D9D6127A-F42C-41ee-9F40-7BF2B9E49870")]
  [ComVisible(true)]
  public interface IQuickConnectData
  {
    string ConnectionText { get; set; }

    bool IsTcpConnection { get; set; }

    IPEndPoint EndPoint { get; set; }
  }

  [Guid("EF1600CA-F382-4c2b-9FA2-938A34BCF35E")]
  [ComVisible(true)]
  public interface IQuickConnectDataList
  {
    void Add(IQuickConnectData item);

    void Clear();

    int Count { get; }

    IQuickConnectData GetAt(int index);

    IQuickConnectData NewDataObject(string connectionText, bool isTcpConnection, IPEndPoint ipEndPoint);

    IQuickConnectData NewDataObject();
  }

  [Guid("8ADD46CF-3B35-40f8-91F3-515D23A50C0A")]
  [ComVisible(true)]
  public interface IQuickConnect
  {
    IQuickConnectDataList DataList { get; }
  }

  public interface IQuickConnectDetails : IQuickConnect
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
