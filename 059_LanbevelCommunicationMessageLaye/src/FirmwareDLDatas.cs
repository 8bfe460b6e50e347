/*
 * List of firmware download data entries, exposed through its collection interface.
 */
using System.Collections.Generic;


namespace Lanbevel.Communication.MessageLayer
{
	public class FirmwareDLDatas : List<IFirmwareDLData>, IFirmwareDLDatas
	{
		public FirmwareDLDatas()
		{
		}
	}
}
