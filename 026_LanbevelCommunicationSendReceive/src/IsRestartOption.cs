/*
 * Holds the restart settings handed to the send form. The internal constructor turns automatic
 * start and start on active state on, turns individual start off, and sets the wait time to zero.
 */
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class IsRestartOption : IISRestartOption
	{
		internal IsRestartOption()
		{
			AutoStartIS			= true;
			StartIndividual		= false;
			StartOnActiveState	= true;
			MaxWaitTime			= 0;
		}


		public bool AutoStartIS
		{
			get;
			set;
		}


		public bool StartIndividual
		{
			get;
			set;
		}


		public bool StartOnActiveState
		{
			get;
			set;
		}


		public ushort MaxWaitTime
		{
			get;
			set;
		}
	}
}
