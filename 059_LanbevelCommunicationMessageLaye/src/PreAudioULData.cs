/*
 * Firmware download data for a card, with an extra block count and a header-only flag for
 * pre-audio upload requests.
 */
using Lanbevel.Common.Defines;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
	public class PreAudioULData : FirmwareDLData, IPreAudioULData
	{
		private ushort _blockCount;
		private bool _doGetHeaderOnly;

		#region ** Properties **********************************************************
		public ushort BlockCount
		{
			get
			{
				return _blockCount;
			}
		}

		public bool DoGetHeaderOnly
		{
			get
			{
				return _doGetHeaderOnly;
			}
		}
		#endregion

		/// <summary>
		/// Goes through the base card constructor, which sets IsCard and leaves the base
		/// CardBlockCount at 0; the count given here is kept only in BlockCount.
		/// </summary>
		public PreAudioULData(IISPasswd isPasswd, Cards cardType, IAddress address, IVersionInfo isVersionOld, ushort blockCount, bool doGetHeaderOnly)
			: base(isPasswd, cardType, address, isVersionOld)
		{
			_blockCount = blockCount;
			_doGetHeaderOnly = doGetHeaderOnly;
		}
	}
}
