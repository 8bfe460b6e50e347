/*
 * Declares the control desk initialization command, a parameterless Execute, and its details
 * interface, which supplies a write-only message layer and the connection.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("ABFD6D5B-CC57-4e1d-BDFA-46556C5DEC31")]
  [ComVisible(true)]
  public interface IControlDeskInit
  {
    void Execute();
  }

  public interface IControlDeskInitDetails : IControlDeskInit 
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
