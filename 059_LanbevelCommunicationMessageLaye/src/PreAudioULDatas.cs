/*
 * List of pre-audio upload data entries, exposed through its collection interface.
 */
using System.Collections.Generic;

namespace Lanbevel.Communication.MessageLayer
{
	public class PreAudioULDatas : List<IPreAudioULData>, IPreAudioULDatas
	{
		public PreAudioULDatas()
		{
		}
	}
}
