/*
 * List of upload data blocks, exposed through its collection interface.
 */
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
	public class UploadDataBlocks : List<IUploadDataBlock>, IUploadDataBlocks
	{
		public UploadDataBlocks()
		{
		}
	}
}
