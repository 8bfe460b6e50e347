/*
 * Declares WAN region access. IISWanRegion describes a region by WanISNr, name and region number,
 * and IISWan reports the current region, returns one from ConnectWAN and signals success of
 * DisconnectWAN with a bool. The details interface adds ConnectToWAN, which takes an IWANRegion.
 */
using System;
using System.Runtime.InteropServices;

using Lanbevel.Communication.MessageLayer;
using Lanbevel.MultiLanguage;

namespace Lanbevel.Communication.CommunicationCCT
{
  [Guid("C5D59450-6129-42ab-B84A-0FE8A8BEF16C")]
  [ComVisible(true)]
  public interface IISWanRegion
  {
    ushort WanISNr { get; }

    string Name { get; }

    ushort WanRegionNr { get; }
  }

  [Guid("32273029-B0A8-4589-BC96-AE916741EAA8")]
  [ComVisible(true)]
  public interface IISWan
  {
    IISWanRegion CurrentWANRegion { get; }

    IISWanRegion ConnectWAN();

    bool DisconnectWAN();
  }

  public interface IISWanDetails : IISWan
  {
    IMessageLayer MessageLayer { set; }

    IConnect Connect { get; set; }

    bool ConnectToWAN(IWANRegion wanRegion);
  }
}
