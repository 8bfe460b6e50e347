/*
 * Holds the audio details of one card: the intercom-server number and card address, both fixed at
 * construction, plus a list of block infos that starts empty.
 */
using System.Collections.Generic;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
  public class CardAudioInfo : ICardAudioInfo
  {
    private ISNr _isNr;
    private Address _cardAddress;
    private List<IBlockInfo> _blockInfos;

    public CardAudioInfo(ISNr isNr, Address cardAddress)
    {
      _isNr = isNr;
      _cardAddress = cardAddress;
      _blockInfos = new List<IBlockInfo>();
    }

    public ISNr ISNumber
    {
      get { return _isNr; }
    }

    public Address CardAddress
    {
      get { return _cardAddress; }
    }

    public List<IBlockInfo> BlockInfos
    {
      // Returns the live list rather than a copy, so callers fill it through this property.
      get { return _blockInfos; }
    }
  }
}
