/*
 * Read-only record of one block: its number, checksum, valid code and file count, all fixed by the
 * constructor.
 */
namespace Lanbevel.Communication.MessageLayer
{
	public class BlockInfo : IBlockInfo
	{
		private uint _blockNumber;
		private int _checkSum;
		private int _validCode;
		private int _fileCount;

		/// <summary>
		/// Values are stored as given, without range checks.
		/// </summary>
		public BlockInfo(uint blockNumber, int checkSum, int validCode, int fileCount)
		{
			this._blockNumber = blockNumber;
			this._checkSum = checkSum;
			this._validCode = validCode;
			this._fileCount = fileCount;
		}

		public uint BlockNumber
		{
			get
			{
				return this._blockNumber;
			}
		}

		public int CheckSum
		{
			get
			{
				return this._checkSum;
			}
		}

		public int ValidCode
		{
			get
			{
				return this._validCode;
			}
		}

		public int FileCount
		{
			get
			{
				return this._fileCount;
			}
		}
	}
}
