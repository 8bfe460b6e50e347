/*
 * Collects the result of downloading audio data from one card of a station. The station number and
 * card address are fixed by the constructor. Callers fill the data block list and the header list
 * through the result-data interface, and Size is summed from the header sizes.
 */
using System.Collections.Generic;

using Lanbevel.Common.DataTypes;

using Lanbevel.Communication.Common.Cct;
using Lanbevel.Communication.Common.DataTypes;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Data container for DataDownload results
	/// </summary>
	public class AudioDataDownloadData : IAudioUploadResultData
	{
		private IISNr _isNr;
		private IAddress _cardAddress;
		private int _size = 0;
		/// <summary>
		/// Both collections start empty, so DataBlocks and AudioHeaders are non-null until a header
		/// list call replaces them.
		/// </summary>
		private IUploadDataBlocks _downloadBlocks = new UploadDataBlocks();
		private IList<IUploadDataHeader> _downloadHeaders = new List<IUploadDataHeader>();

		/// <summary>
		/// Constructor: Container of all downloaded data from one card
		/// </summary>
		/// <param name="isNr">ISNr of the station</param>
		/// <param name="cardAddress">Addresse of the addin</param>
		public AudioDataDownloadData(IISNr isNr, IAddress cardAddress)
		{
			_isNr = isNr;
			_cardAddress = cardAddress;
		}

		public IUploadDataBlocks DataBlocks
		{
			get { return _downloadBlocks; }
		}

		public IISNr IsNr
		{
			get { return _isNr; }
		}

		public IAddress CardAddress
		{
			get { return _cardAddress; }
		}

		public IList<IUploadDataHeader> AudioHeaders
		{
			get { return _downloadHeaders; }
		}

		#region ** IAudioUploadResultData Members ***
		public void AddUploadDataBlock(IUploadDataBlock block)
		{
			// Contains uses the list's equality, so adding the same block again is ignored.
			if (!_downloadBlocks.Contains(block))
			{
				_downloadBlocks.Add(block);
			}
		}

		public void AddUploadDataHeaderList(List<IUploadDataHeader> headerList)
		{
			// The given list replaces the current one rather than being appended; a null argument
			// leaves AudioHeaders null and Size unchanged.
			_downloadHeaders = headerList;

			if (_downloadHeaders != null)
			{
				foreach (UploadDataHeader header in _downloadHeaders)
				{
					// Sizes add to the total kept from earlier calls, e.g. one call with headers
					// of 10 and 20 and a later call with 5 give Size 35.
					_size += header.Size;
				}
			}
		}

		public int Size
		{
			get { return this._size; }
		}
		#endregion
	}
}
