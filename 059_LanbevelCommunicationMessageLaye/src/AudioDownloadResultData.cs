/*
 * Holds the station number and address that identify an audio download result; both are set once
 * by the constructor.
 */
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
	public class AudioDownloadResultData : IAudioDownloadResultData
	{
		public AudioDownloadResultData(IISNr isNr, IAddress address)
		{
			ISNr = isNr;
			Address = address;
		}

		public IISNr ISNr
		{
			get;
			private set;
		}

		public IAddress Address
		{
			get;
			private set;
		}
	}
}
