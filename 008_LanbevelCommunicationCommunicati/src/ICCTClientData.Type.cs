/*
 * Defines the COM-visible station class reported by ICCTClientData; its explicit values 0 through
 * 4 are the integers COM callers see.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.Common;
using Lanbevel.Communication.Configuration.Editor;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("5691A838-4D30-46b7-BAF4-A5B305A4F79E")]
  [ComVisible(true)]
  public enum CCTStationClass
  {
    NoGo = 0,

    NoStation = 1,

    NoDSP = 2,

    DSP = 3,

    Blackfin = 4
  }
}
