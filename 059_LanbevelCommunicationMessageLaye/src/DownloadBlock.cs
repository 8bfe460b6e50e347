/*
 * Wraps a stream as an upload data block; because the property is implemented explicitly, the
 * stream is only reachable through the interface.
 */
using System.IO;
using Lanbevel.Communication.Common.Cct;

namespace Lanbevel.Communication.MessageLayer
{
	/// <summary>
	/// Audio block to upload
	/// </summary>
	public class DownloadBlock : IUploadDataBlock
	{
		private Stream _blockStream;

		public DownloadBlock(Stream stream)
		{
			this._blockStream = stream;
		}

		System.IO.Stream IUploadDataBlock.BlockStream
		{
			get { return _blockStream; }
		}
	}
}
