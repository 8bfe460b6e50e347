/*
 * Event data pairing a connection name with its state; both stay settable.
 */
using System;
using Lanbevel.Communication.Contract;

namespace Lanbevel.Communication.Configuration.Editor
{
  public class ConnectionStateChangedEventArgs : EventArgs
  {
    public string ConnectionName { get; set; }
    public ConnectionState State { get; set; }
  }
}
