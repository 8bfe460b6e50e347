/*
 * Declares handset initialization: a list of entries, each holding a text, an ISNr and an Address,
 * which is reached through DataList. Entries are made with NewDataObject and stored with Add. The
 * command itself is a parameterless Execute, and its details interface supplies a write-only
 * message layer and the connection.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using System.Windows.Forms;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("2CE3DB47-2731-405e-B211-41BA5E8D6C6B")]
  [ComVisible(true)]
  public interface IHandsetInitData
  {
    string Text { get; set; }

    ushort ISNr { get; set; }

    ushort Address { get; set; }
  }

  [Guid("95A03A92-4501-465b-8E91-75A79213C859")]
  [ComVisible(true)]
  public interface IHandsetInitDataList
  {
    void Add(IHandsetInitData data);

    void Clear();

    int Count { get; }

    IHandsetInitData GetAt(int index);

    IHandsetInitData NewDataObject();
  }

  [Guid("2FBF7802-5411-4629-9521-16CC1807F4D2")]
  [ComVisible(true)]
  public interface IHandsetInit
  {
    void Execute();

    IHandsetInitDataList DataList { get; }
  }

  public interface IHandsetInitDetails : IHandsetInit
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
