/*
 * Runs the password dialog for intercom servers. Execute opens a connection, shows a modal form
 * that is handed this object, and then disconnects in every case. Through this object, GetData and
 * SetPassword pass server lists to the password message group, which is looked up in the message
 * layer on each access.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Lanbevel.Common;
using Lanbevel.Common.DataTypes;
using Lanbevel.Communication.CommunicationCCT;
using Lanbevel.Communication.MessageLayer;
using log4net;

namespace Lanbevel.Communication.SendReceiveRestartPwd
{
	public class ISPassword : ISBase, IISPasswordDetails, IISPassword
	{
		private static readonly ILog Logger = LogManager.GetLogger("Communication");

		public void Execute(string fileName)
		{
			try
			{
				if (Connect.Connect())
				{
					XtraFormISPassword formISPassword = new XtraFormISPassword(this);

					formISPassword.FileName = fileName;
					// ShowDialog blocks until the form closes, so the Disconnect in finally runs
					// only after the dialog is done. A failed Connect skips the form but still
					// reaches Disconnect.
					formISPassword.ShowDialog();
				}
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISPassword.Execute.", exception);
			}
			finally
			{
				Connect.Disconnect();
			}
		}

		internal IISPasswordMsgs ISPasswordMsgs
		{
			get
			{ 
				return (IISPasswordMsgs)MessageLayer.GetMessageGroup(typeof(IISPasswordMsgs));
			}
		}

		internal void GetData(List<IISNr> intercomServers)
		{
			try
			{
				ISPasswordMsgs.ExecGetData(intercomServers);
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISPassword.GetData.", exception);
			}
		}

		internal void SetPassword(List<IISPasswd> intercomServers)
		{
			try
			{
				ISPasswordMsgs.ExecSetPassword(intercomServers);
			}
			catch (Exception exception)
			{
				Logger.Fatal("Exception in ISPassword.SetPassword.", exception);
				// Unlike GetData, this method logs the failure and then rethrows it, so the caller
				// learns that setting the password did not succeed.
				throw;
			}
		}
	}
}
