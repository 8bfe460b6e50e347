/*
 * Declares the restart command, a parameterless Execute. The details interface, which supplies the
 * message layer and the connection, is the type other details interfaces here receive.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("9496178C-21EE-4fd1-875E-6522B31D4C6C")]
  [ComVisible(true)]
  public interface IISRestart
  {
    void Execute();
  }

  public interface IISRestartDetails : IISRestart 
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
