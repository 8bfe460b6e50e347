/*
 * Groups the values a receive and send thread works with: a storage file, IS password entries,
 * version info and two flags.
 */
using System.Collections.Generic;
using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
  class ReceiveSendThreadData
  {
    internal CCTStorage StorageFile { get; set; }
    internal IList<IISPasswd> IntercomServers { get; set; }
    internal bool IgnoreDiffPasswords { get; set; }
    internal IVersionInfo VersionCCT { get; set; }
    internal bool RestartManually { get; set; }
  }
}
