/*
 * Declares the monitor function command, whose Execute returns an ICCTMonitorFuncISs collection,
 * and a details interface supplying the message layer and the connection.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("CF6455AA-3948-4ad7-AAA6-1934BCFD7AFD")]
  [ComVisible(true)]
  public interface IMonitorFunction
  {
    ICCTMonitorFuncISs Execute();
  }

  public interface IMonitorFunctionDetails : IMonitorFunction
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }
  }
}
